using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hits what its trigger touches: a BulletHitPoint whose master carries one of the target tags
/// and accepts this bullet, or, with noneHitPointTarget, a tagged BulletMaster that has no hit
/// points. The struck master and this bullet's own master are both told.
/// </summary>
public class Bullet : MonoBehaviour {

    public enum DamageCalc {
        Normal,
        Force       // counts even while the target is damage immune
    }

    public enum DamageType {
        Bullet,
        Fire
    }

    public BulletMaster master;
    public float damage                 = 1;
    public DamageCalc damageCalc        = DamageCalc.Normal;
    public DamageType damageType        = DamageType.Bullet;
    public bool noneHitPointTarget      = false;
    [Tooltip("Tags of the masters this bullet hits")]
    public List<string> effectTargets   = new List<string>();

    [HideInInspector]
    public Collider2D cld2d;

    void Awake() {
        cld2d   = GetComponent<Collider2D>();
    }

    public void SetEffectTarget(params string[] tags) {
        effectTargets.Clear();
        effectTargets.AddRange(tags);
    }

    // A hit counts once per entering; a target still inside is hit again only after it leaves.
    void OnTriggerEnter2D(Collider2D other) {
        var info        = new BulletHitInfo();
        info.hitCollider = other;
        info.bullet     = this;
        info.hitpoint   = other.GetComponent<BulletHitPoint>();
        if(info.hitpoint != null) {
            if(info.hitpoint.master == null
                || !effectTargets.Contains(info.hitpoint.GetMasterTag())
                || !info.hitpoint.IsAffectedBy(this)) {
                return;
            }
            info.hitMaster  = info.hitpoint.master;
            info.hitpoint.OnBulletHit(info);
        }
        else if(noneHitPointTarget) {
            info.hitMaster  = other.GetComponent<BulletMaster>();
            if(info.hitMaster == null
                || info.hitMaster.hitPoints.Count > 0
                || !effectTargets.Contains(info.hitMaster.tag)) {
                return;
            }
            info.hitMaster.GotShoot(info);
        }
        else {
            return;
        }
        if(master != null) {
            master.HitSomething(info);
        }
    }
}
