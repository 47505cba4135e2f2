/*
 * Runs an enemy that walks back and forth, turning at walls and platform edges, jumps after its
 * foot bullet hits, and plays a death effect before removing itself. Start builds a behaviour tree
 * where the die behaviour sits ahead of a parallel group of move, facing and foot-attack.
 */
using System;
using GameBasic;
using UnityEngine;
using BehaviorTree;

namespace Jalderio
{
	public class Mob : Creature
	{
		public const string BULLET_FOOT = "Bullet_Foot";
		public static string[] BULLET_TARGET = {"Player","Bubble"};

		[Header("ParticleSystem")]
		public ParticleSystem particleDiePrefab;

		protected string animIdle = "idle";
		protected string animDie = "die";
		protected string animWalk = "walk";
		protected string animRun = "run";

		public float xSpeed = 2;
		protected int moveDir;
		
		/// <summary>
		/// Margin in units from a platform edge at which the mob turns; also passed to
		/// PlayAnimation.
		/// </summary>
		private const float turnFacingDistance = 0.1f;

		protected override void Start()
		{
			base.Start();
			BuildBehaviorTree();
		}

		protected virtual void BuildBehaviorTree()
		{
			var die = BhvDie();

			var move = BhvMove();
			var facing = BhvFacing();
			var footatt = BhvFootAttack();

			var act = BhvBase.Parallel(
				move
				,facing
				,footatt
			);
			
			root.Add(
				BhvBase.Preority(
					die
					,act
				)
			);
		}

		public Bhv BhvDie()
		{
			ParticleSystem particle = null;
			float animTime = view.GetAnimTime(animDie);
			// Falls back to 0.5 s when the die animation reports zero length.
			float dieTime = animTime != 0 ? animTime : 0.5f;
			
			var bhv = new Bhv("Die");
			bhv.startCondition = IsDead;
			bhv.Duration(dieTime);

			bhv.OnStart(()=>{
				view.PlayAnimation(animDie, turnFacingDistance);
				audioCtrl.PlayOneShot((int)AudioType.EnemyDie);
				if ( particleDiePrefab != null )
				{
					particle = GameObject.Instantiate(particleDiePrefab);
					particle.transform.position = transform.position;
				}
			});
			
			bhv.OnStop(()=>{
				// The object is destroyed only after the die duration has passed.
				Destroy(gameObject);
			});
			return bhv;
		}

		public Bhv BhvMove()
		{
			// The first direction is random; the trigger lambda reads moveDir on each call, so
			// later turns take effect.
			moveDir = UnityEngine.Random.value < 0.5f ? -1 : 1;

			platformer.move.trigger = () =>
			{
				return new Vector2(moveDir, 0);
			};
	
			var bhv = new Bhv("Move");
			bhv.OnStart(() =>
				{
					view.PlayAnimation(animWalk, turnFacingDistance);
					platformer.move.xSpeed.max = xSpeed;
				});

			bhv.OnAct(()=>
				{
					UpdateMoveDir();
				});
			return bhv;
		}

		public Bhv BhvFacing()
		{
			var bhv = new Bhv("Facing");

			bhv.OnAct(()=>{
				if ( platformer.IsHitback()==false )
					SetFacing(platformer.GetVelocity().x > 0);
			});
			return bhv;
		}

		public Bhv BhvFootAttack()
		{
			var bhv = new Bhv("Fall Attack");
			bool attackFlag = false;
			// The closure flag links the damage callback to the act step: a hit by the foot bullet
			// requests one jump, which is then cleared.
			onCauseDamage.Add((BulletHitInfo hitInfo) =>
				{
					if ( hitInfo.bullet.name == BULLET_FOOT )
						attackFlag = true;
				});
			
			bhv.OnAct(()=>{
				if ( attackFlag )
				{
					platformer.Jump();
					attackFlag = false;
				}
			});
			return bhv;
		}

		protected void UpdateMoveDir()
		{
			// Wall contacts take priority over edge checks.
			if (platformer.ContactInfo.HitWallLeft)
			{
				moveDir = 1;
				return;
			}
			if (platformer.ContactInfo.HitWallRight)
			{
				moveDir = -1;
				return;
			}
			
			var collider2D = platformer.GetTouchGround();
			if ( collider2D != null )
			{
				// One-way ground gives no edge turn.
				if ( platformer.IsOnOneWayGround() )
					return ;
				
				var botBound= cld2d.bounds;
				var terrainBound =  collider2D.bounds;
				// With a terrain edge at x = 5, a right bound of 4.95 reaches 4.9 and turns the
				// mob left.
				if (botBound.max.x >= terrainBound.max.x - turnFacingDistance)
					moveDir = -1;
				if (botBound.min.x <= terrainBound.min.x + turnFacingDistance)
					moveDir = 1;
			}
		}
	}
}
