// Stand-in for the Unity engine's BoxCollider2D.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        // size and offset scaled by the transform's lossy scale, around its position.
        internal override PhysicsBox WorldBox()
        {
            Vector3 p = transform.position;
            Vector3 s = transform.lossyScale;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hx = System.Math.Abs(size.x * s.x) / 2, hy = System.Math.Abs(size.y * s.y) / 2;
            return new PhysicsBox(cx - hx, cy - hy, cx + hx, cy + hy);
        }
    }
}
