// Stand-in for the Unity engine's 2D rendering assets and renderers: Renderer, SpriteRenderer,
// Sprite, Font. Nothing is drawn; they hold what the game sets.

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
	}

	public sealed class Font : Object
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
	}
}
