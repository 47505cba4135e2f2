namespace Jalderio
{
	/// <summary>
	/// The engine's tag names that the code compares with.
	/// </summary>
	public static class GameTag
	{
		public const string Player = "Player";
		public const string Monster = "Monster";
	}
}
