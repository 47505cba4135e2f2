using System;

namespace GameBasic
{
	/// <summary>
	/// Predicate helpers for conditions.
	/// </summary>
	public static class BoolFunc
	{
		public static bool True()
		{
			return true;
		}

		public static Func<bool> Not(Func<bool> f)
		{
			return () => !f ();
		}
	}
}
