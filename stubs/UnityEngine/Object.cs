// Stand-in for the Unity engine's Object: names, fake null, Destroy, DontDestroyOnLoad and Instantiate.
using System;

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		// Set once the engine has destroyed the object: from then on it equals null.
		internal bool m_Destroyed;

		public string name
		{
			get => GetName();
			set => SetName(value);
		}
		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string value) => m_Name = value ?? "";

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) => !(x == y);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

		// Destroyed at the end of the frame (or after t seconds of game time).
		public static void Destroy(Object obj, float t = 0f) => Engine.ScheduleDestroy(obj, t);

		// Keeps a root object (with its children) alive across scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (IsNull(go)) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.SetDontDestroy(true);
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
			=> (T)Cloner.Clone(original, null, position, rotation);
	}
}
