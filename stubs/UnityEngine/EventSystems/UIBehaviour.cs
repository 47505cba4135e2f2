// Stand-in for the Unity engine's UIBehaviour, the base of every uGUI component.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }

		protected virtual void OnEnable() { }

		protected virtual void OnDisable() { }

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}
