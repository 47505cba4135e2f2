/*
 * Exposes Unity frame-time readings as static delegates, so a counter can be driven by scaled,
 * unscaled or fixed step time. defaultTimer reads the scaled frame delta.
 */
using System;
using UnityEngine;

namespace GameBasic
{
	public class TimeFunc
	{
		public static Func<float> defaultTimer = Delta;
		public static Func<float> deltaTimer = Delta;
		public static Func<float> unscaledTimer = UnscaledDelta;
		public static Func<float> fixedTimer = Fixed;
		public static float Fixed()
		{
			return Time.fixedDeltaTime;
		}

		public static float Delta()
		{
			return Time.deltaTime;
		}

		public static float UnscaledDelta()
		{
			return Time.unscaledDeltaTime;
		}
	}
}
