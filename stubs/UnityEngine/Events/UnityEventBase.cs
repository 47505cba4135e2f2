// Stand-in for the Unity engine's UnityEventBase: the runtime listener list of a UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		readonly List<Delegate> m_Calls = new List<Delegate>();

		private protected void AddCall(Delegate call)
		{
			if (call == null)
				throw new ArgumentNullException(nameof(call));
			m_Calls.Add(call);
		}

		// Like the engine, a listener is matched by target and method, so every registration of it goes.
		private protected void RemoveCall(Delegate call)
		{
			m_Calls.RemoveAll(c => c.Equals(call));
		}

		// Listeners added or removed while invoking take effect on the next Invoke.
		private protected Delegate[] GetCalls()
		{
			return m_Calls.ToArray();
		}

		public void RemoveAllListeners()
		{
			m_Calls.Clear();
		}
	}
}
