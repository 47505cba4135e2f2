using System;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// 一维追踪: the gap to() - from() while enabled; 0 when disabled or not configured. A null
	/// enabled counts as enabled.
	/// </summary>
	public class Tracer
	{
		public Func<bool> enabled;
		public Func<float> from;
		public Func<float> to;

		public float Difference()
		{
			if (from == null || to == null || (enabled != null && !enabled()))
				return 0f;
			return to() - from();
		}
	}
}
