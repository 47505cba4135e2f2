// Stand-in for the Unity engine's Collision2D.
namespace UnityEngine
{
    /// <summary>What OnCollisionEnter2D receives: the other object and the contact.</summary>
    public class Collision2D
    {
        internal GameObject _gameObject;
        internal ContactPoint2D _contact;
        public GameObject gameObject { get { return _gameObject; } }
        public ContactPoint2D[] contacts { get { return new[] { _contact }; } }
    }
}
