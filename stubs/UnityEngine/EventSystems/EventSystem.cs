// Stand-in for the Unity engine's EventSystem: the current one is the first enabled.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		public static EventSystem current
		{
			get
			{
				// Systems destroyed without a disable (an engine reset) drop out here.
				s_EventSystems.RemoveAll(e => e == null);
				return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
			}
		}

		/// <summary>Nothing reads the selection: nothing is drawn or navigated.</summary>
		public void SetSelectedGameObject(GameObject selected)
		{
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			s_EventSystems.Remove(this);
			base.OnDisable();
		}
	}
}
