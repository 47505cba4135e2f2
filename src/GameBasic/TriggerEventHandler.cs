using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// One tag query of a TriggerChecker: keeps the colliders of those tags inside the trigger and
	/// calls back when one enters or leaves.
	/// </summary>
	public class TriggerEventHandler
	{
		public Action<Collider2D, TriggerEvent> callback;

		private string[] tags;
		private List<Collider2D> touching = new List<Collider2D>();

		public TriggerEventHandler(string[] tags)
		{
			this.tags = tags;
		}

		public bool IsTouch()
		{
			return touching.Count > 0;
		}

		public bool Touch
		{
			get { return IsTouch(); }
		}

		internal void Handle(Collider2D other, TriggerEvent e)
		{
			if (Array.IndexOf(tags, other.tag) < 0)
				return;
			// Each collider is told once on entering and once on leaving.
			if (e == TriggerEvent.Enter)
			{
				if (touching.Contains(other))
					return;
				touching.Add(other);
			}
			else if (!touching.Remove(other))
			{
				return;
			}
			if (callback != null)
				callback(other, e);
		}
	}
}
