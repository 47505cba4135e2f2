namespace GameBasic
{
	/// <summary>
	/// Cooldown timer: a freshly set cooldown is ready at once; Start begins the cooldown.
	/// </summary>
	public class CDTimer : TimeCounter
	{
		/// <summary>
		/// Read by Bhv: false counts the cooldown from the start, true from the stop.
		/// </summary>
		public bool afterCast;

		public void Set (float cd)
		{
			SetTarget (cd);
			End ();
		}

		public bool IsZeroCD ()
		{
			return target == 0f;
		}
	}
}
