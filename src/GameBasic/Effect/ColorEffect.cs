/*
 * Animates a color from startColor to endColor over duration seconds of unscaled time, exposing
 * the blend as current for callers to apply each frame. The owner calls Start, then Update once
 * per frame. Update lerps by the timer's completion and calls onEnd on the frame the run finishes.
 * With autoReverse set, a finished effect reverses and runs again, giving a ping-pong.
 */
using System;
using GameBasic;
using UnityEngine;
using UnityEngine.UI;

namespace GameBasic.Effect
{
	//UI效果类
	[Serializable]
	public class ColorEffect
	{
		public Color startColor;
		public Color endColor;
		bool reversed;
		public bool autoReverse;
		public Action onEnd;
		public float duration = 1f;
		TimeCounter timer = new TimeCounter();

		public ColorEffect ()
		{
		}

		public ColorEffect (Color startColor, Color endColor, float duration, Action onEnd = null)
		{
			this.startColor = startColor;
			this.endColor = endColor;
			this.duration = duration;
			current = startColor;
			this.onEnd = onEnd;
			// Ending the timer here leaves a new effect done and idle until Start is called.
			this.timer.SetTarget (duration);
			timer.End ();
		}

		public Color current { get; private set; }

		public void Start ()
		{
			timer.target = duration;
			timer.Start ();
			// Uses unscaled time, so the fade keeps moving when the game's time scale is zero.
			timer.timer = TimeFunc.unscaledTimer;
			current = startColor;
		}

		public void Update ()
		{
			if (IsDone () && autoReverse)
				Reverse ();
			if (!IsDone ()) {
				timer.SetTarget (duration);
				timer.Update ();
				current = Color.Lerp (startColor, endColor, timer.Completion);

				if (IsDone () && onEnd != null)
					onEnd ();
			}
		}

		public float Progress{ get { return timer.Completion; } }

		public bool IsRunning ()
		{
			return !IsDone () && Progress > 0;
		}

		public bool IsDone ()
		{
			return  !timer.HasTarget () || timer.ReachTarget ();
		}

		public void Restore ()
		{
			// Reverse flips the flag, so one call puts startColor and endColor back in their
			// constructed order.
			if (reversed)
				Reverse ();
		}

		public void Reverse ()
		{
			reversed = !reversed;
			var col = startColor;
			startColor = endColor;
			endColor = col;
			// Mirrors elapsed time so the color does not jump: with duration 1 and 0.3 elapsed,
			// the new run resumes at 0.7, and Lerp(end, start, 0.7) equals the old Lerp(start,
			// end, 0.3).
			timer.SetTime (timer.target - timer.Time);
		}

		public bool IsReversed ()
		{
			return reversed;
		}

		public void FadeIn ()
		{
			FadeIn (Color.white);
		}

		public void FadeIn (Color endColor)
		{
			this.endColor = endColor;
			startColor = endColor;
			startColor.a = 0;
			current = startColor;
		}

		public void FadeOut ()
		{
			FadeOut (Color.white);
		}

		public void FadeOut (Color startColor)
		{
			this.startColor = startColor;
			endColor = startColor;
			endColor.a = 0;
			current = startColor;
		}

		public static ColorEffect CreateFadeIn (float duration)
		{
			return CreateFadeIn (Color.white, duration);
		}

		public static ColorEffect CreateFadeIn (Color endColor, float duration = 1f)
		{
			var startColor = endColor;
			startColor.a = 0;
			return new ColorEffect (startColor, endColor, duration);
		}

		public static ColorEffect CreateFadeOut (float duration)
		{
			return CreateFadeOut (Color.white, duration);
		}

		public static ColorEffect CreateFadeOut (Color startColor, float duration)
		{
			var endColor = startColor;
			endColor.a = 0;
			return new ColorEffect (startColor, endColor, duration);
		}

		public static ColorEffect CreateFlicking (Color startColor, float duration = 0.5f)
		{
			var endColor = startColor;
			// Alpha goes to its complement, for example 0.2 to 0.8, and autoReverse makes Update
			// swing back and forth.
			endColor.a = 1 - startColor.a;
			return new ColorEffect (startColor, endColor, duration) { autoReverse = true };
		}
	}
}
