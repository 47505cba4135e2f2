// Stand-in for the Unity engine's Resources and TextAsset: assets read from the Resources folder of the output.
namespace UnityEngine
{
	public static class Resources
	{
		internal static void ClearCache() { }
	}
}
