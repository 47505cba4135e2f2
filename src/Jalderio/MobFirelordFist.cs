using UnityEngine;
using System.Collections.Generic;

namespace Jalderio
{
    public class MobFirelordFist : Creature
    {
        public MobFirelord master { get; set; }
        public const string OBJ_NAME_MagmaGround = "MagmaGround";

        [Header("Child Reference")]
        public GameBasic.TriggerChecker bottomChecker;

        [Header("Ground Slam")]
        public GameBasic.LinearSpeedSetting groundSlamSpeed;
        public bool gsCasting { get; set; }
        float gsTraceTime = 1f;
        GameBasic.LinearSpeedSetting gsTraceSpeed = new GameBasic.LinearSpeedSetting();
        public float gsChargeTime = 0.5f;
        public bool gsRecoverToFallStart { get; set; }

        public GameBasic.FTransform target = new GameBasic.FTransform();


        #region Runtime Var

        GameBasic.CountTrigger receiveDamage = GameBasic.CountTrigger.CreateOneTime();
        GameBasic.CountTrigger attackTrigger = GameBasic.CountTrigger.CreateOneTime();

        List<A2GroundMover> hitTiles;
        Vector3 startPos;
        Vector3 fallStartPos;
        PlatformerAction.Move mover;
        Vector2 moveTrigger;
        GameBasic.LerpMove lerpMover;

        public GameBasic.TimeCounter lerpMoveTimer = new GameBasic.TimeCounter();
        public GameBasic.TimeCounter reviveTimer = new GameBasic.TimeCounter();
        #endregion

        //system
        protected override void Start()
        {
            base.Start();

            Life = maxLife;

            UsePhysicas( false );
            UseBullet( false );
            mover = new PlatformerAction.Move();
            mover.trigger = () => moveTrigger;
            SavePosition();

            lerpMover = new GameBasic.LerpMove();
            hitTiles = new List<A2GroundMover>();

            var chk = bottomChecker.CheckTag( "Platform", "Trap" );
            chk.callback = CheckBottomCollision;

            onReceiveDamage.Add( b => ReceiveDamage() );

            BuildBehaviorTree();
        }

        #region Die and Revive

        public GameBasic.TimeCounter fistDieTimer = new GameBasic.TimeCounter();
        Vector3 fistStartPos = Vector3.zero;
        Vector3 fistEndPos = Vector3.zero;

        BehaviorTree.Bhv BhvDie()
        {
            var bhv = new BehaviorTree.Bhv( "Die" );
            
            bhv.startCondition = IsDead;
            bhv.stopCondition = IsAlive;
            
            bhv.OnStart
            ( () =>
                {
                    PlayDieAudio();
                    mover.Stop();
                    RemoveTiles();
                    master.OnFistDie( this );
                    reviveTimer.Start();

                    if (transform.name=="LeftFist")
                    {
                        view.transform.Rotate(new Vector3(0, 0, 30));
                    }
                    else
                    {
                        view.transform.Rotate(new Vector3(0, 0f, -30));
                    }

                    fistStartPos = view.transform.position;
                    fistEndPos = view.transform.position + new Vector3(0, -5.0f, 0);

                    fistDieTimer.target = 1.0f;
                    fistDieTimer.Start();
                }
            );

            bhv.OnAct(()=>
                         {
                            if(fistDieTimer.HasTarget())
                            {  
                                fistDieTimer.Update();
                                view.transform.position = Vector3.Lerp(fistStartPos, fistEndPos, fistDieTimer.Completion);
                                if(fistDieTimer.ReachTarget())
                                {
                                    UsePhysicas( false );
                                   
                                    view.SetVisible( false );
                                    transform.position = startPos;
                                    view.transform.rotation = Quaternion.identity;
                                
                                }
                            }
                            
                            if(reviveTimer.HasTarget())
                            {
                                reviveTimer.Update();
                                if(reviveTimer.ReachTarget())
                                {
                                    Revive();
                                }
                            }
                          
            } );

            bhv.OnStop
            ( () =>
                {
                    master.OnFistRevive( this );
                    
                    UsePhysicas( true );
                    view.SetVisible( true );
                }
            );

            return bhv;
        }
        #endregion

        void BuildBehaviorTree()
        {
            root.Add(
                BehaviorTree.BhvBase.Preority(
                BhvDie(),
                    BehaviorTree.BhvBase.Parallel(
                        BhvMoveUpdate(),
                            BehaviorTree.BhvBase.Preority(
                                BhvLerpMove(),
                                BhvGroundSlam()
                            )
                    )
                )
            );
        }

        
        #region Move Update

        BehaviorTree.Bhv BhvMoveUpdate()
        { 
            var bhv = new BehaviorTree.Bhv();

            bhv.OnAct
            ( () => 
                {
                    if( rb2d.simulated == true )
                    {
                        UpdateMove();
                    }
                    else
                    {
                        StopMove();
                        UpdateLerpMove();
                    }
                }
            );

            return bhv;
        }

        void UpdateMove()
        {
            mover.Update();
            rb2d.velocity = mover.Value;

             if( mover.IsMoving() && hitTiles.Count > 0 )
            {
                if( rb2d.velocity.y < 0 )
                {
                    var v = rb2d.velocity;
                    v.x = 0;

                    for( int i = 0; i < hitTiles.Count; ++ i )
                    {
                        hitTiles[i].rb2d.velocity = v;
                    }
                }
            }
        }

        void UpdateLerpMove()
        {
            lerpMover.Update();
        }

        void Move( Vector2 dir )
        {
            moveTrigger = dir;
        }

        void Move( float x, float y )
        {
            moveTrigger.Set( x, y );
        }

        void StopMove()
        {
            mover.Stop();
            moveTrigger.Set( 0, 0 );
            rb2d.velocity = Vector2.zero;
        }
        #endregion

        #region Lerp Move

        BehaviorTree.Bhv BhvLerpMove()
        {
            bool usePhysics = false;

            var bhv = new BehaviorTree.Bhv( "Lerp Move" );

            bhv.startCondition = lerpMoveTimer.IsStart;
            bhv.stopCondition = lerpMoveTimer.ReachTarget;

            bhv.OnStart
            ( () =>
                {
                    usePhysics = rb2d.simulated;
                    bhv.Duration( lerpMoveTimer.target );
                    UsePhysicas( false );
                }
            );

            bhv.OnAct( lerpMoveTimer.Update );

            bhv.OnStop
            ( () => 
                {
                    lerpMoveTimer.End();
                    UsePhysicas( usePhysics );
                }
            );

            return bhv;
        }

        public void LerpTo( Vector3 pos, float time )
        {
            lerpMoveTimer.SetTarget( time );
            lerpMoveTimer.Start();

            lerpMover.Set( transform, transform.position, pos, time );
        }

        public void LerpBack( float time )
        {
            LerpTo( GetLerpBackPos(), time );
        }

        public void LerpToStart( float time )
        {
            LerpTo( startPos, time );
        }

        Vector3 GetLerpBackPos()
        {
            return gsRecoverToFallStart ? fallStartPos : startPos;
        }
        #endregion

        #region Ground Slam

        BehaviorTree.BhvBase BhvGroundSlam()
        {
            var seq = BehaviorTree.BhvBase.Sequence(
                BhvTraceTarget0(),
                BhvGroundSlamCharge(),
                BhvGroundSlamFall(),
                BhvGroundSlamRecover()
            );

            seq.startCondition = attackTrigger.IsTriigerOn;

            seq.OnStart
            ( () => 
                {
                    attackTrigger.Cancel();
                    gsCasting = true;
                }
            );

            seq.OnStop
            ( () => 
                {
                    gsCasting = false;
                }
            );

            return seq;
        }

        BehaviorTree.Bhv BhvTraceTarget0()
        {
            gsTraceSpeed = new GameBasic.LinearSpeedSetting();
            gsTraceSpeed.max = 20f;
            gsTraceSpeed.startSpeed = 20f;
            gsTraceSpeed.dcTime = gsTraceTime * 2.5f;
            gsTraceSpeed.applyStartSpeed = true;

            var bhv = new BehaviorTree.Bhv( "Trace Target" );

            bhv.Duration( gsTraceTime );

            bhv.OnStart
            ( () => 
                {
                    UsePhysicas( true );
                    mover.xSpeed.Apply( gsTraceSpeed );
                }
            );

            bhv.OnAct
            ( () => 
                {
                    float x = target.position.x - transform.position.x;
                    mover.SetDirection( new Vector2( x, 0 ) );
                }
            );

            bhv.OnStop
            ( () => 
                {
                    StopMove();
                    UsePhysicas( false );
                }
            );

            return bhv;
        }

        BehaviorTree.Bhv BhvTraceTarget1()
        {
            var bhv = new BehaviorTree.Bhv( "Trace Target" );

            bhv.Duration( gsTraceTime );

            bhv.OnStart
            ( () => 
                {
                    var pos = transform.position;
                    pos.x = target.position.x;

                    lerpMover.Set( 
                        transform, transform.position, pos, gsTraceTime
                    ).Start();
                }
            );

            return bhv;
        }

        BehaviorTree.Bhv BhvGroundSlamCharge()
        {
            var bhv = new BehaviorTree.Bhv( "Ground Slam Charge" );

            bhv.OnStart
            ( () => 
                {
                    bhv.Duration( gsChargeTime );

                    var position = transform.position;
                    position.y += 2;

                    lerpMover.Set( 
                        transform, transform.position, position, gsChargeTime
                    ).Start();

                    fallStartPos = transform.position;

                }
            );
            return bhv;
        }

        BehaviorTree.Bhv BhvGroundSlamFall()
        {
            GameBasic.TimeCounter groundStayTimer = new GameBasic.TimeCounter();
            groundStayTimer.target = 2.0f;

            var bhv = new BehaviorTree.Bhv( "Ground Slam Fall" );

            bhv.stopCondition = groundStayTimer.ReachTarget;

            bhv.OnStart
            ( () =>
                {
                    float y = target.position.y - transform.position.y;

                    mover.ySpeed.Apply( groundSlamSpeed );
                    Move( 0, y );
                    UsePhysicas( true );
                    UseBullet( true );

                    groundStayTimer.Start();
                    
                    PlayFallAudio();
                }
            );
           

            bhv.OnAct(()=>
                        {

                            if(!mover.IsMoving())
                            {
                                groundStayTimer.Update();
                            }
                        });
            bhv.OnStop
             ( () =>
                {
                    UsePhysicas( false );
                    UseBullet( false );
                    RemoveTiles();
                    master.OnFistAttackDone( this );
                }
            );
            return bhv;

        }

        BehaviorTree.Bhv BhvGroundSlamRecover()
        {
            var bhv = new BehaviorTree.Bhv( "Ground Slam Recover" );

            bhv.stopCondition = lerpMover.IsDone;
            
            bhv.OnStart
            ( () =>
                {   
                    lerpMover.Set( 
                        transform, transform.position, GetLerpBackPos(), 1f
                    ).Start();

                    UsePhysicas( false );
                }
            );

            bhv.OnStop
            ( () =>
                {
                }
            );

            return bhv;
        }

        #endregion

        void RemoveTiles()
        {
            hitTiles.RemoveAll
            ( tile => 
                {
                    tile.rb2d.velocity = Vector2.zero;
                    tile.StartMoveBack();
                    return true;
                }
            );
        }

        public void GroundSlam()
        {
            attackTrigger.PutOn();
        }

        public void SavePosition()
        {
            startPos = transform.position;
        }

        void ReceiveDamage()
        {
            receiveDamage.PutOn();
        }

        void UseBullet( bool use )
        {
            ActiveBullet( use );
            ActiveBulletHitPoints( use );
        }

        void CheckBottomCollision( Collider2D cld, GameBasic.TriggerEvent e )
        {
            if( e != GameBasic.TriggerEvent.Enter )
            {
                return;
            }
#if UNITY_EDITOR

            Debug.Log( cld.name );
#endif
            if( cld.name == OBJ_NAME_MagmaGround )
            {
                OnHitMagmaGround();
                PlayHitAudio();
            }
            else if( cld.tag == "Platform" )
            {
                var tile = cld.GetComponent<A2GroundMover>();

                if( tile != null )
                {
                    OnHitGroundTile( tile );
                }
            }
        }

        void OnHitGroundTile( A2GroundMover tile )
        {    
            tile.StopMoveBack();

            if( !hitTiles.Contains( tile ) )
            {
                hitTiles.Add( tile );
            }
        }

        void OnHitMagmaGround()
        {
            StopMove();
            hitTiles.ForEach
            ( tile => 
                {
                    tile.rb2d.velocity = Vector2.zero;
                }
            );

            master.OnFistHitGround( this );
        }

#region Audios

        void PlayFallAudio()
        {
            audioCtrl.PlayOneShot((int)AudioClips.FallFromAir, null);
        }

        void PlayHitAudio()
        {
            audioCtrl.PlayOneShot((int)AudioClips.HitGround, null);
        }

        void PlayDieAudio()
        {
            audioCtrl.PlayOneShot((int)AudioClips.FistDie, null);
        }

#endregion

    }
}
