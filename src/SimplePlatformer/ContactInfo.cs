using UnityEngine;

namespace SimplePlatformer
{
	/// <summary>
	/// What the body touched at the last check: the ground under it and walls on either side.
	/// </summary>
	public class ContactInfo
	{
		public bool HitGround;
		public bool HitWallLeft;
		public bool HitWallRight;
		public Collider2D cldGround;

		public void Reset()
		{
			HitGround = HitWallLeft = HitWallRight = false;
			cldGround = null;
		}
	}
}
