// Stand-in for the Unity engine's CanvasScaler: holds the width/height match; nothing is scaled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public float matchWidthOrHeight;
	}
}
