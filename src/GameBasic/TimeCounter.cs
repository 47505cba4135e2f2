/*
 * Accumulates elapsed time toward a target, one timer reading per Update, and stops at the target.
 * Completion and GetNormalizedTime report progress, while Start, End and SetTime set the count
 * directly.
 */
using System;
using UnityEngine;

namespace GameBasic
{
	[System.Serializable]
	public class TimeCounter
	{
		float time;

		[Range(0, 21600)]
		public float target;

		public Func<float> timer = TimeFunc.defaultTimer;

		public TimeCounter ()
		{
		}

		public float Time { get{ return time; } }

		public float Completion {
			// With no target the counter counts as complete. For example, time 3 and target 12
			// give 0.25.
			get { return !HasTarget() ? 1.0f : Mathf.Clamp01 (time / target); }
		}

		public void Update()
		{
			if (ReachTarget())
				return;

			// Clamping to the target means 9.9 plus a 0.3 step with target 10 stores exactly 10,
			// so ReachTarget then holds and later Updates stop.
			time = Mathf.Min (time + timer (), target);
		}

		public bool ReachTarget()
		{
			return time >= target;
		}

		public void SetTarget(float target)
		{
			this.target = Mathf.Max (0f, target);
		}

		public virtual bool HasTarget()
		{
			return target != 0f;
		}

		public void Start()
		{
			time = 0f;
		}

		public bool IsStart()
		{
			return target != 0f && time == 0f;
		}

		public void End()
		{
			time = target;
		}

		public void SetTime(float time)
		{
			this.time = time;
		}

		public float GetTime()
		{
			return time;
		}

		public float GetNormalizedTime()
		{
			return target == 0f ? 0f : time / target;
		}
	}

}
