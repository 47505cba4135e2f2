/*
 * Scales target uniformly from zero along curve over duration seconds of unscaled time. Start
 * resets the scale to zero, and each Update maps the timer's completion through the curve.
 */
using System;
using GameBasic;
using UnityEngine;

namespace GameBasic.Effect
{
	/// <summary>
	/// 缩放支持类
	/// </summary>
	[Serializable]
	public class ScaleEffect
	{
		public float duration = 0.25f;
		public AnimationCurve curve = AnimationCurve.Linear (0, 0, 1, 1);
		TimeCounter timeCounter = new TimeCounter();
		public Transform target;

		public ScaleEffect ()
		{
		} 

		public void Start ()
		{
			timeCounter.target = duration;
			timeCounter.Start ();
			timeCounter.timer = TimeFunc.unscaledTimer;
			UpdateTarget (0);
		}

		public void Update ()
		{
			if (target == null)
				return;
			// Reread every frame, so changing duration mid-run takes effect at once.
			timeCounter.target = duration;
			if (timeCounter.HasTarget () && !timeCounter.ReachTarget ()) {
				timeCounter.Update ();
				UpdateTarget (curve.Evaluate (timeCounter.Completion));
			}
		}

		private void UpdateTarget (float scaler)
		{
			if (target != null)
				target.localScale = Vector3.one * scaler;
		}
	}
}
