using System;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// 跟随: moves subject toward target on x and y, closing the share speed * deltaTime of the
	/// gap each frame; subject keeps its own z (a camera stays at its depth).
	/// </summary>
	[Serializable]
	public class Trace
	{
		public Transform subject;
		public Transform target;
		public float speed = 5f;

		public void Update()
		{
			Update(Time.deltaTime);
		}

		public void Update(float deltaTime)
		{
			// Nothing to follow yet, e.g. the camera before the level's player exists.
			if (subject == null || target == null)
				return;

			Vector3 position = subject.position + Difference() * Mathf.Clamp01(speed * deltaTime);
			subject.position = position;
		}

		/// <summary>
		/// Target minus subject on x and y; z is 0.
		/// </summary>
		public Vector3 Difference()
		{
			if (subject == null || target == null)
				return Vector3.zero;

			Vector3 d = target.position - subject.position;
			d.z = 0f;
			return d;
		}
	}
}
