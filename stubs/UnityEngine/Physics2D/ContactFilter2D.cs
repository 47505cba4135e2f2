// Stand-in for the Unity engine's ContactFilter2D.
namespace UnityEngine
{
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        /// <summary>
        /// No depth or normal-angle filtering here.
        /// </summary>
        internal bool Accepts(Collider2D c)
        {
            if (!useTriggers && c.isTrigger)
                return false;
            return !useLayerMask || (((int)layerMask >> c.gameObject.layer) & 1) != 0;
        }
    }
}
