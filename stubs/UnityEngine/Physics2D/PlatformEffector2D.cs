// Stand-in for the Unity engine's PlatformEffector2D.
namespace UnityEngine
{
    /// <summary>With useOneWay the collider on its object blocks bodies only from above.</summary>
    public sealed class PlatformEffector2D : Behaviour
    {
        public bool useOneWay = true;
    }
}
