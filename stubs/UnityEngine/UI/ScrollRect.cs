// Stand-in for the Unity engine's ScrollRect: the content its items are placed in; nothing scrolls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
	}
}
