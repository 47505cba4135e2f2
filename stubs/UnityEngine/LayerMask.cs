// Stand-in for the Unity engine's LayerMask and layer settings (read from Resources/ProjectSettings.json).
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		// -1 when no layer has that name.
		public static int NameToLayer(string layerName)
		{
			string[] names = Settings.layers;
			for (int i = 0; i < names.Length; i++)
				if (!string.IsNullOrEmpty(names[i]) && names[i] == layerName) return i;
			return -1;
		}

		// Unknown names are ignored.
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0) mask |= 1 << l;
			}
			return mask;
		}

		// Whether objects of layers a and b collide (the physics stand-in asks this).
		internal static bool LayersCollide(int a, int b) => !Settings.ignored.Contains((a, b)) && !Settings.ignored.Contains((b, a));

		sealed class ProjectSettings
		{
			public string[] layers = new string[32];
			public HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		}
		static ProjectSettings s_Settings;

		internal static void ClearSettings() => s_Settings = null;

		// { "layers": ["Default", "TransparentFX", ...], "ignoreCollisions": [["Ground", "IgnoreGround"], ...] }
		static ProjectSettings Settings
		{
			get
			{
				if (s_Settings != null) return s_Settings;
				ProjectSettings s = new ProjectSettings();
				string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
				builtIn.CopyTo(s.layers, 0);
				// Layer names and ignored layer pairs are read from this JSON file, unlike Unity,
				// which takes them from its project settings; without the file, only the built-in
				// layers exist.
				string file = Path.Combine(Engine.ResourcesFolder, "ProjectSettings.json");
				if (File.Exists(file))
				{
					JsonNode root = JsonNode.Parse(File.ReadAllText(file));
					if (root["layers"] is JsonArray layers)
						for (int i = 0; i < layers.Count && i < 32; i++) s.layers[i] = (string)layers[i] ?? "";
					s_Settings = s;
					if (root["ignoreCollisions"] is JsonArray pairs)
						foreach (JsonNode p in pairs)
							s.ignored.Add((NameToLayer((string)p[0]), NameToLayer((string)p[1])));
				}
				return s_Settings = s;
			}
		}
	}
}
