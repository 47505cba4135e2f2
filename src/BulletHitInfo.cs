/*
 * Groups the hit point, master, collider and bullet of one bullet hit.
 */
using UnityEngine;

public struct BulletHitInfo
{
    public BulletHitPoint hitpoint;
    public BulletMaster hitMaster;
    public Collider2D hitCollider;
    public Bullet bullet;
}
