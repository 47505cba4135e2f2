using System.Collections.Generic;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// Sits on a trigger collider and hands its enter and exit messages to the tag queries made
	/// by CheckTag.
	/// </summary>
	public class TriggerChecker : MonoBehaviour
	{
		private List<TriggerEventHandler> handlers = new List<TriggerEventHandler>();

		public TriggerEventHandler CheckTag(params string[] tags)
		{
			var handler = new TriggerEventHandler(tags);
			handlers.Add(handler);
			return handler;
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			for (int i = 0; i < handlers.Count; i++)
				handlers[i].Handle(other, TriggerEvent.Enter);
		}

		void OnTriggerExit2D(Collider2D other)
		{
			for (int i = 0; i < handlers.Count; i++)
				handlers[i].Handle(other, TriggerEvent.Exit);
		}
	}
}
