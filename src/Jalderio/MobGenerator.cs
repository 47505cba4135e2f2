/*
 * Keeps up to maxMobNumber mobs alive by spawning them from a prefab at releasePoint. Each Update
 * drops destroyed mobs from the list and then ticks a behavior tree. Its single sequence starts
 * whenever the list is below capacity: first a wait of creatingTime seconds, then the creation
 * animation, with the mobs instantiated at 70% of the clip. The wait is skipped once, when the
 * generator already needs mobs at Start, so the first batch appears without delay.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalderio
{
    public class MobGenerator : MonoBehaviour
    {
        public const string ANIM_IDLE = "idle";
        public const string ANIM_CREATE_MOB = "start";

        /// <summary>
        /// Set in Start when the list is already below capacity. It stops the prepare wait at once
        /// and is cleared when that wait stops, so only the first batch skips the delay.
        /// </summary>
        bool fastRegen;

        GameObjectView view;

        public ParticleSystem particlePrefab;
        public Transform releasePoint;

        public Mob mobPrefab;
        float mobHeight;

        [Range( 0, 20 )]
        public int maxMobNumber = 1;
        [Range( 1, 20 )]
        public int regenNumber = 1;

        [Range( 1, 180 )]
        public float creatingTime = 4f;

        public List<Mob> mobs;

        BehaviorTree.BhvBase root = BehaviorTree.BhvBase.Root();

        BehaviorTree.Bhv prepareMob;
        BehaviorTree.Bhv releaseMob;

        void Awake()
        {
            view = GetComponent<GameObjectView>();
        }

        void Start()
        {
            if( view != null )
            {
                view.InitObjectRoot();
            }

            if( mobs == null )
            {
                // The argument is capacity only; the list starts empty.
                mobs = new List<Mob>( maxMobNumber );
            }

            if( NeedRegen() )
            {
                fastRegen = true;
            }

            prepareMob = BhvPrepareMob();
            releaseMob = BhvReleaseMob();

            var bhv = BehaviorTree.BhvBase.Sequence
            (
                prepareMob,
                releaseMob
            );

            bhv.startCondition = NeedRegen;

            root.Add( bhv );
        }

        void Update()
        {
            // Destroyed Unity objects compare equal to null, so this drops mobs destroyed
            // elsewhere and lets NeedRegen see the freed slots.
            mobs.RemoveAll( RemoveDead );

            // Reapplied each frame so a changed creatingTime affects the next wait.
            prepareMob.Duration( creatingTime );
            root.Update();
        }

        bool RemoveDead( Mob m )
        {
            return m == null;
        }

        BehaviorTree.Bhv BhvPrepareMob()
        {
            var bhv = new BehaviorTree.Bhv( "Prepare Mob" );

            bhv.stopCondition = () => fastRegen;

            bhv.Duration( creatingTime );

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
                    fastRegen = false;
                }
            );

            return bhv;
        }

        BehaviorTree.Bhv BhvReleaseMob()
        {
            // The clip length is read again in OnStart, so these values only seed the counter and
            // the duration.
            float animationTime = view.GetAnimTime(ANIM_CREATE_MOB);
            float releaseFrameTimeScale = 0.7f;

            GameBasic.TimeCounter releaseFrameCounter = new GameBasic.TimeCounter();
            releaseFrameCounter.SetTarget( animationTime * releaseFrameTimeScale );

            // Guards CreateMobs so each run spawns once, even though OnAct keeps running until the
            // clip ends.
            bool creationFlag = false;
            
            var bhv = new BehaviorTree.Bhv( "Release Mob" );
    
            bhv.Duration( animationTime );

            bhv.OnStart
            (
                () =>
                {
                    animationTime = view.GetAnimTime(ANIM_CREATE_MOB);
                    releaseFrameCounter.SetTarget( animationTime * releaseFrameTimeScale );

                    bhv.Duration( animationTime );

                    view.PlayAnimation( ANIM_CREATE_MOB, 0.1f, -1, 1.0f );
                    releaseFrameCounter.Start();

                    creationFlag = false;
                }
            );

            bhv.OnAct
            (
                () =>
                {
                    if( !creationFlag )
                    {
                        releaseFrameCounter.Update();

                        // With a 2-second clip the mobs appear 1.4 seconds in, and the behavior
                        // ends at 2 seconds and switches back to idle.
                        if (releaseFrameCounter.ReachTarget())
                        {
                            CreateMobs();
                            creationFlag = true;
                        }
                    }
                }
            );

            bhv.OnStop
            (
                () => 
                {
                    view.PlayAnimation
                    ( 
                        ANIM_IDLE,
                        0.1f,
                        -1,
                        1
                    );
                }
            );

            return bhv;
        }

        #region helper methods

        bool NeedRegen()
        {
            return mobs.Count < maxMobNumber;
        }

        void CreateMobs()
        {
            // Spawns at most regenNumber without passing the cap: with maxMobNumber 5, three alive
            // and regenNumber 4, need is min(4, 2) = 2. A zero or negative result runs no
            // iterations.
            int need = Mathf.Min( regenNumber, maxMobNumber - mobs.Count );

            for( int i = 0; i < need; i ++ )
            {
                // Mobs are parented to the generator's parent, not the generator, and then placed
                // at releasePoint.
                Mob m = Instantiate
                (
                    mobPrefab, transform.parent
                );
                
                // The height is taken from the first spawned mob that has a Collider2D, then kept
                // while it is nonzero.
                if( mobHeight == 0 )
                {
                    var cld = m.GetComponent<Collider2D>();
                    if (cld != null)
                    {
                        mobHeight = cld.bounds.size.y;
                    }
                }
                
                m.transform.position = releasePoint.position;

                mobs.Add( m );
            }

            // Smoke appears only when at least one mob was spawned.
            if( need > 0 )
            {
                ShowSmoke();
            }
        }

        void ShowSmoke()
        {
            if (particlePrefab != null)
            {
                ParticleSystem ps = Instantiate(particlePrefab);
                // The effect is attached to releasePoint at its local origin.
                ps.transform.parent = releasePoint;
                ps.transform.localPosition = Vector3.zero;
            }
        }
        #endregion
    
        /// <summary>
        /// Builds a DragonBones armature named Armature through the shared factory, passing null as
        /// its data, and plays its walk animation.
        /// </summary>
        void LoadMob()
        {
            DragonBones.UnityDragonBonesData data = null;
            DragonBones.UnityFactory.factory.LoadData(data, false);
            var mob = DragonBones.UnityFactory.factory.BuildArmatureComponent("Armature");

            mob.animation.Play("walk");
        }

    }
}
