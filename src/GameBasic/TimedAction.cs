using System;

namespace GameBasic
{
	/// <summary>
	/// Runs act once startDelay has passed, then every interval (every Update with interval 0).
	/// It runs from construction; Start restarts the delay.
	/// </summary>
	public class TimedAction
	{
		public Action act;
		public float startDelay;
		public float interval;
		/// <summary>
		/// Returning true ends the pending or running action until the next Start.
		/// </summary>
		public Func<bool> cancelCondition = ConstValue.FALSE;
		/// <summary>
		/// Returning true freezes the timer.
		/// </summary>
		public Func<bool> pauseCondition = ConstValue.FALSE;
		Func<float> timer = TimeFunc.defaultTimer;
		float time;
		bool delaying = true;
		bool running = true;

		public TimedAction ()
		{
		}

		public TimedAction (Action act)
		{
			this.act = act;
		}

		public TimedAction (Action act, float time, float interval)
		{
			this.act = act;
			startDelay = time;
			this.interval = interval;
		}

		public void SetTimer (Func<float> timer)
		{
			this.timer = timer;
		}

		public void Start ()
		{
			time = 0;
			delaying = true;
			running = true;
		}

		public void Update ()
		{
			if (!running)
				return;
			if (cancelCondition ()) {
				running = false;
				return;
			}
			if (pauseCondition ())
				return;
			time += timer ();
			if (delaying) {
				if (time < startDelay)
					return;
				delaying = false;
				time = 0;
			} else if (time < interval) {
				return;
			} else {
				time -= interval;
			}
			// Called last, so act may restart this timer.
			act ();
		}
	}
}
