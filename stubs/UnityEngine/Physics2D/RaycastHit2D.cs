// Stand-in for the Unity engine's RaycastHit2D.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, no implicit bool conversion; test collider against null instead.
    /// </summary>
    public struct RaycastHit2D
    {
        internal Collider2D _collider;
        internal Vector2 _point, _normal;
        internal float _distance;

        public Collider2D collider { get { return _collider; } }
        public Vector2 point { get { return _point; } }
        public Vector2 normal { get { return _normal; } }
        public float distance { get { return _distance; } }

        /// <summary>The hit body's transform, else the hit collider's.</summary>
        public Transform transform
        {
            get
            {
                if (_collider == null)
                    return null;
                var rb = _collider.Body;
                return rb != null ? rb.transform : _collider.transform;
            }
        }
    }
}
