using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorTree
{
	/// <summary>
	/// Node of the behaviour tree. Root runs every child each tick and never stops; Sequence runs
	/// its children one after another, waiting on each start condition; Parallel runs all children
	/// whose start condition holds and stops when none is running; Preority runs one child, the
	/// first whose start condition holds, and a higher child preempts a running lower one.
	/// Start conditions are only checked to start a node; a running node stops on its stop
	/// condition (or Duration for Bhv). Time callbacks run for every node each frame.
	/// </summary>
	public class BhvBase
	{
		public enum Type
		{
			Root,
			Sequence,
			Parallel,
			Priority,
			Action
		}

		public Type type;
		public string name;
		public Func<bool> startCondition = True;
		public Func<bool> stopCondition = False;
		/// <summary>
		/// A stopped node with this flag is dropped from its parent.
		/// </summary>
		public bool removeFlag;
		public List<Action> callOnStart = new List<Action> ();
		List<Action> callOnStop = new List<Action> ();
		List<Action> callOnTimeTick = new List<Action> ();
		List<BhvBase> children = new List<BhvBase> ();
		bool active;
		bool ticked;
		int current;
		// The child whose start condition IsOnCondition found true; it starts without a second
		// check.
		BhvBase ready;

		public static bool True ()
		{
			return true;
		}

		public static bool False ()
		{
			return false;
		}

		static BhvBase Create (Type type, BhvBase[] children)
		{
			var bhv = new BhvBase { type = type, name = type.ToString () };
			bhv.Add (children);
			return bhv;
		}

		public static BhvBase Root ()
		{
			var root = Create (Type.Root, new BhvBase[0]);
			root.active = true;
			return root;
		}

		public static BhvBase Sequence (params BhvBase[] children)
		{
			return Create (Type.Sequence, children);
		}

		public static BhvBase Parallel (params BhvBase[] children)
		{
			return Create (Type.Parallel, children);
		}

		public static BhvBase Preority (params BhvBase[] children)
		{
			return Create (Type.Priority, children);
		}

		public void Add (params BhvBase[] children)
		{
			this.children.AddRange (children);
		}

		public void Add (params Func<BhvBase>[] creators)
		{
			foreach (var create in creators)
				children.Add (create ());
		}

		public void OnStart (Action a)
		{
			callOnStart.Add (a);
		}

		public void OnStop (Action a)
		{
			callOnStop.Add (a);
		}

		public void OnTimeTick (Action a)
		{
			callOnTimeTick.Add (a);
		}

		public bool IsActive ()
		{
			return active;
		}

		public virtual bool IsOnCondition ()
		{
			if (!startCondition ())
				return false;
			ready = null;
			if (type == Type.Action || children.Count == 0)
				return true;
			if (type == Type.Sequence) {
				ready = children [0].IsOnCondition () ? children [0] : null;
			} else {
				ready = children.Find (c => c.IsOnCondition ());
			}
			return ready != null;
		}

		void Start ()
		{
			active = true;
			current = 0;
			callOnStart.ForEach (a => a ());
		}

		public void Stop ()
		{
			if (!active)
				return;
			active = false;
			children.ForEach (c => c.Stop ());
			callOnStop.ForEach (a => a ());
		}

		/// <summary>
		/// One step of a running node: time callbacks, then its Update.
		/// </summary>
		void Tick ()
		{
			ticked = true;
			callOnTimeTick.ForEach (a => a ());
			Update ();
		}

		/// <summary>
		/// Time also passes for nodes that did not run this frame, so cooldowns count down while
		/// stopped.
		/// </summary>
		void TickIdle ()
		{
			if (!ticked)
				callOnTimeTick.ForEach (a => a ());
			ticked = false;
			children.ForEach (c => c.TickIdle ());
		}

		/// <summary>
		/// Starts child if it is idle and may start, then ticks it. Returns whether it still runs.
		/// </summary>
		bool Run (BhvBase child)
		{
			if (!child.active) {
				if (child != ready && !child.IsOnCondition ())
					return false;
				child.Start ();
			}
			child.Tick ();
			return child.active;
		}

		public virtual void Update ()
		{
			if (stopCondition ()) {
				Stop ();
				return;
			}
			bool running = false;
			switch (type) {
			case Type.Root:
			case Type.Parallel:
				// A copy, as a child's callbacks may add nodes to this one.
				foreach (var c in children.ToArray ())
					running |= Run (c);
				break;
			case Type.Sequence:
				for (; current < children.Count; current++) {
					var c = children [current];
					// Waits on a step whose start condition does not hold yet.
					if (!c.active && c != ready) {
						if (!c.IsOnCondition ())
							break;
						ready = c;
					}
					if (Run (c))
						break;
				}
				running = current < children.Count;
				break;
			case Type.Priority:
				for (int i = 0; i < children.Count; i++) {
					var c = children [i];
					if (!c.active) {
						if (c != ready && !c.IsOnCondition ())
							continue;
						// Preempts the running lower child.
						ready = c;
						children.ForEach (o => o.Stop ());
					}
					if (Run (c))
						break;
				}
				running = children.Exists (c => c.active);
				break;
			}
			ready = null;
			children.RemoveAll (c => c.removeFlag && !c.active);
			if (type == Type.Root)
				TickIdle ();
			else if (!running)
				Stop ();
		}

		/// <summary>
		/// Runs the actions; an action that throws is logged and stops this node.
		/// </summary>
		protected void StopOnError (List<Action> actions)
		{
			try {
				actions.ForEach (a => a ());
			} catch (Exception e) {
				Debug.LogError (e);
				Stop ();
			}
		}
	}
}
