// Stand-in for the Unity engine's UnityEvent and UnityEvent<T0>.
namespace UnityEngine.Events
{
	/// <summary>
	/// Only AddListener calls run here; Unity also invokes persistent, serialized listeners.
	/// </summary>
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }

		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			foreach (UnityAction call in GetCalls())
				call();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in GetCalls())
				call(arg0);
		}
	}
}
