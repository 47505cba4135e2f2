// Stand-in for the Unity engine's UI Text: holds the string and font shown.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public string text = string.Empty;
		public Font font;
	}
}
