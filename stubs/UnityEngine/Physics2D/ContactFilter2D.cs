// Stand-in for the Unity engine's ContactFilter2D.
namespace UnityEngine
{
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;
        public bool useNormalAngle;
        public float minNormalAngle;
        public float maxNormalAngle;

        internal bool Accepts(Collider2D c)
        {
            if (!useTriggers && c.isTrigger)
                return false;
            return !useLayerMask || (((int)layerMask >> c.gameObject.layer) & 1) != 0;
        }

        // The hit normal's angle in degrees (0 = right, 90 = up) within [min, max].
        internal bool AcceptsNormal(Vector2 n)
        {
            if (!useNormalAngle)
                return true;
            float a = (float)(System.Math.Atan2(n.y, n.x) * 180 / System.Math.PI);
            if (a < 0)
                a += 360;
            return a >= minNormalAngle && a <= maxNormalAngle;
        }
    }
}
