using System;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// Moves a transform in a straight line from one position to another in a given time; the
	/// owner calls Update every frame.
	/// </summary>
	public class LerpMove
	{
		Transform target;
		Vector3 from;
		Vector3 to;
		float duration;
		float time;
		bool running;
		Action onDone;
		Func<float> timer = () => Time.deltaTime;

		/// <summary>
		/// Also arms the move from its beginning, so Update moves the target even without Start.
		/// onDone is called once when the target arrives.
		/// </summary>
		public LerpMove Set(Transform target, Vector3 from, Vector3 to, float time, Action onDone = null)
		{
			this.target = target;
			this.from = from;
			this.to = to;
			this.duration = time;
			this.onDone = onDone;
			Start();
			return this;
		}

		/// <summary>
		/// Restarts the move from its first position.
		/// </summary>
		public void Start()
		{
			time = 0f;
			running = true;
		}

		public void Update()
		{
			if (!running)
				return;

			time = Mathf.Min(time + timer(), duration);
			// A time of 0 puts the target at the end at once.
			target.position = Vector3.Lerp(from, to, duration > 0f ? time / duration : 1f);
			if (time >= duration)
			{
				running = false;
				if (onDone != null)
					onDone();
			}
		}

		public void SetTimer(Func<float> timer)
		{
			this.timer = timer;
		}

		public bool IsDone()
		{
			return !running;
		}
	}
}
