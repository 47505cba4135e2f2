/*
 * Marks a hittable spot owned by a BulletMaster: hits go to the master's GotShoot, and
 * IsAffectedBy filters bullets by their master's name against effectiveBullets, inverted when
 * exclude is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BulletHitPoint : MonoBehaviour {

    public BulletMaster master;

    public bool exclude                 = false;
    [Tooltip("Only affected by these bullet")]
    public List<string> effectiveBullets;

    public string GetMasterTag() {
        return master.tag;
    }

    public void OnBulletHit(BulletHitInfo hitInfo) {
        if(master != null) {
            master.GotShoot(hitInfo);
        }
    }
    
    public bool IsAffectedBy(Bullet bullet) {

        if(ExtCollection.IsNullOrEmpty(effectiveBullets)) {
            return true;
        }

        if(bullet.master == null) {
            // A bullet without a master matches no entry, so it passes only when exclude is set.
            return exclude;
        }

        bool contains    = effectiveBullets.Contains(bullet.master.name);
        return exclude ? !contains : contains;
    }
}
