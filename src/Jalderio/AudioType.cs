namespace Jalderio
{
	/// <summary>
	/// A mob's clips: the value is the clip's index in its GameObjectAudio.
	/// </summary>
	public enum AudioType
	{
		EnemyDie,
	}
}
