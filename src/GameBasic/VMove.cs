using System;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// 冲量移动: a push at a constant velocity that lasts distance / speed seconds.
	/// </summary>
	public class VMove
	{
		Vector2 velocity;
		Vector2 current;
		float time;// 剩余时间

		/// <summary>
		/// The push velocity of this frame, zero once the push is over.
		/// </summary>
		public Vector2 Velocity2 { get { return current; } }

		/// <summary>
		/// Starts a push along dir and returns its duration, e.g. speed 10 over distance 6 lasts
		/// 0.6 s.
		/// </summary>
		public float Impluse(Vector2 dir, float speed, float distance)
		{
			velocity = dir.normalized * speed;
			time = speed > 0f ? distance / speed : 0f;
			return time;
		}

		public void Update()
		{
			if (time > 0f)
			{
				current = velocity;
				time -= Time.deltaTime;
			}
			else
			{
				current = Vector2.zero;
			}
		}

		public bool IsMoving()
		{
			return time > 0f;
		}
	}
}
