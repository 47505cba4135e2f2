// Stand-in for the Unity engine's CanvasGroup: holds the group's alpha; nothing is drawn.
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
