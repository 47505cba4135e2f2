/*
 * Groups the Bullet and BulletHitPoint components found on a transform or its direct children
 * under one owner, and relays hit events to subscriber lists. AttachBullets sets each component's
 * master back-reference and records it, so the components can then be toggled and given targets as
 * a group. Hit points report through GotShoot to onReceiveDamage, and HitSomething fans out to
 * onCauseDamage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BulletMaster : MonoBehaviour {

    [Header("Bullet")]
    public List<Bullet> bullets         = new List<Bullet>();
    public List<BulletHitPoint> hitPoints   = new List<BulletHitPoint>();
    
    public List<Action<BulletHitInfo>> onReceiveDamage  = new List<Action<BulletHitInfo>>();
    public List<Action<BulletHitInfo>> onCauseDamage    = new List<Action<BulletHitInfo>>();

    /// <summary>
    /// Only components on t itself are collected, not those on its descendants; calling this twice
    /// for the same transform adds the same components to the lists again.
    /// </summary>
    public void AttachBullets(Transform t) {
        
        var   bts     = t.GetComponents<Bullet>();
        for(int i = 0; i < bts.Length; i++) {
            bts[i].master   = this;
        }
        bullets.AddRange(bts);
        
        var   hps     = t.GetComponents<BulletHitPoint>();
        for(int i = 0; i < hps.Length; i++) {
            hps[i].master   = this;
        }
        hitPoints.AddRange(hps);
    }
    
    public void AttachChildrenBullets() {
        for(int i = 0; i < transform.childCount; i++) {
            var   c     = transform.GetChild(i);
            AttachBullets(c);
        }
    }
    
    public void ActiveBulletHitPoints(bool act) {
        hitPoints.ForEach(hp => hp.gameObject.SetActive(act));
    }
    
    public void ActiveBullet(bool act) {
        bullets.ForEach(b => b.gameObject.SetActive(act));
    }

    public void SetBulletTargets(params string[] hitPointTag) {
        bullets.ForEach(b => b.SetEffectTarget(hitPointTag));
    }

    public void HitSomething(BulletHitInfo hitInfo) {
        for(int i = 0; i < onCauseDamage.Count; i++) {
            onCauseDamage[i](hitInfo);
        }
    }

    public void GotShoot(BulletHitInfo hitInfo) {
        for(int i = 0; i < onReceiveDamage.Count; i++) {
            onReceiveDamage[i](hitInfo);
        }
    }

}
