/*
 * Drives one flying laser gun through flag-requested behaviors: a timed lerp to a target pose, a
 * flickering attack hint with a charge effect, a laser attack, and a combined move-hint-attack
 * cast configured by attack0. LerpTo, ShowHint, Attack and setting attack0.casting only raise
 * flags or store parameters. The behavior tree built in Start and ticked in Update notices these
 * and runs the matching behavior, whose OnStop clears the flag. Physics is switched off while
 * lerping so the rigidbody and collider do not fight the direct transform writes.
 */
using System;
using GameBasic.Effect;
using UnityEngine;

namespace Jalderio
{
    public class MobFirelordFlygun : MonoBehaviour
    {
        public const string HOOK_ChargeFx = "Hook_ChargeFx";
        public const int PF_ChargeFx = 0;

        [Header( "Component Reference" )]
        public BoxCollider2D cld2d;
        public Rigidbody2D rb2d;
        public GameObjectView view;
        public GameObjectAudio audioCtrl;

        [Header( "Child Reference" )]
        public LaserBeanGun laserBean;
        public SpriteRenderer attackHint;

        GameObject chargeFx;
        /// <summary>
        /// Seconds the standalone hint runs; set by ShowHint and overwritten from attack0.hintTime
        /// when the combined cast starts.
        /// </summary>
        float hintTime = 2.0f;

        /// <summary>
        /// Pose captured by SaveTransform at each LerpTo call; UpdateLerp interpolates from here.
        /// </summary>
        Vector3 startPos;
        Quaternion startRotate;
        GameBasic.FTransform lerpTarget;
        /// <summary>
        /// Request flag for the standalone move behavior; set by LerpTo only when triggerMoveBhv is
        /// true, cleared in the move behavior's OnStop.
        /// </summary>
        bool lerpMove;
        GameBasic.TimeCounter lerpTimer = new GameBasic.TimeCounter();

        bool attack;

        bool showHint;

        /// <summary>
        /// Timings and target pose of the combined cast; casting is the request flag that starts
        /// BhvAttack0 and is cleared when that sequence stops.
        /// </summary>
        [Serializable]
        public class Attack0
        {
            public float moveTime;
            public float hintTime;
            public float attackTime;

            public GameBasic.FTransform moveTarget = new GameBasic.FTransform();

            public bool casting;

            /// <summary>
            /// Copies the pose and the three timings but leaves casting unchanged, so copying
            /// parameters does not start a cast.
            /// </summary>
            public void Set( Attack0 target )
            {
                moveTarget.Set( target.moveTarget );
                SetTime( target );
            }

            public void SetTime( Attack0 target )
            {
                moveTime = target.moveTime;
                hintTime = target.hintTime;
                attackTime = target.attackTime;
            }
        }

        public Attack0 attack0;
 
        BehaviorTree.BhvBase root = BehaviorTree.BhvBase.Root();

        void Awake()
        {
            attack0 = new Attack0();

            lerpTarget = new GameBasic.FTransform();

            if( lerpTimer.target == 0 )
            {
                lerpTimer.SetTarget( 2.5f );
            }

            StopMoving();
            attack0 = new Attack0();
        }

        void Start()
        {
            audioCtrl.root.GetComponent<AudioSource>().volume = 0.1f;

            view.FindHooksUnderRoot();
            chargeFx = view.CreateOnHook( PF_ChargeFx, HOOK_ChargeFx );

            ShowChargeFx( false );

            // Sets the hint sprite's y scale to laserBean.maxLength so its extent follows the
            // beam's maximum length.
            var scl = attackHint.transform.localScale;
            scl.y = laserBean.maxLength;
            attackHint.transform.localScale = scl;
            ShowLaserBean( false );

            // Each child starts when its own flag condition holds; Preority groups them in the
            // order move, hint, attack, combined cast.
            root.Add
            (
                BehaviorTree.BhvBase.Preority
                (
                    BhvSimpleLerpMove(),
                    BhvSimpleShowHint(),
                    BhvSimpleAttack(),
                    BhvAttack0()
                )
            );
        }

        void Update()
        {
            root.Update();
        }

#region lerp move

        BehaviorTree.Bhv BhvSimpleLerpMove()
        {
            BehaviorTree.Bhv bhv = BhvLerpMove();

            bhv.startCondition = () => lerpMove;
            bhv.stopCondition = () => !lerpMove;

            return bhv;
        }

        BehaviorTree.Bhv BhvLerpMove()
        {
            var bhv = new BehaviorTree.Bhv( "Move" );

            bhv.OnStart
            (
                () => 
                {
                    // The timer is started before its target is read, so Duration matches the time
                    // LerpTo set.
                    lerpTimer.Start();
                    bhv.Duration( lerpTimer.target );
                    UsePhysics( false );
                }
            );

            bhv.OnAct( UpdateLerp );

            bhv.OnStop
            (
                () => 
                {
                    // Snaps to the exact target pose, since the last UpdateLerp may leave
                    // Completion short of 1, and re-enables physics only afterwards.
                    transform.position = lerpTarget.position;
                    transform.rotation = lerpTarget.rotation;
                    lerpTimer.End();
                    UsePhysics( true );
                    lerpMove = false;
                }
            );

            return bhv;
        }

        public bool IsMoving()
        {
            return !lerpTimer.ReachTarget();
        }

        public bool IsLerpMove()
        {
            return lerpMove;
        }

        /// <summary>
        /// Position and rotation are stored as delegates in lerpTarget instead of values fixed at
        /// call time. With triggerMoveBhv false only the start pose and duration are stored, and
        /// the caller's own behavior must start the timer, as BhvAttack0 does.
        /// </summary>
        public void LerpTo
        (
            Func<Vector3> pos, Func<Quaternion> rotation, float time, 
            bool triggerMoveBhv = true
        )
        {
            lerpMove = triggerMoveBhv;
            SaveTransform();

            lerpTarget.fPosition = pos;
            lerpTarget.fRotation = rotation;

            lerpTimer.SetTarget( time );
        }

        public void StopMoving()
        {
            lerpTimer.End();
        }

        void SaveTransform()
        {
            startPos = transform.position;
            startRotate = transform.rotation;
        }

        void UpdateLerp()
        {
            // Vector3.Lerp and Quaternion.Lerp clamp Completion to 0..1; at 0.5 the gun sits
            // halfway between the saved pose and the target.
            lerpTimer.Update();

            transform.position = Vector3.Lerp
            ( 
                startPos, lerpTarget.position, lerpTimer.Completion 
            );

            transform.rotation = Quaternion.Lerp
            ( 
                startRotate, lerpTarget.rotation, lerpTimer.Completion 
            );
        }

#endregion

#region show hint

        BehaviorTree.Bhv BhvSimpleShowHint()
        {
            BehaviorTree.Bhv bhv = BhvShowHint();

            bhv.startCondition = () => showHint;
            bhv.stopCondition = () => !showHint;

            return bhv;
        }

        BehaviorTree.Bhv BhvShowHint()
        {
            Color stColor = Color.red;
            stColor.a = 0;

            ColorEffect effect = ColorEffect.CreateFlicking
            ( 
                stColor, 0.5f 
            );

            var bhv = new BehaviorTree.Bhv( "Show Hint" );

            bhv.OnStart
            (
                () =>
                {
                    // Duration is the number of whole flicker periods (two effect durations each)
                    // that fit in hintTime, truncated by the int cast: a ratio of 2.7 gives 2, and
                    // a hintTime shorter than one period gives 0.
                    bhv.Duration( (int)( hintTime / ( effect.duration * 2f ) ) );

                    effect.Start();

                    effect.Restore();

                    attackHint.gameObject.SetActive( true );

                    ShowChargeFx( true );

                    PlayChargeAudio();
                }
            );

            bhv.OnAct
            ( () => 
                {
                    effect.Update();
                    attackHint.color = effect.current;
                }
            );

            bhv.OnStop
            ( () =>
                {
                    // Fire audio plays whenever the hint behavior stops, for the standalone hint
                    // and inside the combined cast alike.
                    PlayFireAudio();

                    showHint = false;

                    attackHint.gameObject.SetActive( false );

                    ShowChargeFx( false );
                }
            );

            return bhv;
        }

        public void ShowHint( bool show, float hintTime = 2.0f )
        {
            showHint = show;
            this.hintTime = hintTime;
        }

#endregion

#region attack

        /// <summary>
        /// Shows the laser while running. It has no duration of its own, so standalone it lasts
        /// until Attack(false), while the combined cast gives it attack0.attackTime.
        /// </summary>
        BehaviorTree.Bhv BhvAttack()
        {
            var bhv = new BehaviorTree.Bhv( "Attack" );

            bhv.OnStart
            (
                () =>
                {
                    ShowLaserBean( true );
                }
            );

            bhv.OnStop
            (
                () =>
                {
                    ShowLaserBean( false );

                    attack = false;
                }
            );

            return bhv;
        }

        BehaviorTree.Bhv BhvSimpleAttack()
        {
            BehaviorTree.Bhv bhv = BhvAttack();

            bhv.startCondition = () => attack;
            bhv.stopCondition = () => !attack;

            return bhv;
        }
#endregion

#region attack 0

         /// <summary>
         /// Builds separate instances of the move, hint and attack behaviors so the combined cast
         /// can add its own start steps without changing the standalone ones.
         /// </summary>
         BehaviorTree.BhvBase BhvAttack0()
        {
            BehaviorTree.Bhv bhvLerpMove = BhvLerpMove();
            BehaviorTree.Bhv bhvShowHint = BhvShowHint();
            BehaviorTree.Bhv bhvAttack = BhvAttack();

            // Inserted at index 0 so LerpTo sets the timer target before the move behavior's
            // OnStart starts the timer and copies its target into Duration; appended instead, the
            // previous duration would be used.
            bhvLerpMove.callOnStart.Insert
            (
                0,
                () =>
                {   
                    LerpTo
                    ( 
                        attack0.moveTarget.fPosition,
                        attack0.moveTarget.fRotation, 
                        attack0.moveTime, 
                        triggerMoveBhv: false
                    );
                }
            );

            // Also runs first, so the hint's Duration is computed from attack0.hintTime instead of
            // the last ShowHint value.
            bhvShowHint.callOnStart.Insert
            (
                0,
                () => 
                {
                    hintTime = attack0.hintTime;
                }
            );

            bhvAttack.OnStart
            (
                () =>
                {
                    bhvAttack.Duration( attack0.attackTime );
                }
            );

            var bhv = BehaviorTree.BhvBase.Sequence
            (
                bhvLerpMove,
                bhvShowHint,
                bhvAttack
            );

            bhv.startCondition = () => attack0.casting;
            bhv.stopCondition = () => !attack0.casting;

            bhv.OnStart
            (
                () =>
                {
                }
            );

            bhv.OnStop
            ( 
                () =>
                {
                    // Clearing the request makes each setting of casting to true run the sequence
                    // once.
                    attack0.casting = false;
                }
            );
            
            return bhv;
        }
#endregion

#region helper

        /// <summary>
        /// Rigidbody simulation and collider are switched together, so a lerping gun neither moves
        /// by physics nor collides.
        /// </summary>
        void UsePhysics( bool use )
        {
            rb2d.simulated = use;
            cld2d.enabled = use;
        }

        public void Attack( bool attack )
        {
            this.attack = attack;
        }

        void ShowLaserBean( bool show )
        {
            laserBean.gameObject.SetActive( show );
        }

        /// <summary>
        /// True when no standalone move, hint or attack request is pending.
        /// </summary>
        public bool CanCast()
        {
            return !( lerpMove || showHint || attack );
        }

        public void PrintState()
        {
            Debug.Log
            (
                string.Format
                (
                    "lerp move: {0}, showHint: {1}, attack: {2}, attack0: {3}",
                    lerpMove, showHint, attack, attack0.casting
                )
            );
        }

        void ShowChargeFx( bool show )
        {
            chargeFx.SetActive( show );
        }

#endregion

#region Audio

        void PlayChargeAudio()
        {
            audioCtrl.PlayOneShot((int)AudioClips.ChargeFire, null);
        }

        void PlayFireAudio()
        {
            audioCtrl.PlayOneShot((int)AudioClips.Fire, null);
        }

#endregion
    }
}
