/*
 * Drives a bubble creature that is either a free-standing bubble or a child split off by
 * MobBubble. After its born animation it falls while drifting toward a target, then idles on the
 * ground while two timers run. It can be absorbed by its master, or it flies back to the master's
 * release point. When its attack hits a vulnerable player, it pulls the player in, parents them to
 * itself and flies straight up. On death it reports to the master: life loss if it was empty, or a
 * returned size point if it held the player. In that case it also kills the player.
 */
using BehaviorTree;
using DragonBones;
using GameBasic;
using UnityEngine;

namespace Jalderio
{
    public class MobBubbleChild : Creature
    {
        public enum BubbleType
        {
            nBubble,
            BossBubble,
        }

        public const int AUDIO_BROKEN = 0;
        public const int AUDIO_BOSSBUBBLEBROKEN = 1;

        /// <summary>
        /// Selects which break sound plays on death.
        /// </summary>
        public BubbleType bubbleType;

        [HideInInspector]
        public MobBubble master;
        [HideInInspector]
        public GameBasic.TimeCounter groundLiveTime = new TimeCounter();
        [HideInInspector]
        public bool backToMaster;
        /// <summary>
        /// Ground time before the bubble heads back to the master; it also advances only in Idle.
        /// </summary>
        [HideInInspector]
        public GameBasic.TimeCounter backToMasterTime = new TimeCounter();

        public float fallSpeed = 2f;

        [Header("Attack Target")]
        public Player target;
        public float traceSpeed = 4f;
        public float traceAcTime = 0.25f;
        public float traceDcTime = 0.65f;

        

        /// <summary>
        /// The player currently caught by this bubble, or null.
        /// </summary>
        Player prisoner;
        [HideInInspector]
        public float swallowTime = 0.1f;


        public float flyUpSpeed = 5;

        protected override void Start()
        {
            base.Start();

            BehaviorTree.Bhv die = BhvDie();
            BehaviorTree.Bhv born = BhvBorn();
            BehaviorTree.Bhv idle = BhvIdle();
            BehaviorTree.Bhv fall = BhvFall();
            BehaviorTree.Bhv trace = BhvTraceTarget();
            BehaviorTree.BhvBase fallAndTrace = BhvBase.Parallel();
            // Fall and trace run together while the bubble is falling.
            fallAndTrace.startCondition = platformer.IsFalling;
            BehaviorTree.Bhv swallow = BhvSwallowPrison();
            BehaviorTree.Bhv flyUp = BhvFlyUp();
            BehaviorTree.BhvBase swallowAndFly = BhvBase.Sequence();
            // Swallowing and flying up run in sequence while a live prisoner is held.
            swallowAndFly.startCondition = HasPrison;
            BehaviorTree.BhvBase alive = BhvBase.Sequence();
            alive.startCondition = IsAlive;

            // Die is listed before the living behaviours, so death is considered first.
            root.Add(die, alive);
            // Born plays first. After it, holding a prisoner is listed ahead of returning to the
            // master, falling and idling.
            alive.Add(born,
                BhvBase.Preority(
                    swallowAndFly,
                    BhvBackToMaster(),
                    fallAndTrace,
                    idle
                    ));
            swallowAndFly.Add(swallow, flyUp);
            fallAndTrace.Add(fall, trace);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.tag == "Trap")
                Kill();
            
        }

        protected override void OnCauseDamage(BulletHitInfo hitInfo)
        {
            base.OnCauseDamage(hitInfo);

            // Only a living, unstunned, non-immune player can be captured. Capture stuns the
            // player and turns off their physics and hit points, so the bubble can carry them.
            if (hitInfo.hitpoint.master.tag == "Player")
            {
                Player hitPlayer = hitInfo.hitpoint.master.GetComponent<Player>();

                if (hitPlayer.IsAlive() && !hitPlayer.stuned && !hitPlayer.IsDamageImmune())
                {
                    prisoner = hitPlayer;
                    prisoner.stuned = true;
                    prisoner.UsePhysicas(false);
                    prisoner.ActiveBulletHitPoints(false);
                }
            }
        }

        //Bhv have no end abort
        BehaviorTree.Bhv BhvBorn()
        {
            BehaviorTree.Bhv bhv = new BehaviorTree.Bhv("Born");
            bhv.Duration(view.GetAnimTime("start"));
            bhv.OnStart(()=> 
            {
                view.PlayAnimation("start", 0.1f, -1, 1);
            });
            bhv.OnStop(()=> 
            {
                view.PlayAnimation("loop");
            });
            return bhv;
        }

        BehaviorTree.Bhv BhvDie()
        {
            BehaviorTree.Bhv bhv = new BehaviorTree.Bhv("Die");
            bhv.Duration(view.GetAnimTime("end"));
            bhv.startCondition = IsDead;
            bhv.stopCondition = IsAlive;

            bhv.OnStart(() =>
            {
                view.PlayAnimation("end", 0.1f, -1, 1);
                ActiveBullet(false);
                UsePhysicas(false);

                // A bubble that dies holding the player also kills the player. It then detaches
                // them and tells the master to give back a size point instead of losing life.
                if (prisoner != null)
                {
                    prisoner.Kill();
                    ReleasePrisoner();
                    if (master != null)
                    {
                        master.OnChildKilled(this, false);
                    }
                }
                else if (master != null)
                {
                    master.OnChildKilled(this);
                }

                
                if (bubbleType == BubbleType.nBubble)
                {
                    PlayBrokenAudio();
                }
                else
                {
                    PlayBossBubbleBrokenAudio();
                }

                
            });

            bhv.OnStop(() =>
            {
                Destroy(gameObject);
            });
            return bhv;
        }

        BehaviorTree.Bhv BhvIdle()
        {
            BehaviorTree.Bhv bhv = new BehaviorTree.Bhv("Idle");
            // Idle runs only on the ground, which is why both timers count ground time only.
            bhv.startCondition = platformer.IsOnGround;

            bhv.OnStart(() =>
            {
                view.PlayAnimation("loop");
            });
            bhv.OnAct(()=> 
            {
                groundLiveTime.Update();
                backToMasterTime.Update();
            });
            return bhv;
        }

        BehaviorTree.Bhv BhvFall()
        {
            // Falls at the fixed speed fallSpeed; the fall itself is enabled only while the Fall
            // behaviour runs.
            platformer.triggerFixedFall = ConstValue.TRUE;
            platformer.curveJump.fixedFallSpeed = fallSpeed;
            platformer.curveJump.enabled = true;
            Bhv bhv = new Bhv("Fall");
            bhv.startCondition = platformer.IsFalling;
            bhv.stopCondition = platformer.IsOnGround;
            bhv.OnStart(()=> 
            {
                platformer.curveJump.enableFall = true;
            });
            bhv.OnStop(()=> 
            {
                platformer.curveJump.enableFall = false;
            });
            return bhv;
        }

        BehaviorTree.Bhv BhvTraceTarget()
        {
            Bhv bhv = new Bhv("Trace")
            {
                startCondition = () =>
             {
                 // Tracking applies only while falling and only for a child given a target.
                 return platformer.IsFalling() && target != null;
             },
                stopCondition = () =>
            {
                return platformer.IsOnGround();
            }
            };

            Tracer3 trace = new Tracer3();
            // The tracer computes only while this behaviour is active.
            trace.enabled = bhv.IsActive;
            trace.x.from = () => transform.position.x;
            trace.x.to = () => target.transform.position.x;

            bhv.OnStart(()=> 
            {
                // Swallow, fly-up and return-to-master also replace move.trigger when they start,
                // so the behaviour started last decides the movement.
                platformer.move.trigger = trace.Difference2;
                platformer.move.xSpeed.Set(traceSpeed, traceAcTime, traceDcTime);
            });

            return bhv;
        }

        BehaviorTree.Bhv BhvSwallowPrison()
        {
            Bhv bhv = new Bhv("Swallow Prison")
            {
                startCondition = HasPrison
            };
            bhv.Duration(swallowTime);
            Tracer3 trace = new Tracer3();
            trace.enabled = bhv.IsActive;
            trace.from = () => transform.position;
            trace.to = GetPrisonerPosition;
            bhv.OnStart(()=> 
            {
                // The floor keeps the speed divisions below from dividing by zero.
                swallowTime = Mathf.Max(swallowTime, 0.01f);
                platformer.move.trigger = trace.Difference2;
                // Speed is set so the gap closes in about swallowTime. For example, 0.5 units over
                // 0.1 s gives 5 units per second.
                platformer.move.xSpeed.Set(Mathf.Abs(trace.Difference().x/swallowTime),0.01f,0.5f);
                platformer.move.ySpeed.Set(Mathf.Abs(trace.Difference().y/swallowTime),0.01f,0.01f);
            });
            // When the swallow ends, the player is parented to the bubble.
            bhv.OnStop(JailPrisoner);
            return bhv;
        }

        BehaviorTree.Bhv BhvFlyUp()
        {
            bool releasedPrisoner = false;
            Bhv flyUp = new Bhv("Fly Up");
            flyUp.stopCondition = () => { return releasedPrisoner; };
            flyUp.OnStart(() => 
            {
                // Moves straight up.
                platformer.move.trigger = () => Vector2.up;
                platformer.move.xSpeed.Set(flyUpSpeed, 0.01f, 0.5f);
                platformer.move.ySpeed.Set(flyUpSpeed, 0.01f, 0.01f);
            });
            return flyUp;
        }

        BehaviorTree.Bhv BhvBackToMaster()
        {
            Bhv bhv = new Bhv("Trace Master")
            {
                startCondition = IsBackToMaster,
            };

            Tracer3 trace = new Tracer3();
            trace.enabled = bhv.IsActive;
            trace.from = () => transform.position;
            // Heads for the master's release point, where the master's absorb check can reach it.
            trace.to = () => master.childReleasePoint.position;

            bhv.OnStart(() =>
            {
                platformer.move.trigger = trace.Difference2;
                platformer.move.xSpeed.Set(flyUpSpeed, traceAcTime, traceDcTime);
                platformer.move.ySpeed.Set(flyUpSpeed, traceAcTime, traceDcTime);
            });

            return bhv;
        }

        public bool HasPrison()
        {
            // A prisoner that has died no longer counts, which ends swallowing and flying up.
            return prisoner != null && prisoner.IsAlive();
        }

        void JailPrisoner()
        {
            prisoner.transform.parent = transform;
            // Offsets the player by their distance from their passenger point. When the bubble is
            // unscaled and unrotated, this puts the passenger point on the bubble's origin.
            prisoner.transform.localPosition = prisoner.transform.position - GetPrisonerPosition();
        }

        Vector3 GetPrisonerPosition()
        {
            return prisoner.passenger.transform.position;
        }

        void ReleasePrisoner()
        {
            // Hands the player back to the bubble's own parent before the bubble is destroyed.
            prisoner.transform.parent = transform.parent;
            prisoner = null;
        }

        public bool NeedAbsorb()
        {
            bool absorbable = IsAbsorbable();
            bool canAbsorb = (absorbable || IsBackToMaster());
            // Absorption needs an expired ground timer or a return to the master, and is refused
            // while a prisoner is held.
            return canAbsorb && prisoner == null;
        }

        /// <summary>
        /// A zero target means the ground timer was never set, so the bubble is never absorbable
        /// through this path.
        /// </summary>
        bool IsAbsorbable() { return groundLiveTime.target > 0 && groundLiveTime.ReachTarget(); }

        /// <summary>
        /// Requires a master, the return flag, and a return timer that has a target and has reached
        /// it.
        /// </summary>
        bool IsBackToMaster() { return master != null && backToMaster && backToMasterTime.target > 0 && backToMasterTime.ReachTarget(); }

        void PlayBrokenAudio() { audioCtrl.PlayOneShot (AUDIO_BROKEN ); }
        void PlayBossBubbleBrokenAudio() { audioCtrl.PlayOneShot(AUDIO_BOSSBUBBLEBROKEN); }
    }
}
