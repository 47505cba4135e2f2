namespace Jalderio
{
	/// <summary>
	/// The firelord's parts' clips: the value is the clip's index in the part's own GameObjectAudio,
	/// so the fist's and the flying gun's indices both start at 0.
	/// </summary>
	public enum AudioClips
	{
		// MobFirelordFist
		FallFromAir = 0,
		HitGround = 1,
		FistDie = 2,
		// MobFirelordFlygun
		ChargeFire = 0,
		Fire = 1,
	}
}
