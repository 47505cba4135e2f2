using System;

namespace GameBasic
{
	public static class TimeUtil
	{
		/// <summary>
		/// Wall-clock time in whole seconds since the Unix epoch.
		/// </summary>
		public static long CurrentTimeSec {
			get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds (); }
		}
	}
}
