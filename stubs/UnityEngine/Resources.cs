// Stand-in for the Unity engine's Resources and TextAsset: assets read from the Resources folder of the output
// (and, for what the scenes supply themselves, such as skeletons and prefabs placed only by scenes, from the scenes folder).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".json", ".csv", ".txt", ".xml", ".bytes" };
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		// null when nothing of that type is at the path. Art (sprites, clips, fonts ...) is not shipped:
		// it loads as a blank placeholder named after the last path segment.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string prefab = Find(path, ".prefab");
			if (prefab != null && (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
			{
				GameObject go = (GameObject)Cached("prefab:" + prefab, () => AssetLoader.LoadPrefab(prefab, name));
				return typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : go;
			}
			if (t == typeof(Object) || t == typeof(TextAsset))
				foreach (string ext in s_TextExtensions)
				{
					string file = Find(path, ext);
					if (file != null)
						return Cached("text:" + file, () => new TextAsset(File.ReadAllText(file)) { name = name });
				}
			if (t == typeof(GameObject))
				return Cached("empty:" + path, () => new GameObject(name, true));
			if (t == typeof(Object) || t == typeof(TextAsset) || typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
				return null;
			return Cached(t.FullName + ":" + path, () =>
			{
				Object art = (Object)Serialization.New(t);
				art.name = name;
				return art;
			});
		}

		static Object Cached(string key, Func<Object> load)
		{
			if (!s_Cache.TryGetValue(key, out Object o) || o == null) s_Cache[key] = o = load();
			return o;
		}

		// The file of that Resources path and extension; names match without regard to case, as in the engine.
		// A path missing from Resources is looked up under the scenes folder, which holds the scenes' own assets.
		static string Find(string path, string ext)
		{
			return Find(Engine.ResourcesFolder, path, ext) ?? (Engine.ScenesFolder != null ? Find(Engine.ScenesFolder, path, ext) : null);
		}

		static string Find(string folder, string path, string ext)
		{
			string file = Path.Combine(folder, path + ext);
			if (File.Exists(file)) return file;
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.EnumerateFiles(dir))
				if (string.Equals(Path.GetFileName(f), Path.GetFileName(file), StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_Cache))
				if (ReferenceEquals(pair.Value, assetToUnload) && !(assetToUnload is GameObject)) s_Cache.Remove(pair.Key);
		}

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

		internal static void ClearCache() => s_Cache.Clear();
	}
}
