// Stand-in for the Unity engine's script lifecycle: Awake, OnEnable, Start, OnDisable, OnDestroy and messages, found by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal sealed class Messages
		{
			public MethodInfo Awake, OnEnable, Start, OnDisable, OnDestroy;
			public Action Update, LateUpdate, FixedUpdate, OnGUI;
		}

		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The most derived method of that name, of any visibility, with no parameter (or one, for messages with an argument).
		static MethodInfo Find(Type type, string name, bool withArgument)
		{
			if (s_Methods.TryGetValue((type, name + withArgument), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && !m.IsGenericMethod && (m.GetParameters().Length == 0 || withArgument && m.GetParameters().Length == 1))
					{
						found = m;
						break;
					}
				if (found != null) break;
			}
			s_Methods[(type, name + withArgument)] = found;
			return found;
		}

		internal static Messages Of(MonoBehaviour mb)
		{
			if (mb.m_Messages != null) return mb.m_Messages;
			Type t = mb.GetType();
			return mb.m_Messages = new Messages
			{
				Awake = Find(t, "Awake", false),
				OnEnable = Find(t, "OnEnable", false),
				Start = Find(t, "Start", false),
				OnDisable = Find(t, "OnDisable", false),
				OnDestroy = Find(t, "OnDestroy", false),
				Update = Bind(mb, Find(t, "Update", false)),
				LateUpdate = Bind(mb, Find(t, "LateUpdate", false)),
				FixedUpdate = Bind(mb, Find(t, "FixedUpdate", false)),
				OnGUI = Bind(mb, Find(t, "OnGUI", false)),
			};
		}

		static Action Bind(MonoBehaviour mb, MethodInfo m)
		{
			if (m == null || m.ReturnType != typeof(void)) return m == null ? null : () => m.Invoke(mb, null);
			return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
		}

		internal static void Call(MonoBehaviour mb, MethodInfo m, object arg = null)
		{
			if (m == null) return;
			try
			{
				m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		internal static void Call(Action a)
		{
			if (a == null) return;
			try { a(); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static bool Send(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Find(mb.GetType(), name, true);
			if (m == null) return false;
			Call(mb, m, arg);
			return true;
		}

		internal static void ComponentAdded(Component c)
		{
			if (!(c is MonoBehaviour mb) || !c.m_GameObject.IsLive) return;
			Engine.RegisterBehaviour(mb);
			if (c.m_GameObject.activeInHierarchy) Activate(mb);
		}

		// Awake once, then OnEnable if enabled; queues Start.
		static void Activate(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, Of(mb).Awake);
			}
			if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, Of(mb).OnEnable);
				if (!mb.m_Started && !mb.m_StartQueued)
				{
					mb.m_StartQueued = true;
					Engine.QueueStart(mb);
				}
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (!mb.m_OnEnableCalled) return;
			mb.m_OnEnableCalled = false;
			Call(mb, Of(mb).OnDisable);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.m_GameObject == null || !mb.m_GameObject.IsLive) return;
			if (mb.m_Enabled) Activate(mb);
			else Deactivate(mb);
		}

		internal static void HierarchyActivityChanged(GameObject go, bool was)
		{
			if (!go.IsLive || go.activeInHierarchy == was) return;
			if (was) DeactivateTree(go);
			else ActivateTree(go);
		}

		internal static void ActivateTree(GameObject go)
		{
			if (!go.activeSelf || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) Activate(mb);
			foreach (Transform child in go.transform.m_Children.ToArray())
				ActivateTree(child.gameObject);
		}

		// The root may have just been switched off itself; inactive children were deactivated before.
		internal static void DeactivateTree(GameObject go, bool root = true)
		{
			if (!root && !go.activeSelf) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) Deactivate(mb);
			foreach (Transform child in go.transform.m_Children.ToArray())
				DeactivateTree(child.gameObject, false);
		}

		// Makes a built (asset-like) hierarchy live: registered, then awoken and enabled where active.
		internal static void MakeLive(GameObject root)
		{
			Register(root);
			if (root.activeInHierarchy) ActivateTree(root);
		}
		static void Register(GameObject go)
		{
			go.m_IsAsset = false;
			Engine.Register(go);
			foreach (Component c in go.m_Components)
				if (c is MonoBehaviour mb) Engine.RegisterBehaviour(mb);
			foreach (Transform child in go.transform.m_Children) Register(child.gameObject);
		}

		// The engine's destruction: OnDisable, then OnDestroy for scripts that were awoken; then the objects equal null.
		internal static void Destroy(Object obj)
		{
			// Everything happens at once here: OnDisable and OnDestroy run and the objects equal
			// null right away. Unity's Object.Destroy waits until the end of the current frame,
			// and only DestroyImmediate acts at once.
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				if (go.m_IsAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
				if (go.activeInHierarchy) DeactivateTree(go);
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				DestroyTree(go);
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Deactivate(mb);
					if (mb.m_Awoken) Call(mb, Of(mb).OnDestroy);
				}
				c.m_GameObject?.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else obj.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, Of(mb).OnDestroy);
			foreach (Transform child in go.transform.m_Children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			go.m_Destroyed = true;
		}
	}
}
