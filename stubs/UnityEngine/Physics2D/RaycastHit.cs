// Stand-in for the Unity engine's RaycastHit (3D).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get { return default(Vector3); } }
        public float distance { get { return 0; } }
    }
}
