// Stand-in for the Unity engine's ContactPoint2D.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        internal Vector2 _normal;
        /// <summary>Points from the other collider towards the one that receives the message.</summary>
        public Vector2 normal { get { return _normal; } }
    }
}
