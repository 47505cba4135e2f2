/*
 * Base behaviour for living characters built on BulletMaster: it keeps life clamped to maxLife,
 * turns incoming hits into damage, and drives a behaviour tree each frame. Start gathers
 * components, attaches child bullets and hit points, and subscribes its own damage handlers, so
 * hits that arrive before Start reach no handler. Update mirrors the game pause into the
 * platformer, kills the creature beyond the board limit, then advances the immunity timer and the
 * tree. Dropping life to zero fires OnLifeZero, which disables hit points; reviving re-enables
 * them.
 */
using System;
using UnityEngine;
using DragonBones;
using SimplePlatformer;
using GameBasic;
using BehaviorTree;

namespace Jalderio {
    
[RequireComponent(typeof(GameObjectView))]
public class Creature : BulletMaster {
    
    public const string ANIM_IDLE   = "idle";
    public const string ANIM_DIE    = "die";
    public const string ANIM_WALK   = "walk";
    public const string ANIM_RUN    = "run";
    public const string ANIM_JUMP   = "jump";
    public const string ANIM_FALL   = "fall";
    
    [HideInInspector] public Vector3 startPosition { get; protected set; }

    bool paused                         = false;

    [Header("Creature")]
    [Range(1,100)]
    public float                maxLife = 1;
    float                       _life   = 1;

    private GameBasic.TimeCounter damageImmuneTimer    = new GameBasic.TimeCounter();

    public Platformer platformer {
        get {
            return this._platformer;
        }
    }

    public Rigidbody2D rb2d {
        get {
            return this._rb2d;
        }
    }

    public Collider2D cld2d {
        get {
            return this._cld2d;
        }
    }

    private Platformer      _platformer;
    private Rigidbody2D     _rb2d; 
    private Collider2D      _cld2d;

    [HideInInspector]
	public MagicBubblePassenger passenger;

    [Serializable]
    public class BubbleExplodeSettings {
        public bool         protect     = true;
        [Range(0.05F, 0.15F)]
        public float        protectTime = 0.1F;
        public bool         hitback     = true;
        [Range(5,100)]
        public float        hitbackSpeed = 15;
        [Range(0.5F, 50)]
        public float        hitbackDistance = 2.5F;
    }
    public BubbleExplodeSettings bubbleExplode;

    [HideInInspector]
    public GameObjectView   view;
    [HideInInspector]
    public GameObjectAudio  audioCtrl;

    protected System.Action onLifeZero;
    protected System.Action onRevive;

    protected System.Func<float, float> damageHandler;

    /// <summary>
    /// Put on by OnCauseDamage and cancelled in Update right after root.Update, so the tree sees a
    /// caused hit during the single update that follows it.
    /// </summary>
    protected GameBasic.CountTrigger causedDamage   = CountTrigger.CreateOneTime(false);

    protected BhvBase root                          = BhvBase.Root();
        
    protected virtual void Awake() {
        
        this.view  = GetComponent<GameObjectView>();
        this.audioCtrl = GetComponent<GameObjectAudio>();
        
        this.startPosition = transform.position;
    }

    // Use this for initialization
    protected virtual void Start() {
        
        _platformer = GetComponent<Platformer>();

        _rb2d       = GetComponent<Rigidbody2D>();
        _cld2d      = GetComponent<Collider2D>();
        
        if(!view.HasArmature()) {
            view.InitObjectRoot();
        }

        passenger   = this.GetComponentInDirectChildren<MagicBubblePassenger>();
        
        AttachChildrenBullets();
        
        onReceiveDamage.Add(OnReceiveDamage);
        onCauseDamage.Add(OnCauseDamage);

        if(passenger != null) {
            passenger.onBubbleExplode = OnBubbleExplode;
        }

        if(platformer != null && passenger != null) {
            platformer.triggerFixedFall = passenger.IsInBubble;
        }
        
        root.Add(
            BhvDamageImmune
        );
    }

    public void Update() {

        // Acts only when the pause state changes, so platformer.enabled is written on transitions
        // rather than every frame.
        if(paused != GameMain.instance.Paused) {
            paused  = GameMain.instance.Paused;
            if(platformer != null) {
                platformer.enabled  = !paused;
            }
        }

        if(paused) {
            return;
        }

        if (GameMain.IsExeedMaxBoard(transform.position)) {
            Kill();
        }
            
        damageImmuneTimer.Update();
            
        root.Update();
        
        causedDamage.Cancel();
        
        // Once the window has elapsed, the target is reset to 0, which IsDamageImmune treats as no
        // immunity.
        if(damageImmuneTimer.target != 0 && damageImmuneTimer.ReachTarget()) {
            damageImmuneTimer.target    = 0;
            damageImmuneTimer.Start();
        }
    }
    
    public float Life {
        
        get {
            return _life;
        }
        // Transition callbacks run before _life is stored, so handlers still read the old value;
        // e.g. at life 3, setting -2 fires OnLifeZero and then stores 0. Setting 0 while already
        // at 0 fires nothing.
        set {

            if(_life > 0 && value <= 0) {
                OnLifeZero();
            }
            if(_life <= 0 && value > 0) {
                OnRevive();
            }

            _life        = Mathf.Clamp(value, 0, maxLife);
        }
    }

    protected void OnBubbleExplode() {
        
    }

    protected Bhv BhvHitback() {
        Bhv bhv = new Bhv("Hit Back");
        bhv.startCondition = platformer.IsHitback;
        bhv.stopCondition  = () => !platformer.IsHitback();
        return bhv;
    }

     /// <summary>
     /// While immune, the armature colour flickers on each act; on stop it restores full alpha and
     /// switches every hit point off and straight back on.
     /// </summary>
     Bhv BhvDamageImmune() {

        Bhv bhv = new Bhv("Damage Immune");
        bhv.startCondition = IsDamageImmune;
        bhv.stopCondition  = () => !IsDamageImmune();

        var flicker = DBColor.Flickering(view.armatureColor, 1, 0.25F, 1);
        bhv.OnStart(()=>{
            flicker.Start();
        });
        bhv.OnAct(()=>{
            flicker.Update();
            view.ApplyColor();
        });

        bhv.OnStop(()=>{
            this.view.armatureColor.alphaMultiplier    = 1;
            this.view.ApplyColor();
            this.ActiveBulletHitPoints(false);
            this.ActiveBulletHitPoints(true);
        });

        return bhv;
    }
    
    protected virtual void OnCauseDamage(BulletHitInfo hitInfo) {
        causedDamage.PutOn();
    }
    
    /// <summary>
    /// Checked in order: a hit while inside a live bubble pops the bubble instead of dealing
    /// damage, optionally adding protectTime of immunity and a push away from the bullet; otherwise
    /// a Force bullet damages even while immune, and any other bullet damages only when not immune.
    /// </summary>
    protected virtual void OnReceiveDamage(BulletHitInfo hitInfo) {

        if(passenger != null && passenger.IsInBubble() && passenger.GetBubble().IsAlive()) {
            passenger.GetBubble().Kill();
            if(bubbleExplode.protect) {
                SetDamageImmune(bubbleExplode.protectTime);
            }
            if(bubbleExplode.hitback) {
                var closestPoint    = hitInfo.bullet.cld2d.bounds.ClosestPoint(cld2d.bounds.center);
                // Points from the nearest point on the bullet's bounds to this creature's centre,
                // so a bullet on the left pushes the creature right.
                var direction       = cld2d.bounds.center - closestPoint;
                platformer.HitBack(direction, bubbleExplode.hitbackSpeed, bubbleExplode.hitbackDistance);
            }
        }
        else if(hitInfo.bullet.damageCalc == Bullet.DamageCalc.Force) {
            DamageHandle(hitInfo.bullet.damage);
        }
        else if(!IsDamageImmune()) {
            DamageHandle(hitInfo.bullet.damage);
        }
    }
    
    /// <summary>
    /// damageHandler, when set, may rescale the damage; results of zero or below are dropped, so a
    /// handler returning 0 cancels the hit and damage never raises life.
    /// </summary>
    void DamageHandle(float damage) {
        if(damageHandler != null) {
            damage  = damageHandler(damage);
        }
        if(damage > 0) {
            Life    -= damage;
        }
    }
    
    /// <summary>
    /// Restarts the window from now with the new length, replacing any time left.
    /// </summary>
    public void SetDamageImmune(float time) {
        damageImmuneTimer.SetTarget(time);
        damageImmuneTimer.Start();
    }
    
    public bool IsDamageImmune() {
        return damageImmuneTimer.target != 0 && !damageImmuneTimer.ReachTarget();
    }
    
    public bool IsAlive() {
        return this.Life > 0;
    }
    
    public bool IsDead() {
        return this.Life <= 0;
    }
    
    public void Kill() {
        this.Life = 0;
    }
    
    public void Revive() {
        this.Life = this.maxLife;
    }

    /// <summary>
    /// Runs the onLifeZero callback first, then pops any bubble held by the passenger and disables
    /// hit points until OnRevive turns them back on.
    /// </summary>
    void OnLifeZero() {
        
        if(this.onLifeZero != null) {
            this.onLifeZero();
        }
        
        if(passenger != null) {
            var bubble  = passenger.GetBubble();
            if(bubble != null) {
                bubble.Kill();
            }
        }
        
        ActiveBulletHitPoints(false);
    }
    
    void OnRevive() {

        if(this.onRevive != null) {
            this.onRevive();
        }

        ActiveBulletHitPoints(true);
    }

    
    /// <summary>
    /// Facing lives in the sign of local scale x, whose magnitude is forced to 1; GetFacing reads
    /// the sign back and treats 0 as left.
    /// </summary>
    public void SetFacing(bool right) {
        Vector3 scale   = transform.localScale;
        scale.x         = right ? 1 : -1;
        transform.localScale= scale;
    }
    
    public int GetFacing() {
        return transform.localScale.x > 0 ? 1 : -1;
    }

    /// <summary>
    /// With a platformer, it is toggled along with its physics; without one, the rigidbody
    /// simulation and collider are switched directly.
    /// </summary>
    public virtual void UsePhysicas(bool simulated = true) {
        if(platformer != null) {
            platformer.enabled  = simulated;
            platformer.UsePhysics(simulated);
        } else {
            rb2d.simulated      = simulated;
            cld2d.enabled       = simulated;
        }
    }
    
    public Platformer GetPlatformer() {
        return this.platformer;
    }

    public Collider2D GetCld2d() {
        return this.cld2d;
    }
    
    public Rigidbody2D GetRb2D() {
        return this.rb2d;
    }
}

}
