// Stand-in for the Unity engine's UI Image: holds the sprite shown.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}
}
