using System;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// Constant-returning delegates, used as defaults for Func fields.
	/// </summary>
	public static class ConstValue
	{
		public static readonly Func<bool> TRUE = () => true;
		public static readonly Func<bool> FALSE = () => false;
		public static readonly Func<Vector3> ZERO = () => Vector3.zero;
		public static readonly Func<Vector3> ONE = () => Vector3.one;
		public static readonly Func<Quaternion> IDENTITY = () => Quaternion.identity;
	}
}
