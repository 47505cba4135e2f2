// Stand-in for the Unity engine's UI Text: holds the string and font shown; a null string is kept as empty, as in the engine.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string m_Text = string.Empty;
		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public Font font;
	}
}
