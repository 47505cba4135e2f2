/*
 * Runs a staged bubble boss through a behaviour tree built in Start. Total life is the sum of
 * per-stage segments, and the current life picks the stage. The stage picks the jump timing and
 * the settings given to spawned children. An integer size starts at the truncated life, drops by
 * one for each child split off at jump takeoff, and rises when children are absorbed or return
 * with a prisoner; it limits splitting and drives the body scale. Alongside this bookkeeping, one
 * group of behaviours sleeps until a player is found, then jump-attacks, pauses on stage changes,
 * and resets the stage if the player dies.
 */
using BehaviorTree;
using DragonBones;
using GameBasic;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalderio
{
    public class MobBubble : MobBoss
    {
        public const float CHILD_GROUND_LIVE_TIME_0 = 2.0f;
        public const float CHILD_GROUND_LIVE_TIME_1 = 5.0f;
        public const float CHILD_BACK_TIME = 3.0f;
        public const float CD_ABSORB = 0.25f;

        public const string ANIM_SLEEP = "sleep";
        public const string ANIM_CHANGE_STAGE = "specialIdle";

        public const int FX_DIE_INDEX = 3;

        public const string ANIM_EVENT_JUMP_TAKEOFF = "takeOff";
        public const string ANIM_EVENT_JUMP_HIGH = "jumpHigh";
        public const string ANIM_EVENT_JUMP_FALL = "highOff";
        public const string ANIM_EVENT_JUMP_LANDING = "landing";

        public const int AUDIO_LAUGH = 0;
        public const int AUDIO_DIE = 1;
        public const int AUDIO_BUBBLEBREAK = 2;
        public const int AUDIO_DOWN = 3;

        public const string AUIDO_BOSS_BGM = "Audio_BossBGM_A1";

        public const string HOOK_FX_FACE = "Hook_Fx_BOSSguilian";

        [Header("Stage Settings")]
        public float[] stageLife = new float[] { 5, 6, 8, 1 };
        /// <summary>
        /// Life at which each stage begins: entry i is the sum of stageLife from i to the end,
        /// giving {20, 15, 9, 1} for the defaults.
        /// </summary>
        private float[] stageStartLife;
        private int stage;
        float stageChangeDuration = 2;

        /// <summary>
        /// Whole-number bubble count. Splitting lowers it, absorbing raises it, and BhvUpdateSize
        /// rescales the body from it.
        /// </summary>
        private int size;
        /// <summary>
        /// Turned on after the player dies so the boss makes one jump toward its start position
        /// with no target. The jump's stop turns it off, and Detect Target will not run while it is
        /// on.
        /// </summary>
        private CountTrigger jumpBackTrigger = CountTrigger.CreateOneTime();

        [Header("Movement Settings")]
        public float jumpAttackHeight = 2.6f;
        public float jumpAttackDurationNormal = 2;
        public float jumpAttackDurationFast = 1.55f;
        /// <summary>
        /// Current jump length and cooldown, copied from the Normal or Fast pair by
        /// UpdateStageSettings.
        /// </summary>
        private float jumpAttackDuration = 2;
        public float jumpCDNormal = 1.2f;
        public float jumpCDFast = 0.55f;
        private float jumpCD = 1.2f;
        private ActionStage jumpAction;

        [Header("Target")]
        public ColliderChecker2D playerChecker;
        [HideInInspector]
        private Player target;
        /// <summary>
        /// Chosen at each jump start and followed by the airborne tracer in BhvMove.
        /// </summary>
        private Vector3 moveTarget;

        [Header("Child Settings")]
        public ColliderChecker2D childChecker;
        public MobBubbleChild childPrefab;
        public Transform childReleasePoint;
        [HideInInspector]
        public List<MobBubbleChild> bubbleChildren = new List<MobBubbleChild>();
        public bool mergeChild = true;
        public float childGroundLiveTime_0 = 2.0f;
        public float childGroundLiveTime_1 = 5.0f;
        /// <summary>
        /// Ground time a new child must spend before it counts as absorbable; UpdateStageSettings
        /// sets it per stage.
        /// </summary>
        float mergeGroundChildTime = 2;
        bool childTrace = false;
        bool childBack = true;
        public float childBackTime = 3;
        public float childTraceSpeed = 5.5f;

        protected override void Start()
        {
            base.Start();

            view.FindHooksUnderArmature();
            // Thunder starts call OnThunderStart, which shows the face effect only while a target
            // is held.
            GameMain.instance.weatherThunder.onThunderStart += OnThunderStart;

            InitLife();
            // Truncates life to a count, so the defaults give 20. This must run before
            // BuildBehaviorTree, because BhvUpdateSize captures this value as its full-size
            // reference.
            size =(int) Life;

            // The cast, active and recover callbacks of this action are attached in BhvJump.
            jumpAction = view.BuildActionStage(ANIM_JUMP);

            platformer.curveJump.enabled = true;

            childChecker.trigger = cld2d;
            // Sizes the hits buffer read by MergeContactChild to four entries.
            childChecker.SetHitBufferSize(4);

            BuildBehaviorTree();
        }

        private void BuildBehaviorTree()
        {
            // Jump handles takeoff and timing on the ground, while Move steers horizontally once
            // airborne.
            BhvBase move = BhvBase.Parallel
                (
                    BhvJump(),
                    BhvMove()
                );

            // Stage tracking, absorb checks and resizing sit beside the group that picks what the
            // boss is doing.
            BhvBase body = BhvBase.Parallel(
                BhvStageUpdate(),
                BhvCheckMerge(),
                BhvUpdateSize(),
                BhvBase.Preority(
                BhvTargetDie(),
                BhvDetectTarget(),
                BhvStageChange(),
                move,
                BhvIdle())
                );

            // Die is listed ahead of the body, so the dead state is considered before any other
            // behaviour.
            root.Add(
                BhvBase.Preority(BhvDie(), body)
                );
        }

        private void InitLife()
        {
            // Total life becomes both the maximum and the starting life.
            float sum = 0;
            for (int i = 0; i < stageLife.Length; i++)
                sum += stageLife[i];

            maxLife = sum;
            Life = sum;

            stageStartLife = new float[stageLife.Length];
            for (int i = 0; i < stageStartLife.Length; i++)
            {
                // Suffix sum from stage i onward. For {5, 6, 8, 1}, entry 1 is 6 + 8 + 1 = 15.
                for (int j = i; j < stageLife.Length; j++)
                {
                    stageStartLife[i] += stageLife[j];
                }
            }
        }

        private Bhv BhvDie()
        {
            Bhv bhv = new Bhv("Die")
            {
                startCondition = IsDead,
            };
            // Placeholder length; OnStart replaces it with the length of the death animation.
            bhv.Duration(3.0f);
            bhv.OnStart(() =>
            {
                Debug.Log(name + " get killed");
                view.PlayAnimation(ANIM_DIE);
                bhv.Duration(view.GetAnimTime(ANIM_DIE));
                TextContentManager.storyInstance.gameObject.SetActive(true);

                PlayDieAudio();
                // Spawns the face effect for the stage the boss died in.
                view.CreateOnHook(stage, HOOK_FX_FACE);
                UsePhysicas(false);
                ActiveBullet(false);
            });
            bhv.OnStop(() =>
            {
                // The gate opens only after the death animation has run its duration.
                LevelCtrl.instance.OpenGate();
                Destroy(gameObject);
            });
            return bhv;
        }

        private Bhv BhvDetectTarget()
        {
            var bhv = new Bhv("Detect Target")
            {
                startCondition = () =>{ return !HasTarget() && !jumpBackTrigger.IsTriigerOn(); },
                stopCondition = HasTarget
            };
            bhv.Duration(0.5f);
            // The detection bound is saved once, when the tree is built, and each search casts
            // that saved bound.
            playerChecker.SaveBound();
            bhv.OnStart(() =>
            {
                view.PlayAnimation(ANIM_SLEEP);
                int hitCount = playerChecker.CastCheckSavedBound();
                if (hitCount != 0)
                {
                    // Only the first hit is checked. If it has no Player component, target stays
                    // null and the search runs again.
                    target = playerChecker.hitsBuffer[0].collider.GetComponent<Player>();
                    if (target != null)
                    {
                        PlayLaughAudio();
                    }
                }
            });
            return bhv;
        }

        private Bhv BhvStageUpdate()
        {
            int oldStage = -1;
            Bhv bhv = new Bhv("Stage Update");
            bhv.OnAct(() =>
            {
                // Scans from the last stage down and keeps the first stage whose start life is at
                // or above Life. With starts {20, 15, 9, 1} and Life 12, stages 3 and 2 fail and
                // stage 1 matches.
                for (int i = stageStartLife.Length - 1; i >= 0; i--)
                {
                    if (Life <= stageStartLife[i])
                    {
                        stage = i;
                        if (oldStage != stage){ oldStage = stage;}
                        break;
                    }
                }
            });
            return bhv;
        }

        private Bhv BhvStageChange()
        {
            TimeCounter stageChangeTimer = new TimeCounter();
            int oldStage = -1;
            Bhv bhv = new Bhv("Stage Change")
            {
                startCondition = ()=>{ return oldStage != stage;},
                stopCondition =stageChangeTimer.ReachTarget
            };
            bhv.OnStart(()=> 
            {
                
                PlayBossExclusiveBGM();
                // Recording the stage here makes the branch run once per change.
                oldStage = stage;
                stageChangeTimer.SetTarget(stageChangeDuration);
                stageChangeTimer.Start();

            });
            bhv.OnAct(() => {
                // The timer only advances on the ground, so a change noticed mid-jump waits until
                // landing.
                if (platformer.IsOnGround())
                {
                    // Time is still 0 until the first Update, so the animation plays once, on the
                    // first grounded tick.
                    if (stageChangeTimer.GetTime() == 0)
                        PlayStageChangeAnimation();

                    stageChangeTimer.Update();                    
                }

            });

            // New stage settings take effect only after the pause ends.
            bhv.OnStop(UpdateStageSettings);

            return bhv;
        }

        void UpdateStageSettings()
        {
            //1.BulletHitPoints-> 
            //2.move
            if (IsFinalStage())
                ActiveBulletHitPoints(true);
            else
                ActiveBulletHitPoints(false);

            // Stage 0 children become absorbable after a short ground time and do not chase. Later
            // stages keep children on the ground longer and let them track the player.
            if (stage == 0)
            {
                mergeGroundChildTime = childGroundLiveTime_0;//leave ground far away to absorb
                childBack = true;//childBack
                childTrace = false;//can not trace player
            }
            else
            {
                mergeGroundChildTime = childGroundLiveTime_1;//hold a time before become big bubble
                childBack = true;
                childTrace = true;
            }

            // Stages 2 and up switch to the faster jump and shorter cooldown.
            if (stage >= 2)
            {
                jumpAttackDuration = jumpAttackDurationFast;
                jumpCD = jumpCDFast;
            }
            else
            {
                jumpAttackDuration = jumpAttackDurationNormal;
                jumpCD = jumpCDNormal;
            }
            
        }

        void PlayStageChangeAnimation()
        {
            view.PlayAnimation(ANIM_CHANGE_STAGE, 0.1f, 1);
            ShowFace();
            // Thunder is created only on the stage 0 change, which is the first engagement.
            if (stage == 0)
                GameMain.instance.weatherThunder.Create();
        }

        void ShowFace()
        {
            view.CreateOnHook(stage, HOOK_FX_FACE);
        }

        private Bhv BhvIdle()
        {
            Bhv bhv = new Bhv("Idle");
            bhv.OnStart(() =>
            {
                view.PlayAnimation(ANIM_IDLE);
            });
            return bhv;
        }

            private BhvBase BhvTargetDie()
        {
            Bhv bhv = new Bhv("Target died")
            {
                startCondition = ()=> { return HasTarget() && target.IsDead();},
                stopCondition = BhvBase.True
            };

            bhv.OnStart(()=>
            {
                // In the final stage a player death does not reset anything.
                if (!IsFinalStage())
                {
                    // Life returns to the start of the current stage and all children are removed.
                    // The trigger then sends the boss on one jump back to its start position.
                    RestartStage();
                    jumpBackTrigger.PutOn();
                    PlayLaughAudio();
                }
            });

            return bhv;
        }

        //bp1 jump Attack
        private Bhv BhvJump()
        {
            DragonBones.AnimationState jumpState = null;
            float jumpDuration = 0;
            Bhv bhv = new Bhv("Jump Attack")
            {
                startCondition = () =>
                {
                    // The boss can jump with a target or, once, to return home after the player
                    // dies.
                    return platformer.IsOnGround() && (HasTarget() || jumpBackTrigger.IsTriigerOn());
                },
            };
            // The cooldown is built with the initial jumpCD. OnStart resets its target to the
            // current jumpCD, so stage settings apply from the next cooldown on.
            bhv.CD(jumpCD, true);
            bhv.OnStart(() =>
            {
                UpdateMoveTarget();
                jumpState = view.PlayAnimation(ANIM_JUMP);

                jumpAction.Duration = jumpAttackDuration;
                jumpAction.Start();
                // The animation's time scale is set to the inverse of the action's time scale.
                jumpState.timeScale = 1 / jumpAction.timeScale;

                jumpDuration = jumpAction.GetActDuration();

                platformer.curveJump.height = jumpAttackHeight;
                // The jump arc lasts as long as the action's active phase, which BhvMove also uses
                // to pace horizontal speed.
                platformer.curveJump.duration = jumpDuration;

                bhv.Duration(jumpAttackDuration);

                bhv.cdTimer.SetTarget(jumpCD);
            });

            bhv.OnStop(() =>
            {
                PlayBossDownAudio();
                // Ends the one-time jump home, so Detect Target can run again.
                jumpBackTrigger.Cancel();
            });

            bhv.OnAct(()=> 
            {
                jumpAction.Update();
            });

            jumpAction.onCast.Add(() =>
            {
                platformer.Jump();
            });

            // A child is split off at takeoff only when a target exists, so the jump home after a
            // player death spawns nothing.
            jumpAction.onActive.Add(()=> //takeOff
            {
                if (target != null)
                {
                    CreateBubbleChild();
                }
            });
            jumpAction.onRecover.Add(() =>
            {
                GameMain.instance.camCtrl.Shake();
            });

            return bhv;
        }

        //move jumpfunction with platformer
        private Bhv BhvMove()
        {
            Bhv bhv = new Bhv("Jump Move")
            {
                startCondition = ()=> {return !platformer.IsOnGround();},
                stopCondition = platformer.IsOnGround
            };
            Tracer trace = new Tracer();
            // The tracer computes only while the boss is off the ground.
            trace.enabled = bhv.startCondition;
            trace.from = () => transform.position.x;
            trace.to = () => moveTarget.x;
            platformer.move.trigger = () =>
            {
                // Horizontal input is the signed gap to moveTarget.x; vertical motion is left to
                // the curve jump.
                return new Vector2(trace.Difference(),0);
            };

            bhv.OnStart(()=> 
            {
                // Caps speed so the gap closes within the jump's active phase. For example, a gap
                // of 6 over 1.5 s gives a maximum speed of 4 units per second.
                platformer.move.xSpeed.max = Mathf.Abs(trace.Difference())/jumpAction.GetActDuration();
            });

            return bhv ;
        }

        //size update
        private Bhv BhvUpdateSize()
        {
            int oldSize = size;
            float changeDuration = 0.5f;
            Vector3 scale = transform.localScale;
            Bhv bhv = new Bhv("Update Change")
            {
                startCondition = ()=> { return oldSize != size;}
            };
            bhv.Duration(changeDuration);
            // Captured once from the starting size; with the defaults it is 19.
            int divisionLimit = size - 1;
            Func<int> divisionRemain = () => { return (size - 1); };
            Func<float> AlgorithmNormalSize = () => {
                // Interpolates between the original scale at full size and a factor of 1/scale.x
                // at size 1. With scale.x 2, a starting size of 20 and a current size of 10, this
                // gives 0.5 × 9/19 + 0.5 ≈ 0.74.
                return ((1 - 1 / scale.x) * divisionRemain() / divisionLimit + 1 / scale.x);
            };
            bhv.OnStart(() =>
            {
                oldSize = size;
                // Always multiplies the originally captured scale, so repeated changes do not
                // compound.
                transform.localScale = scale * AlgorithmNormalSize();
            });
            return bhv;
        }

        //size change
        private Bhv BhvCheckMerge()
        {
            Bhv bhv = new Bhv("Check Absorb"){stopCondition= ConstValue.TRUE };
            // With CD_ABSORB as the cooldown, contacts are checked at that interval.
            bhv.CD(CD_ABSORB, true);
            bhv.OnAct(MergeContactChild);
            return bhv;
        }

        void CreateBubbleChild()
        {
            if (IsDividable())
            {
                // Each split costs one size point and spawns a boss-type child at the release
                // point.
                size -= 1;
                PlayBubbleBreakAudio();
                MobBubbleChild bubbleChild = Instantiate(childPrefab);
                bubbleChild.transform.position = childReleasePoint.position;
                bubbleChild.master = this;
                bubbleChild.bubbleType = MobBubbleChild.BubbleType.BossBubble;
                bubbleChildren.Add(bubbleChild);

                // Per-stage settings are copied at spawn, so later stage changes leave existing
                // children as they are.
                bubbleChild.groundLiveTime.SetTarget(mergeGroundChildTime);

                bubbleChild.backToMaster = childBack;
                bubbleChild.backToMasterTime.SetTarget(childBackTime);
                if (childTrace)
                {
                    bubbleChild.target = target;
                    bubbleChild.traceSpeed = childTraceSpeed;
                }
            }
        }

        bool IsDividable()
        {
            // Splitting stops once size reaches the next stage's start life. In stage 0 with the
            // defaults, size goes from 20 down to 15, which allows 5 children.
            return ((!IsFinalStage()) && (size > stageStartLife[stage + 1]));
        }

        void MergeContactChild()
        {
            int hitCount = childChecker.CastCheck();
            var hits = childChecker.hitsBuffer;
            for (int i = 0; i < hitCount; i++)
            {
                var obj = hits[i].collider.gameObject;
                MobBubbleChild child = obj.GetComponent<MobBubbleChild>();
                if (child != null)
                {
                    // Children holding a prisoner, or not yet timed out or sent back, are skipped.
                    if (child.NeedAbsorb())
                        MergeChild(child);
                }
            }
        }

        void MergeChild(MobBubbleChild child)
        {
            size += 1;
            // The child is destroyed but stays in bubbleChildren; Unity's destroyed objects
            // compare equal to null, so KillAllChild's null check passes over it.
            Destroy(child.gameObject);
        }

        void KillAllChild()
        {
            bubbleChildren.RemoveAll((MobBubbleChild c) =>
            {
                if (c != null)
                {
                    c.Kill();
                    // With master cleared, the child's die step has no boss to report to, so life
                    // is not reduced during a stage reset.
                    c.master = null;
                }
                return true;
            });
        }

        public void OnChildKilled(MobBubbleChild child, bool reduceLife = true)
        {
            // A normal child kill subtracts that child's maximum life from the boss. A child that
            // dies holding a prisoner instead gives back one size point.
            if (reduceLife) Life -= child.maxLife;
            else size++;
            bubbleChildren.Remove(child);
        }
        bool IsFinalStage() { return stage == (stageLife.Length - 1); }
        void RestartStage()
        {
            KillAllChild();
            // Life goes back to the current stage's start and size follows it, for example 15 in
            // stage 1 with the defaults.
            Life = stageStartLife[stage];
            size =(int) Life;
            // Clearing the target sends the boss back to searching once the jump home has ended.
            target = null;
        }

        bool HasTarget() { return target != null; }


        bool CloseToMoveTarget()
        {
            float diff = Mathf.Abs(moveTarget.x - transform.position.x);
            return diff <= 0.1f;
        }

        void UpdateMoveTarget()
        {
            if (IsFinalStage())
            {
                // In the final stage only x changes: a random point between the player's and the
                // boss's start positions.
                float targetPosX = target.startPosition.x;
                float myPosX = startPosition.x;
                moveTarget.x = UnityEngine.Random.Range(targetPosX, myPosX);
            }
            else
            {
                // Without a target the boss heads for its own start position.
                moveTarget = target == null ? startPosition : target.transform.position;
            }
        }

        void PlayLaughAudio() { audioCtrl.PlayOneShot(AUDIO_LAUGH); }
        void PlayDieAudio() { audioCtrl.PlayOneShot(AUDIO_DIE); }
        void PlayBubbleBreakAudio() { audioCtrl.PlayOneShot(AUDIO_BUBBLEBREAK); }
        void PlayBossBubbleBrokenAudio() { audioCtrl.PlayOneShot(AUDIO_DIE); }

        void PlayBossDownAudio() { audioCtrl.PlayOneShot(AUDIO_DOWN ); }

        void PlayBossExclusiveBGM()
        {
            // Loads the music clip by name from a Resources folder.
            AudioClip bossBGM = Resources.Load<AudioClip>(AUIDO_BOSS_BGM);
            LevelCtrl.ReplaceBGM(bossBGM);
        }

        void OnThunderStart()
        {
            if (HasTarget())
            {
                ShowFace();
            }
        }
    }
}
