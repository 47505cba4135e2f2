// Stands in for the DragonBones runtime's UnityArmatureComponent: an armature on a GameObject, built
// from the skeleton JSON of its unityData (a blank placeholder without one), playing animationName
// from the start and advancing its animation with the engine's frames.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class UnityArmatureComponent : MonoBehaviour
    {
        public UnityDragonBonesData unityData;
        /// <summary>The armature of the data to build; empty takes the first.</summary>
        public string armatureName;
        /// <summary>The animation played when the armature starts (it is not changed by later plays).</summary>
        public string animationName;

        readonly ColorTransform _color = new ColorTransform();
        readonly Dictionary<string, ListenerDelegate<EventObject>> _listeners = new Dictionary<string, ListenerDelegate<EventObject>>();
        Armature _armature;

        public Armature armature
        {
            get
            {
                if (_armature == null) Build(FindArmatureData());
                return _armature;
            }
        }

        public Animation animation { get { return armature.animation; } }

        /// <summary>The armature's colour; setting it copies the values.</summary>
        public ColorTransform color
        {
            get { return _color; }
            set { _color.CopyFrom(value); }
        }

        void Awake()
        {
            if (!string.IsNullOrEmpty(animationName))
            {
                animation.Play(animationName);
            }
        }

        void Update()
        {
            armature.animation.AdvanceTime(Time.deltaTime);
        }

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            ListenerDelegate<EventObject> old;
            _listeners[type] = _listeners.TryGetValue(type, out old) ? old + listener : listener;
        }

        internal void DispatchDBEvent(string type, EventObject eventObject)
        {
            ListenerDelegate<EventObject> listener;
            if (_listeners.TryGetValue(type, out listener) && listener != null) listener(type, eventObject);
        }

        internal void Build(ArmatureData data)
        {
            _armature = new Armature(data, this);
        }

        ArmatureData FindArmatureData()
        {
            if (unityData != null && unityData.dragonBonesJSON != null)
            {
                var data = DragonBonesData.Parse(unityData.dragonBonesJSON.text);
                ArmatureData armatureData;
                if (string.IsNullOrEmpty(armatureName) && data.armatureNames.Count > 0) return data.armatures[data.armatureNames[0]];
                if (armatureName != null && data.armatures.TryGetValue(armatureName, out armatureData)) return armatureData;
            }
            return new ArmatureData { name = string.IsNullOrEmpty(armatureName) ? name : armatureName };
        }
    }
}
