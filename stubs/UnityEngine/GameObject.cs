// Stand-in for the Unity engine's GameObject: components, tag, layer, activation and the object finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		// The first component is always the Transform (or RectTransform).
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		string m_Tag = "Untagged";
		// A loaded prefab (or a part of one): no lifecycle, not found by the finders.
		internal bool m_IsAsset;
		// Kept across scene loads (root marked by DontDestroyOnLoad, and everything under it).
		internal bool m_DontDestroy;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_IsAsset = asset;
			Component t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			if (!asset) Engine.Register(this);
		}

		public Transform transform => (Transform)m_Components[0];
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is stored here, with null turned into "Untagged"; Unity throws for a tag that
		/// is not defined in the Tags and Layers settings.
		/// </summary>
		public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
		/// <summary>
		/// Any int is kept here; Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.m_ActiveSelf) return false;
				return !m_IsAsset;
			}
		}
		internal bool IsLive => !m_IsAsset && !m_Destroyed;

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			Lifecycle.HierarchyActivityChanged(this, was);
		}

		internal void SetDontDestroy(bool value)
		{
			m_DontDestroy = value;
			foreach (Transform c in transform.m_Children) c.gameObject.SetDontDestroy(value);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transform;
			if (componentType == typeof(RectTransform) || (componentType.Namespace ?? "").StartsWith("UnityEngine.UI"))
				Transform.MakeRect(this);
			if (componentType == typeof(RectTransform)) return transform;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Lifecycle.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T t && !c.m_Destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T t && !c.m_Destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.m_ActiveSelf) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform c in go.transform.m_Children) Collect(c.gameObject, list, includeInactive);
		}
		/// <summary>
		/// This stub also returns components on inactive objects; Unity's form without
		/// includeInactive skips them.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// Calls the method of that name on every MonoBehaviour of the object, as the engine does.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
		{
			// The default options here do not require a receiver; Unity's SendMessage defaults to
			// RequireReceiver and logs an error when no script has the method.
			bool received = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !c.m_Destroyed)
					received |= Lifecycle.Send(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.AllLiveObjects)
				if (go.activeInHierarchy && (name.Contains("/") ? go.transform.PathEndsWith(name.TrimStart('/'), name.StartsWith("/")) : go.name == name))
					return go;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// An undefined tag finds nothing here; Unity throws a UnityException for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.AllLiveObjects)
				if (go.m_Tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
