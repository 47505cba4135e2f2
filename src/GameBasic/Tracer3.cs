using System;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// 三维追踪: the gap to() - from() when both are set, otherwise the gaps of the axis tracers x,
	/// y and z (an axis left unset gives 0). Zero while not enabled; a null enabled counts as
	/// enabled.
	/// </summary>
	public class Tracer3
	{
		public Func<bool> enabled;
		public Tracer x = new Tracer();
		public Tracer y = new Tracer();
		public Tracer z = new Tracer();
		public Func<Vector3> from;
		public Func<Vector3> to;

		public Vector3 Difference()
		{
			if (enabled != null && !enabled())
				return Vector3.zero;
			if (from != null && to != null)
				return to() - from();
			return new Vector3(x.Difference(), y.Difference(), z.Difference());
		}

		public Vector2 Difference2()
		{
			return Difference();
		}
	}
}
