/*
 * A mob that spots the player with a cast check, pauses in a find-target pose and then runs at the
 * target. It keeps running until it has lost sight and passed the last x it saw. Touching fire
 * puts it on fire, which swaps dash speed, damage type, player hitbox and particle. It may carry a
 * boss key parented above it, which it releases when it dies. Its tree puts dying first, then
 * hitback, airborne, and finally the search and dash branches.
 */
using UnityEngine;
using System;
using GameBasic;
using BehaviorTree;

namespace Jalderio
{
	public class MobMoltenTree : Mob, IPickableOwener
	{
		public const string ANIM_FIND_TARGET = "findTarget";
		public const string PF_FIRE_PARTICLE = "EF_KindleFire_NoLight";
		public const string HOOK_FIRE_FX = "Hook_FireFx";

		[Header("MoltenTree Monster")]
		public bool onFire = false;
		public FireChecker fireChecker;

		public PickableItem bossKey;
		/// <summary>
		/// The key's parent before pickup, restored by Drop.
		/// </summary>
		private Transform bossKeyParent  = null;

		[Header("Skill")]
		public Dash dash;
		[Header("Object Reference")]
		public ColliderChecker2D playerChecker;
		Transform target = null;

		public BulletHitPoint playerHitPoint;
		public BulletHitPoint envHitPoint;

		private GameObject fireParticle;
		private int pfFireParticleIndex;

		protected override void Start ()
		{
			base.Start ();

			//fire
			if (onFire)
				dash.speed = dash.onFireSpeed;

			// Runs before CreateOnHook below, which places the fire particle on a named hook.
			view.FindHooksUnderRoot ();

			if (bossKey != null)
				PickKey ();

			fireParticle = view.CreateOnHook (PF_FIRE_PARTICLE, HOOK_FIRE_FX);
			// Needs fireParticle to exist already, since it toggles that object.
			UpdateOnFireState ();
			fireChecker.Init ();

			animDie = "dead";

			playerChecker.SaveBound ();
			// Horizontal input is read from moveDir each time, so setting moveDir to 0 stops
			// driving the body.
			platformer.move.trigger = ()=>new Vector2(moveDir,0);
		}
			
		protected override void BuildBehaviorTree ()
		{
			var bhvDie = BhvDie();
			// Releases the key on death; the nonnull check prevents a second release once Drop has
			// cleared the field.
			bhvDie.OnStart (()=>{
				if(bossKey!=null){
					bossKey.SetOwner (null);
					Debug.Log ("Drop Key");
				}
			});

			var bhvMain = BhvBase.Parallel (
				BhvBase.Preority(
					BhvHitback(),
					BhvInAir(),
					BhvBase.Parallel(
						BhvCheckTarget (),
						BhvCheckHitback (),
						BhvBase.Preority(
							BhvTraceDash(),BhvIdle()
						)
					)
				),   
				BhvLightUp(),
				BhvFacing (),
				BhvFootAttack ()
			    );

			// Death preempts the main branch through this priority.
			root.Add (BhvBase.Preority (bhvDie, bhvMain));
		}

		private void PickKey()
		{
			bossKey.SetOwner (this,true);
			bossKey.view.SetVisible (true);
			bossKeyParent = bossKey.transform.parent;
			bossKey.transform.SetParent (transform, false);
			// The key rides 1.2 units above the mob in its local space.
			bossKey.transform.localPosition = new Vector3 (0, 1.2f, 0.1f);
		}

		public void Drop(PickableItem item)
		{
			// Only the carried key is handled; other items are ignored.
			if(item==bossKey)
			{
				bossKey.transform.parent = bossKeyParent;
				bossKey = null;
			}
		}

		public GameObject GetGameObject ()
		{
			return this.gameObject;
		}

		public Bhv BhvIdle()
		{
			var bhv = new Bhv ("Idle");
			bhv.OnStart (()=>{
				view.PlayAnimation (ANIM_IDLE, 0.1f, -1);
			});
			return bhv;
		}

		public Bhv BhvLightUp()
		{
			var bhv = new Bhv ("Light Up");
			// Lights once: afterwards onFire stays true and UpdateOnFireState turns fire checking
			// off.
			bhv.startCondition = ()=>!onFire&&fireChecker.touchFire;
			bhv.OnStart(	()=>{
				onFire = true;
				dash.speed = dash.onFireSpeed;
				UpdateOnFireState ();
			});
			return bhv;
		}

		public Bhv BhvCheckTarget()
		{
			var bhv = new Bhv ("Check Target");
			// Polls every 0.1 s while there is no target; the always-true stop condition ends each
			// run after one check.
			bhv.startCondition = () => !HasTarget () ;
			bhv.stopCondition = BoolFunc.True;
			bhv.CD (0.1f);
			bhv.OnStart (CheckTarget);
			return bhv;
		}

		public Bhv BhvFoundTarget()
		{
			var bhv = new Bhv ("Dash Prepare");
			bhv.Duration (0.5f);
			bhv.OnStart(()=>{
				StopMove ();
				view.PlayAnimation(ANIM_FIND_TARGET,0f);
				});

			return bhv;
		}

		public BhvBase BhvTraceDash()
		{
			var bhv = BhvBase.Sequence (BhvFoundTarget (), BhvTrace());
			bhv.startCondition = HasTarget;
			bhv.name = "Trace Dash";
			return bhv;
		}

		public BhvBase BhvChargeDash()
		{
			var bhv = BhvBase.Sequence (BhvFoundTarget (), BhvDash());
			bhv.startCondition = HasTarget;
			bhv.name = "Charge Dash";
			return bhv;
		}

		public Bhv BhvTrace()
		{
			var lostTarget = false;
			// Every 0.1 s while tracing, a miss latches lostTarget and stores the target's current
			// x as the point to run past.
			var lostTargetCheck = new TimedAction (() => {
				if (playerChecker.CastCheck () == 0) {
					lostTarget = true;
					dash.targetX = target.position.x;
				}
			}, 0f, 0.1f);

			var bhv = new Bhv ("Trace Target");
			bhv.startCondition = HasTarget;
			// Ends once ClearTarget has zeroed moveDir and the body has stopped sliding, so
			// deceleration plays out before idle.
			bhv.stopCondition = () => moveDir == 0 && !platformer.IsHorizontalMoving ();
			bhv.OnStart (()=>{
				lostTarget = false;
				lostTargetCheck.Start();
				// A target exactly level with the mob counts as left, giving -1.
				moveDir = target.position.x > transform.position.x?1:-1;
				platformer.move.xSpeed.Set(dash.speed,dash.acTime,dash.dcTime);
				view.PlayAnimation(ANIM_RUN, 0.1f, -1);
			});
			bhv.OnAct (() => {
				// While in sight, keep checking; once lost, run until the stored x is passed, then
				// drop the target.
				if (!lostTarget)
					lostTargetCheck.Update ();
				else if(PassTarget())
					ClearTarget();
			});
			bhv.OnStop (ClearTarget);
			return bhv;
		}

		public Bhv BhvDash()
		{
			var bhv = new Bhv ("Dash");
			bhv.stopCondition = () => moveDir == 0 && !platformer.IsHorizontalMoving ();
			bhv.OnStart (()=>{
				dash.targetX = target.position.x;
				moveDir = dash.targetX > transform.position.x?1:-1;
				platformer.move.xSpeed.Set(dash.speed,dash.acTime,dash.dcTime);
				view.PlayAnimation(ANIM_RUN, 0.1f, -1);
			});
			bhv.OnAct (() => {
				if(PassTarget())
					ClearTarget();
			});
			bhv.OnStop (ClearTarget);
			return bhv;
		}

		private BhvBase BhvCheckHitback()
		{
			var bhv = new Bhv ("Check Hitback");
			bhv.startCondition = platformer.IsHorizontalMoving;
			bhv.stopCondition = BoolFunc.Not(platformer.IsHorizontalMoving);
			bhv.OnAct(CheckHitback);
			return bhv;
		}

		private BhvBase BhvInAir()
		{
			var bhv = new Bhv ("In Air");
			bhv.startCondition = BoolFunc.Not (platformer.IsOnGround);
			bhv.stopCondition = platformer.IsOnGround;
			bhv.OnStart (()=>{ 
				ClearTarget();
				// Takes its direction from horizontal velocity; at exactly zero, moveDir stays at
				// the 0 set by ClearTarget.
				if(rb2d.velocity.x>0)
					moveDir=1;
				if(rb2d.velocity.x<0)
					moveDir=-1;
			});
			bhv.OnStop (ClearTarget);
			return bhv;
		}

		private void UpdateOnFireState()
		{
			fireChecker.check = !onFire;
			playerHitPoint.gameObject.SetActive (!onFire);
			// Only the first bullet's damage type follows the fire state.
			bullets[0].damageType = onFire? Bullet.DamageType.Fire:Bullet.DamageType.Bullet;
			fireParticle.SetActive (onFire);
		}
			

		private void StopMove()
		{
			moveDir = 0;
			platformer.move.xSpeed.Stop ();
		}

		private void ClearTarget()
		{
			moveDir = 0;
			target = null;
		}

		private bool HasTarget()
		{
			return target != null;
		}

		private void CheckTarget()
		{
			if (playerChecker.CastCheck () > 0) {
				target = playerChecker.hitsBuffer [0].transform;
			}
		}

		private void CheckHitback()
		{
			float dir = 0;
			var moveDir = platformer.move.GetDirection().x;
			var hitWallLeft = platformer.ContactInfo.HitWallLeft;
			var hitWallRight = platformer.ContactInfo.HitWallRight;
			// Pinned between walls on both sides, it gets no hitback.
			if(hitWallLeft&&hitWallRight)
				return;
			// Moving right into a right wall gives dir -1; moving left into a left wall gives +1,
			// so the hitback always points away from the wall.
			if(moveDir>0&&hitWallRight)
				dir = -1;
			if (moveDir < 0) {
				if (hitWallLeft)
					dir += 1;
			}
			
			if (dir != 0) {
				this.moveDir = 0;
				platformer.HitBack (new Vector2 (dir, 0), dash.hitBackSpeed, dash.hitBackDistance);
			}
		}
			
		private bool PassTarget()
		{
			return dash.PassTarget(moveDir,transform.position.x);
		}

		[Serializable]
		public class Dash
		{
			[NonSerialized][HideInInspector]public float targetX;
			[Range(1, 50)]
			public float speed = 16f;
			/// <summary>
			/// On fire, this value replaces speed; with the defaults that is 8 instead of 16.
			/// </summary>
			public float onFireSpeed = 8f;
			[Range(0.1f, 2f)]
			public float acTime = 0.3f;
			[Range(0.1f, 3f)]
			public float dcTime = 0.75f;
			[Range(8, 24)]
			public float hitBackSpeed = 8f;
			[Range(0.5f, 10.0f)]
			public float hitBackDistance = 3f;

			public bool PassTarget(int moveDir,float currentPos)
			{
				// With targetX 5 and moveDir 1, x 5.2 passes and x 5 does not; a moveDir of 0
				// never passes.
				return (moveDir>0&&currentPos>targetX)||(moveDir<0&&currentPos<targetX);
			}
		}
	}
}
