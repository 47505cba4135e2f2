// Stands in for the DragonBones runtime's UnityFactory and UnityDragonBonesData: loads skeleton JSON
// files (kept by name) and builds armature components from them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    /// <summary>The skeleton JSON of one DragonBones export (a [Serializable] value here).</summary>
    [Serializable]
    public class UnityDragonBonesData
    {
        public TextAsset dragonBonesJSON;
    }

    public class UnityFactory
    {
        public static readonly UnityFactory factory = new UnityFactory();

        readonly Dictionary<string, DragonBonesData> _loaded = new Dictionary<string, DragonBonesData>();

        /// <summary>Parses the data's skeleton JSON and keeps it under the skeleton's name for BuildArmatureComponent.</summary>
        public DragonBonesData LoadData(UnityDragonBonesData data, bool isUGUI = false)
        {
            var parsed = DragonBonesData.Parse(data.dragonBonesJSON.text);
            _loaded[parsed.name] = parsed;
            return parsed;
        }

        /// <summary>A new GameObject with the named armature of the loaded data; null when none has it.</summary>
        public UnityArmatureComponent BuildArmatureComponent(string armatureName)
        {
            foreach (var data in _loaded.Values)
            {
                ArmatureData armatureData;
                if (data.armatures.TryGetValue(armatureName, out armatureData))
                {
                    var component = new GameObject(armatureName).AddComponent<UnityArmatureComponent>();
                    component.armatureName = armatureName;
                    component.Build(armatureData);
                    return component;
                }
            }
            return null;
        }
    }
}
