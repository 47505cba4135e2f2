/*
 * Periodically fires MagicBubble projectiles along the object's up axis, driven by a
 * BhvBase.Preority tree of a start delay, a shoot cycle and idle. Start creates a sibling
 * container GameObject that parents every spawned bubble. Each shoot cycle plays the attack
 * animation scaled to timeInterval and spawns one bubble at 65% of the cycle.
 */
using System;
using BehaviorTree;
using DragonBones;

namespace Jalderio {
public class MagicBubbleShooter : UnityEngine.MonoBehaviour {
    public const float MAX_BUBBLE_LIFE_TIME = 60;
    public const float MIN_TIME_INTERVAL    = 0.1F;
    public const string ANIM_IDLE           = "idle";
    public const string ANIM_SHOOT          = "attack";

    BhvBase root            = BhvBase.Root();

    private UnityEngine.Transform bubbleShootRoot;
    public float startDelay = 0;
    public float timeInterval = 1;
    public float bubbleSpeed = 8;
    public float bubbleLifeTime = 60;
    public float gunPointDistance = 2.5F;
    public GameObjectView view;
    public MagicBubble bubblePrefab;

    
    // Use this for initialization
    private void Awake()
    {
        view  = GetComponent<GameObjectView>();
    }
    
    // Use this for initialization
    void Start() {

        UnityEngine.GameObject createdBubbles = new UnityEngine.GameObject(name + "_CreatedBubbles");
        createdBubbles.transform.SetParent(transform.parent, false);
        bubbleShootRoot = createdBubbles.transform;
        
        if (!view.HasArmature()) {
            view.InitObjectRoot();
        }
        
        root.Add(
            BhvBase.Preority(
                BhvStartDelay(),
                BhvShootBubble(),
                BhvIdle()
            )
        );
    }
    
    // Update is called once per frame
    void Update() {

        this.root.Update();
    }

    Bhv BhvIdle() {
        Bhv bhv = new Bhv("Idle");
        bhv.OnStart(()=>{
            view.PlayAnimation(ANIM_IDLE, MIN_TIME_INTERVAL, -1, 1);
        });
        return bhv;
    }
    
    /// <summary>
    /// startCondition holds only while the cached delay differs from startDelay, so the delay runs
    /// once per distinct value; e.g. with startDelay 0 it never runs, and with 2 it runs once
    /// lasting 2.
    /// </summary>
    Bhv BhvStartDelay() {
        float delay = 0;
        Bhv bhv = new Bhv();
        bhv.startCondition = () => delay != startDelay;
        bhv.OnStart(() => {
            delay = startDelay;
        });
        bhv.OnAct(() => {
            delay = startDelay;
            bhv.Duration(startDelay);
        });

        return bhv;
    }
    
    Bhv BhvShootBubble() {
        
        float duration                  = this.timeInterval;
        
        float animationDuration         = view.GetAnimTime(ANIM_SHOOT);
        float actFrame                  = 0.65F;
        GameBasic.TimeCounter actFrameCount = new GameBasic.TimeCounter();

        bool shoot = false;
        
        Bhv bhv                         = new Bhv("Shoot");

        AnimationState animState        = null;
        
        // A timeInterval of 0 or below is replaced by the shoot clip length when that is at least
        // MIN_TIME_INTERVAL, else by MIN_TIME_INTERVAL. timeScale becomes animationDuration /
        // duration so one clip fills one cycle, e.g. a 0.5 clip over a 1 interval plays at 0.5,
        // and the shot is timed at 65% of the cycle.
        Action SetDuration              = () => {

            if(this.timeInterval <= 0) {
                if(animationDuration >= MIN_TIME_INTERVAL) {
                    this.timeInterval   = animationDuration;
                }
                else if(this.timeInterval <= MIN_TIME_INTERVAL) {
                    this.timeInterval   = MIN_TIME_INTERVAL;
                }
            }

            duration  = timeInterval;
        
            bhv.Duration(duration);
            
            if(duration != animationDuration) {
                float rate          = duration != 0 ? animationDuration / duration : 1;
                animState.timeScale = rate;
            }
            
            actFrameCount.SetTarget(duration * actFrame);
        };
        
        bhv.OnStart(() => {
            
            // Must come before SetDuration, which writes timeScale on the returned state.
            animState               = view.PlayAnimation(ANIM_SHOOT, MIN_TIME_INTERVAL, -1, 1);

            SetDuration();
            shoot                   = false;
            actFrameCount.Start();
        });
        
        bhv.OnAct(() => {
            
            // Picks up timeInterval edits made mid-cycle.
            if(duration != this.timeInterval) {
                SetDuration();
            }
            
            actFrameCount.Update();
            
            // shoot limits firing to once per cycle and is cleared in OnStart.
            if(!shoot && actFrameCount.ReachTarget()) {
                ShootBubble();
                shoot               = true;
            }
        });
        
        return bhv;
    }
    
    void ShootBubble() {
                
        var bubble      = UnityEngine.Object.Instantiate(bubblePrefab, bubbleShootRoot);
        bubble.Init();
        
        bubble.      transform.position  = this.transform.position + (transform.up * gunPointDistance);
        
        // Clamps the field itself, so an oversized bubbleLifeTime stays at MAX_BUBBLE_LIFE_TIME
        // afterwards.
        if(bubbleLifeTime > MAX_BUBBLE_LIFE_TIME) {
            bubbleLifeTime              = MAX_BUBBLE_LIFE_TIME; 
        }
        
        bubble.lifeTimeMax	    = bubbleLifeTime;
        
        UnityEngine.Vector2 direction  = transform.up;

        bubble.moveSpeed                = bubbleSpeed;
        bubble.SetMoveDirection(direction);
    }

}

}
