// Stand-in for the Unity engine's SceneManager, Scene and AsyncOperation: scenes are JSON files of root objects.
using System;
using System.IO;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
		internal string m_Name;
		public string name => m_Name;

		// The live root objects of the active scene (those kept by DontDestroyOnLoad are not in it).
		public GameObject[] GetRootGameObjects()
		{
			var roots = new System.Collections.Generic.List<GameObject>();
			foreach (GameObject go in Engine.AllLiveObjects)
				if (!go.m_DontDestroy && go.transform.parent == null) roots.Add(go);
			return roots.ToArray();
		}
	}

	public static class SceneManager
	{
		static string s_Active = "";
		static string s_Pending;
		static AsyncOperation s_PendingOperation;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => new Scene { m_Name = s_Active };

		// The load happens at the end of the current frame, as in the engine.

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			s_Pending = sceneName;
			s_PendingOperation = new AsyncOperation();
			return s_PendingOperation;
		}

		internal static void RunPendingLoad()
		{
			if (s_Pending == null) return;
			string name = s_Pending;
			AsyncOperation op = s_PendingOperation;
			s_Pending = null;
			s_PendingOperation = null;
			foreach (GameObject go in new System.Collections.Generic.List<GameObject>(Engine.AllLiveObjects))
				if (!go.m_Destroyed && !go.m_DontDestroy && go.transform.parent == null) Lifecycle.Destroy(go);
			Engine.Compact();
			LoadNow(name);
			op.isDone = true;
			RaiseLoaded();
		}

		// Makes the scene active and creates its objects from <ScenesFolder>/<name>.scene when that file exists.
		internal static void LoadNow(string name)
		{
			s_Active = name;
			Time.LevelLoaded();
			if (Engine.ScenesFolder == null) return;
			string file = Path.Combine(Engine.ScenesFolder, name + ".scene");
			if (!File.Exists(file)) return;
			foreach (GameObject root in AssetLoader.LoadScene(file))
				Lifecycle.MakeLive(root);
		}

		internal static void RaiseLoaded()
		{
			Action<Scene, LoadSceneMode> handler = sceneLoaded;
			if (handler == null) return;
			try { handler(GetActiveScene(), LoadSceneMode.Single); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void ResetScenes()
		{
			s_Active = "";
			s_Pending = null;
			s_PendingOperation = null;
			sceneLoaded = null;
		}
	}
}
