using System;
using UnityEngine;

namespace SimplePlatformer
{
	/// <summary>
	/// Casts the body's collider a short way down, left and right with the contact filter and
	/// writes what it meets to info.
	/// </summary>
	[Serializable]
	public class ContactChecker
	{
		// Reach of the casts: resting bodies stay a small gap away from what stopped them.
		public float checkDistance = 0.05f;
		public Collider2D cld2d;
		public ContactFilter2D contactFilter;
		public ContactInfo info = new ContactInfo();

		private RaycastHit2D[] hits = new RaycastHit2D[8];
		private static readonly Vector2 down = new Vector2(0, -1), right = new Vector2(1, 0);

		public void CheckTouch()
		{
			info.Reset();
			info.cldGround = Find(down);
			info.HitGround = info.cldGround != null;
			info.HitWallLeft = Find(Vector2.left) != null;
			info.HitWallRight = Find(right) != null;
		}

		// The nearest collider met along dir whose face looks back at the body.
		private Collider2D Find(Vector2 dir)
		{
			int count = cld2d.Cast(dir, contactFilter, hits, checkDistance);
			for (int i = 0; i < count; i++)
			{
				if (hits[i].normal.x * dir.x + hits[i].normal.y * dir.y > -0.5f)
					continue;
				// A one-way platform is ground only for a body above it, never a wall.
				PlatformEffector2D effector = hits[i].collider.GetComponent<PlatformEffector2D>();
				if (effector != null && effector.useOneWay && (dir != down || hits[i].distance <= 0))
					continue;
				return hits[i].collider;
			}
			return null;
		}

		public void DrawDebugLine()
		{
			Bounds b = cld2d.bounds;
			Vector3 min = b.min, max = b.max;
			// White edges touch something, red ones do not.
			Debug.DrawLine(min, new Vector3(max.x, min.y, min.z), info.HitGround ? Color.white : Color.red);
			Debug.DrawLine(min, new Vector3(min.x, max.y, min.z), info.HitWallLeft ? Color.white : Color.red);
			Debug.DrawLine(new Vector3(max.x, min.y, min.z), max, info.HitWallRight ? Color.white : Color.red);
		}
	}
}
