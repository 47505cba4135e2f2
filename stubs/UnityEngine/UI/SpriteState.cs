// Stand-in for the Unity engine's SpriteState: the sprites a Selectable swaps to.
namespace UnityEngine.UI
{
	public struct SpriteState
	{
		public Sprite pressedSprite;
	}
}
