// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.transform;
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
		internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();
		internal override void SetName(string value)
		{
			if (m_GameObject != null) m_GameObject.name = value;
			else base.SetName(value);
		}

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb) Lifecycle.EnabledChanged(mb);
			}
		}
		public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		// Lifecycle state kept by the engine loop.
		internal bool m_Awoken, m_OnEnableCalled, m_Started, m_StartQueued;
		internal Lifecycle.Messages m_Messages;
	}
}
