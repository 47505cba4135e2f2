// Stand-in for the Unity engine's Selectable, the base of Button, Toggle and Dropdown.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public SpriteState spriteState;

		public Image image
		{
			get { return targetGraphic as Image; }
		}

		// As in the engine: without a target graphic, the Graphic on the same object is used.
		protected override void Awake()
		{
			base.Awake();
			if (targetGraphic == null)
				targetGraphic = GetComponent<Graphic>();
		}

		public virtual bool IsInteractable()
		{
			return interactable;
		}
	}
}
