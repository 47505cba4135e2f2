// Stand-in for the Unity engine's player loop: boot, frames, end-of-frame destruction and scene loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		// The player's --scenes folder; null: every scene loads empty.
		public static string ScenesFolder;
		// Application.persistentDataPath.
		public static string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in", "data");

		public static bool QuitRequested { get; internal set; }

		// Run in each fixed step after FixedUpdate (the physics stand-in), and at the end of each frame after LateUpdate.
		internal static event Action FixedStep;
		internal static event Action LateFrame;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
		static readonly List<(Object obj, float due)> s_PendingDestroy = new List<(Object, float)>();
		static float s_FixedAccumulator;

		// Every live GameObject, active or not, in creation order.
		internal static IEnumerable<GameObject> AllLiveObjects
		{
			get
			{
				for (int i = 0; i < s_Objects.Count; i++)
					if (!s_Objects[i].m_Destroyed) yield return s_Objects[i];
			}
		}

		internal static void Register(GameObject go) => s_Objects.Add(go);
		internal static void RegisterBehaviour(MonoBehaviour mb) => s_Behaviours.Add(mb);
		internal static void QueueStart(MonoBehaviour mb) => s_StartQueue.Add(mb);

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj == null) return;
			s_PendingDestroy.Add((obj, Time.time + t));
		}

		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null) Lifecycle.Destroy(go);
			foreach (GameObject go in s_Objects.ToArray())
				Lifecycle.Destroy(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_StartQueue.Clear();
			s_PendingDestroy.Clear();
			s_FixedAccumulator = 0f;
			Time.ResetTime();
			Random.Reset(0);
			SceneManager.ResetScenes();
			Resources.ClearCache();
			LayerMask.ClearSettings();
			Application.internetReachability = NetworkReachability.NotReachable;
			Application.isMobilePlatform = false;
			QuitRequested = false;
			InputDevice.Reset();
			AudioListener.volume = 1f;
			AudioListener.pause = false;
		}

		// Makes startScene active, lets createStartObjects build the first objects (their Awake runs there),
		// then runs the [RuntimeInitializeOnLoadMethod] methods; Start runs in the first frame.
		public static void Boot(string startScene, Action createStartObjects)
		{
			LoadScriptAssemblies();
			SceneManager.LoadNow(startScene);
			createStartObjects?.Invoke();
			SceneManager.RaiseLoaded();
			RunInitializeMethods();
		}

		// As in the engine, the scripts are loaded before the first scene names their types: the
		// assemblies referenced by one that uses the engine (the player's or a test's).
		static void LoadScriptAssemblies()
		{
			string self = typeof(Engine).Assembly.GetName().Name;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				if (Array.Exists(asm.GetReferencedAssemblies(), r => r.Name == self))
					foreach (AssemblyName r in asm.GetReferencedAssemblies())
						try { Assembly.Load(r); } catch (IOException) { }
		}

		static void RunInitializeMethods()
		{
			string self = typeof(Engine).Assembly.GetName().Name;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm != typeof(Engine).Assembly && Array.TrueForAll(asm.GetReferencedAssemblies(), r => r.Name != self)) continue;
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
				foreach (Type t in types)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
						// The attribute's load type is ignored, so every such method runs here,
						// after the first Awake calls. In Unity, methods marked BeforeSceneLoad
						// run before those calls.
						if (a == null || m.GetParameters().Length != 0 || m.ContainsGenericParameters) continue;
						try { m.Invoke(null, null); }
						catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
					}
			}
		}

		public static void Step(int frames = 1)
		{
			for (int f = 0; f < frames; f++) Frame();
		}

		static void Frame()
		{
			Time.BeginFrame();
			InputDevice.NextFrame();
			RunStarts();
			s_FixedAccumulator += Time.deltaTime;
			while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				Time.s_InFixed = true;
				RunPhase(m => Lifecycle.Of(m).FixedUpdate);
				Lifecycle.Call(FixedStep);
				Time.s_InFixed = false;
			}
			RunPhase(m => Lifecycle.Of(m).Update);
			RunPhase(m => Lifecycle.Of(m).LateUpdate);
			foreach (Event e in InputDevice.guiEvents) { Event.current = e; RunPhase(m => Lifecycle.Of(m).OnGUI); }
			Event.current = null;
			Lifecycle.Call(LateFrame);
			EndOfFrame();
			SceneManager.RunPendingLoad();
		}

		static void RunStarts()
		{
			List<MonoBehaviour> queue = s_StartQueue;
			s_StartQueue = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in queue)
			{
				mb.m_StartQueued = false;
				if (mb.m_Destroyed || mb.m_Started || !mb.m_OnEnableCalled) continue;
				mb.m_Started = true;
				Lifecycle.Call(mb, Lifecycle.Of(mb).Start);
			}
		}

		static void RunPhase(Func<MonoBehaviour, Action> message)
		{
			int n = s_Behaviours.Count;
			for (int i = 0; i < n && i < s_Behaviours.Count; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed) Lifecycle.Call(message(mb));
			}
		}

		static void EndOfFrame()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				List<Object> due = new List<Object>();
				for (int i = s_PendingDestroy.Count - 1; i >= 0; i--)
					if (s_PendingDestroy[i].due <= Time.time)
					{
						due.Insert(0, s_PendingDestroy[i].obj);
						s_PendingDestroy.RemoveAt(i);
					}
				if (due.Count == 0) break;
				foreach (Object o in due) { Physics2D.Destroying(o); Lifecycle.Destroy(o); }
			}
			Compact();
		}

		internal static void Compact()
		{
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}
	}
}
