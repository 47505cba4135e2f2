using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimplePlatformer
{
	/// <summary>
	/// Moves along world points at a fixed speed. OneWay goes from the first point to the last and
	/// stays there; Custom goes to the point chosen by SetTarget and stays there.
	/// </summary>
	[Serializable]
	public class SimplePathMover
	{
		public enum Type
		{
			OneWay,
			Custom
		}

		public Type type = Type.OneWay;
		public float speed = 2;
		public List<Vector3> points = new List<Vector3>();

		private int current;// 最后到达的点
		private int target;

		public void SetTarget(int pointIndex)
		{
			target = pointIndex;
		}

		public bool IsLast()
		{
			return current == points.Count - 1;
		}

		/// <summary>
		/// The velocity that moves from position toward the next point during dt; the step that
		/// reaches a point lands on it exactly.
		/// </summary>
		public Vector2 Velocity(Vector3 position, float dt)
		{
			// Put back on the first point (a reset, seen stopped too: dt 0), it travels the path again.
			if (type == Type.OneWay && points.Count > 0 && (Vector2)(points[0] - position) == Vector2.zero)
				current = 0;
			int next = type == Type.OneWay ? current + 1 : target;
			if (dt <= 0 || next == current || next < 0 || next >= points.Count)
				return Vector2.zero;
			Vector2 way = points[next] - position;
			if (way.magnitude <= speed * dt)
			{
				current = next;
				return way * (1 / dt);
			}
			return way.normalized * speed;
		}
	}
}
