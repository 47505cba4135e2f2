using System;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// A speed preset copied into a LinearAc by LinearAc.Apply.
	/// </summary>
	[Serializable]
	public class LinearSpeedSetting
	{
		public float max;
		public float acTime;
		public float dcTime;
		/// <summary>
		/// When set, Apply also puts the current speed at startSpeed at once.
		/// </summary>
		public bool applyStartSpeed;
		public float startSpeed;
	}
}
