// Stand-in for the Unity engine's Rigidbody2D.
namespace UnityEngine
{
    /// <summary>
    /// A body moved by the physics step (see Physics2D.Step): dynamic bodies by velocity plus
    /// gravity and stopped by solid colliders, kinematic ones by velocity only, static ones never.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float gravityScale = 1;
        public bool simulated = true;
        [System.NonSerialized] private Vector2 _velocity;

        public Vector2 velocity { get { return _velocity; } set { _velocity = value; } }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        // In the simulation: simulated and on an active object.
        internal bool InWorld { get { return this != null && simulated && gameObject.activeInHierarchy; } }
    }
}
