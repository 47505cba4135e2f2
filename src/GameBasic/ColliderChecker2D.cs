using System;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// Finds the colliders of layerMask that overlap the trigger's shape, now or where it was when
	/// SaveBound ran; the hits are in hitsBuffer.
	/// </summary>
	[Serializable]
	public class ColliderChecker2D
	{
		public Collider2D trigger;
		public LayerMask layerMask;
		public RaycastHit2D[] hitsBuffer = new RaycastHit2D[1];

		private Bounds savedBound;

		public void SetHitBufferSize(int size)
		{
			hitsBuffer = new RaycastHit2D[size];
		}

		public void SaveBound()
		{
			savedBound = trigger.bounds;
		}

		public int CastCheck()
		{
			// A cast of no length reports what the shape overlaps; the trigger's own body is left out.
			return trigger.Cast(Vector2.zero, Filter(), hitsBuffer, 0);
		}

		public int CastCheckSavedBound()
		{
			return Physics2D.BoxCast(savedBound.center, savedBound.size, 0, Vector2.zero, Filter(), hitsBuffer, 0);
		}

		private ContactFilter2D Filter()
		{
			var filter = new ContactFilter2D();
			filter.useTriggers = false;
			filter.useLayerMask = true;
			filter.layerMask = layerMask;
			return filter;
		}
	}
}
