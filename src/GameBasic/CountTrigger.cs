using System;

namespace GameBasic
{
	/// <summary>
	/// A trigger that PutOn arms with maxLife lives. Every count-th Perform uses up one life and
	/// returns true; IsTriigerOn reports the armed state without using it.
	/// </summary>
	[Serializable]
	public class CountTrigger
	{
		public int maxLife = 1;
		int count = 1;
		int life;
		int performed;

		public CountTrigger ()
		{
		}

		/// <summary>
		/// count Perform calls are needed for each fire, e.g. 2 fires on the second call.
		/// </summary>
		public CountTrigger (int count)
		{
			this.count = count;
		}

		public static CountTrigger CreateOneTime (bool on = false)
		{
			var trigger = new CountTrigger ();
			if (on)
				trigger.PutOn ();
			return trigger;
		}

		public void PutOn ()
		{
			life = maxLife;
			performed = 0;
		}

		public void Cancel ()
		{
			life = 0;
		}

		public bool IsTriigerOn ()
		{
			return life > 0;
		}

		public bool Perform ()
		{
			if (life <= 0 || ++performed < count)
				return false;
			performed = 0;
			life--;
			return true;
		}
	}
}
