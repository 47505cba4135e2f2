namespace GameBasic
{
	/// <summary>
	/// What happened to a trigger contact: something came in, or it left.
	/// </summary>
	public enum TriggerEvent
	{
		Enter,
		Exit
	}
}
