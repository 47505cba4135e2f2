// Stand-in for the Unity engine's Application: data folders, network state, quitting.
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		// The folder that holds Resources.
		public static string dataPath => Path.GetDirectoryName(Path.GetFullPath(Engine.ResourcesFolder).TrimEnd(Path.DirectorySeparatorChar));
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Engine.DataFolder);
				return Engine.DataFolder;
			}
		}
		// These machines have no internet; a test may set it.
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.NotReachable;
		// Whether the game runs on a phone; the player's --mobile sets it.
		public static bool isMobilePlatform { get; internal set; }
		public static void Quit() => Engine.QuitRequested = true;
	}
}
