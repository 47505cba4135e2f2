using UnityEngine;

namespace Jalderio
{
	/// <summary>
	/// Sits on a trigger collider and reports fire touching it: a bullet that deals fire damage.
	/// Nothing is reported while check is false.
	/// </summary>
	public class FireChecker : MonoBehaviour
	{
		public bool check = true;
		[HideInInspector]
		public bool touchFire;

		public void Init()
		{
			touchFire = false;
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			OnTriggerStay2D(other);
		}

		// Stay also catches a bullet that turns to fire while already inside.
		void OnTriggerStay2D(Collider2D other)
		{
			if (check && IsFire(other))
				touchFire = true;
		}

		void OnTriggerExit2D(Collider2D other)
		{
			if (IsFire(other))
				touchFire = false;
		}

		static bool IsFire(Collider2D other)
		{
			Bullet bullet = other.GetComponent<Bullet>();
			return bullet != null && bullet.damageType == Bullet.DamageType.Fire;
		}
	}
}
