/*
 * Runs the player character each frame through a behavior tree that Start builds. The root first
 * refreshes input. A selector then picks one branch: the die-then-revive sequence, the stun and
 * hitback pair, or the main parallel branch, which holds grab checking, air tuning, skills, a
 * movement-state selector and facing. These nodes share the platformer component, the view for
 * animations, and the input that is polled once per pass. Ladder triggers set inLadderArea, ladder
 * and GrabAction, which UpdateGrabState reads, and collectable triggers sort items into per-type
 * lists through PickItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BehaviorTree;
using GameBasic;
using DragonBones;

namespace Jalderio
{
	public class Player : Creature, IPickableOwener
	{
		/// <summary>
		/// View hook that the pet trace ball follows; Start resolves it only after view.FindHooks
		/// has run.
		/// </summary>
		public const string HOOK_TRACEBALL_POS = "Hook_TraceBall_Pos"; 
		public const string ANIM_Climb = "climb";
		public const string ANIM_Hitback = "hurt";

		public const int AUDIO_START = 0;
		public const int AUDIO_JUMP = 1;
		public const int AUDIO_DIE = 2;
		public const int AUDIO_ATTACK = 3;
		public const int AUDIO_SKILLBUBBEL = 4;

		public const int SKILL_UseTotem = 0;
		public const int SKILL_View = 1;
		public const int SKILL_MagicBubble = 2;
		public const int SKILL_KINDLING = 3;


		/// <summary>
		/// BULLET_TARGET_FALL refers to this same array instance, so a change to one array also
		/// changes the other.
		/// </summary>
		public static string[] BULLET_TARGET = new string[] {"Monster", "MobMoltenTree", "MobBubbleChild", "Bubble"};
		public static string[] BULLET_TARGET_FALL = BULLET_TARGET;
		/// <summary>
		/// Applied when the Fall behavior stops on landing, which narrows bullet targets to bubbles
		/// only.
		/// </summary>
		public static string[] BULLET_TARGET_NORMAL = new string[] {"Bubble"};

		[HeaderAttribute("Player")]
		public ParticleSystem particleDiePrefab;
		public ParticleSystem particleRebornPrefab;
		ParticleSystem runSmoke;
		public PetTraceBall petTraceBall{ get; private set;}
		public FirePillarKindling Kindling{ get; private set;}

		[HideInInspector]
		public List<PickableItem> diamondPicked = new List<PickableItem>();
		[HideInInspector]
		public List<PickableItem> keyPicked = new List<PickableItem>();
		[HideInInspector]
		public List<PickableItem> fireKindling = new List<PickableItem>();

		/// <summary>
		/// Compared against the SKILL_ constants by BhvSkill and the Is...Skill checks; Start loads
		/// it from user data.
		/// </summary>
		[HideInInspector]
		public int currentSkill;
		PlayerSkillRes skillRes;
		MagicBubble pfBubbleSkill;

		/// <summary>
		/// Start overwrites this from user data. OnReviveImpl decrements it unless lives are
		/// infinite, and CanRevive needs it to be at least 1.
		/// </summary>
		public int reviveChance = 3;
		/// <summary>
		/// Seconds the Die behavior waits before it may stop and let Revive start.
		/// </summary>
		float reviveTime = 1;

		Level level;
		/// <summary>
		/// SetLadder sets this together with ladder; the ladder transform is used to clamp x to
		/// within 1 unit of it.
		/// </summary>
		bool inLadderArea;
		Transform ladder;

		[HideInInspector]
		public bool stuned;
		[RangeAttribute(0,2)]
		public float bornDmgImmumneTime = 1.0f;

		/// <summary>
		/// Taken from the level controller at death and used as the respawn position.
		/// </summary>
		CheckPoint checkPoint;

		[Serializable]
		public class PlayerSpeedSetting : SimplePlatformer.PlatformerSpeedSetting {
			[RangeAttribute(0,100)]
			public float jumpSpeed = 13;
			[RangeAttribute(0,100)]
			public float highJumpSpeed = 17;
			[RangeAttribute(0,100)]
			public float attackJumpSpeed = 13;

			[RangeAttribute(0,30)]
			public float _VClimbSpeed = 5;
			[RangeAttribute(0,30)]
			public float _HClimbSpeed = 5;

			[RangeAttribute(0.01f,1f)]
			public float climbAcTimeV = 0.05f;
			[RangeAttribute(0.01f,1f)]
			public float climbDcTimeV = 0.05f;
		}

		public PlayerSpeedSetting speedSettings = new PlayerSpeedSetting ();
		public PlayerInput input;

		/// <summary>
		/// Armed when a ladder trigger is entered. Calling it sets _doGrab and clears itself, so it
		/// fires at most once per entry.
		/// </summary>
		Action GrabAction;
		/// <summary>
		/// Half-second delay in UpdateGrabState; when it runs out, the player grabs the ladder
		/// automatically.
		/// </summary>
		TimeCounter _GrabDely = new TimeCounter();
		GameBasic.CamControl cam;

		/// <summary>
		/// Registers this object as the game's player and loads the view prefab for the current
		/// skin; the skillRes fetched here is needed by Start.
		/// </summary>
		protected override void Awake ()
		{	
			
			base.Awake ();
			GameMain.instance.player = this;
			view.LoadPrefab (GameResInfo.instance.playerSkinDataDic[UserData.instance.skin].pfName);
			skillRes = GetComponent<PlayerSkillRes> ();
		}

		// Use this for initialization
		protected override void Start ()
		{
			base.Start ();
			level = LevelManager.instance.CurrentLevel;

			// Views without an armature are made visible directly here.
			if (!view.HasArmature ()) {
				view.SetVisible (true);
			}
			view.FindHooks (view.root);

			pfBubbleSkill = skillRes.Get <MagicBubble>();
			// Parented to the world root rather than to the player, so OnDestroy has to destroy it
			// explicitly.
			petTraceBall = Instantiate<PetTraceBall>( Resources.Load<PetTraceBall>("PetTraceBall"),  GameMain.instance.worldRoot.transform);
			petTraceBall.trace.target = view.GetHook (HOOK_TRACEBALL_POS);

			input = new PlayerInput ();
			// Hands over the jump button's Active method, so the platformer can poll whether jump
			// is held.
			platformer.triggerJumpHold = input.btnJump.Active;

			// Skins 15 and 16 use otherPrefab entries 1 and 2, so for those skins the array needs
			// at least three entries.
			GameObject pfSmoke = view.otherPrefab[0];
			switch ( UserData.instance.skin ) {
			case 15:  pfSmoke = view.otherPrefab[1];  break;
			case 16:  pfSmoke = view.otherPrefab[2];  break;
			}
			runSmoke = Instantiate<GameObject> (pfSmoke).GetComponent<ParticleSystem> ();
			runSmoke.transform.parent = transform;
			// Places the smoke at the bottom-left corner of the collider bounds.
			runSmoke.transform.position = new Vector3 (cld2d.bounds.min.x, cld2d.bounds.min.y, 0);
			runSmoke.Stop ();

			reviveChance = UserData.instance.playerReviveChance;

			diamondPicked.Clear ();
			keyPicked.Clear ();

			SetBulletTargets(BULLET_TARGET);
			BuildBehaviorTree ();

			currentSkill = UserData.instance.playerCurrentSkill;
		}

		/// <summary>
		/// Children are added in precedence order: reborn comes before stun/hitback, which comes
		/// before mainBhv. Inside the state selector, attack jump comes first and idle comes last;
		/// idle has no start condition and serves as the fallback.
		/// </summary>
		void BuildBehaviorTree(){
			Bhv dieBhv = BhvDie ();
			Bhv reviveBhv = BhvRevive ();

			BhvBase stuned = BhvBase.Parallel (BhvStun (), BhvFacing());
			// The local named stuned shadows the field, so the lambda reads this.stuned to get the
			// field.
			stuned.startCondition = () => { return this.stuned;};

			BhvBase reborn = BhvBase.Sequence (dieBhv, reviveBhv);


			Bhv hitback = BhvHitback ();
			hitback.OnStart ( ()=> { view.PlayAnimation ( ANIM_Hitback, 0, 1);} );

			Bhv attackJump = BhvAttackJump ();
			Bhv jumpup = BhvJumpUp ();
			Bhv falling = BhvFall ();
			Bhv run = BhvRun ();
			Bhv idle = BhvIdle ();
			Bhv climb = BhvClimb ();
			Bhv grabCheck = BhvGrabCheck ();
			Bhv facing = BhvFacing();


			BhvBase mainBhv = BhvBase.Parallel (
				grabCheck,
				BhvInAir (),
				BhvSkill()
			);

			BhvBase state = BhvBase.Preority ();

			// The movement-state selector runs alongside grab checking, in-air tuning and skills,
			// and facing is added after it.
			mainBhv.Add (state);

			state.Add( attackJump );
			state.Add( jumpup );
			state.Add( climb );
			state.Add( falling );
			state.Add( run );
			state.Add( idle);

			mainBhv.Add( facing );



			root.Add (StateUpdate (true),
			          BhvBase.Preority (
				          reborn,
				          BhvBase.Parallel (stuned, hitback),
				          mainBhv
			          ),
			          StateUpdate (false)
			);
		}

		public void OnDestroy(){
			if (petTraceBall != null) {
				Destroy (petTraceBall.gameObject);
			}
		}

		/// <summary>
		/// Returns zero while dead. While grabbing, both axes pass through, and x is clamped to
		/// within 1 unit of the ladder; for example, a ladder at x=4 with the player at 5.6 moves
		/// the player to 5. Otherwise only the horizontal axis is used. Run's conditions call this
		/// too, so the clamp can run several times per pass.
		/// </summary>
		Vector2 GetMoveVector ()
		{
			Vector2 moveVector = Vector2.zero;
			if (!IsDead ()) {

					if (platformer.IsGrabbing ()) {
						
						moveVector.x = input.axis.x;
						moveVector.y = input.axis.y;
					
						if (ladder != null) {
							Vector3 pos = transform.position;
							transform.position = new Vector3 (Mathf.Clamp (pos.x, ladder.position.x - 1, ladder.position.x + 1), pos.y, pos.z);
						}

					} else {
						moveVector.x = input.axis.x;
					}

			}
			return moveVector;
		}

		/// <summary>
		/// Only the start instance does work: it updates input once per pass, so every later node
		/// reads the same button states.
		/// </summary>
		Bhv StateUpdate (bool isStart)
		{
			Bhv bhv = new Bhv ((isStart ? "Start" : "End") + " State Update");
			bhv.OnAct ( ()=>{
				if(isStart)
					input.Update();
			} );
			return bhv;
		}

		/// <summary>
		/// Stops only when the timer has elapsed and a revive chance remains. With none left, Die
		/// never stops and Revive never runs.
		/// </summary>
		Bhv BhvDie ()
		{
			ParticleSystem p = null;

			Bhv bhv = new Bhv ("Die");
			TimeCounter reviveTimer = new TimeCounter ();
			bhv.startCondition = IsDead;
			bhv.stopCondition = () => {
				return reviveTimer.ReachTarget () && CanRevive ();
			};

			bhv.OnStart (
				() => {
					
					Debug.Log ("Player get killed");
					p = Instantiate (particleDiePrefab);
					p.transform.position = transform.position;
					PlayDieAudio();

					view.SetVisible (false);
					petTraceBall.gameObject.SetActive(false);
					UsePhysicas (false);
					ActiveBullet (false);

					// The checkpoint is loaded at death, and OnReviveImpl later moves the player
					// to its position.
					checkPoint = level.ctrl.GetCheckPoint ();
					checkPoint.Load ();

					reviveTimer.target = reviveTime;
					reviveTimer.Start ();
				}
			);

			bhv.OnAct (
				() => {
					// The timer advances only while it is short of its target, so with reviveTime
					// 1 it stops after about one second of updates.
					if (!reviveTimer.ReachTarget ()) {
						reviveTimer.Update ();
					} 
				}
			);
			return bhv;
		}

		/// <summary>
		/// Starts while the player is still dead and stops once the base Revive call has cleared
		/// the dead state; OnReviveImpl then respawns the player.
		/// </summary>
		Bhv BhvRevive ()
		{
			ParticleSystem p = null;

			Bhv bhv = new Bhv ("Revive");
			bhv.startCondition = IsDead;
			bhv.stopCondition = () => {
				return !IsDead ();
			};
			bhv.OnStart (
				() => {
					
					Debug.Log ("Player is revived");
					Revive ();
					OnReviveImpl ();

					p = Instantiate (particleRebornPrefab);
					p.transform.position = transform.position;

					PlayStartAudio();
				}
			);
			return bhv;
		}

		/// <summary>
		/// Runs in parallel with a Facing behavior, so a stunned player stays idle but can still
		/// turn.
		/// </summary>
		Bhv BhvStun ()
		{
			Bhv bhv = new Bhv ("Stun");
			bhv.startCondition = () => {
				return this.stuned ;
			};
			bhv.stopCondition = () => { 
				return !this.stuned;
			};

			bhv.OnStart (
				() => {
					view.PlayAnimation(ANIM_IDLE);
				}
			);
			bhv.OnStop (
				() => {
					
				}
			);
			return bhv;
		}

		Bhv BhvIdle ()
		{
			Bhv bhv = new Bhv ("Idle");
			bhv.OnStart ( ()=>{
				view.PlayAnimation(ANIM_IDLE);
			});
			return bhv;
		}

		Bhv BhvGrabCheck(){
			// UpdateGrabState is passed in as this behavior's per-pass work.
			Bhv bhv = new Bhv ("Grab", UpdateGrabState);
			return bhv;
		}

		/// <summary>
		/// Reset at the start of each grab check; while it is true, JumpUp cannot start on that
		/// pass.
		/// </summary>
		bool _doGrab;
		void UpdateGrabState(){
			_doGrab = false;


			// in ladder area and not grabbing ladder
			if (inLadderArea) {

				if (!platformer.IsGrabbing ()) {

					// The first pass in the area without a grab starts a 0.5 s timer. When the
					// timer is reached, _doGrab is set and the timer is replaced by an unset one,
					// so it restarts on a later pass if the player is still not grabbing.
					if (!_GrabDely.HasTarget ()) {
						_GrabDely = new TimeCounter ();
						_GrabDely.SetTarget (0.5f);
						_GrabDely.Start ();
					}

					if ( _GrabDely.HasTarget () && !_GrabDely.ReachTarget () ) {
						_GrabDely.Update ();

						if (_GrabDely.ReachTarget ()) {
							_doGrab = true;
							_GrabDely = new TimeCounter ();
						}
					}

					// On the ground, pressing up fires GrabAction. On one-way ground, pressing
					// down also fires it, so the player can climb down through the platform. In
					// the air it fires at once.
					if (platformer.IsOnGround ()) {
						
						if (input.btnUp.down) {
							if (GrabAction != null) {
								GrabAction ();
							}
						}

						if (platformer.IsOnOneWayGround ()) {
							
							if (input.btnDown.down) {
								if (GrabAction != null) {
									GrabAction ();
								}
							}
						}

					} else {
						
						if (GrabAction != null) {
							GrabAction ();
						}
					}

					if (_doGrab) {
						GrabLadder ();
					}
				}

				// grabbing ladder -- UPDATE Grab State
				else {
					
					// While grabbing and standing on ground without up held, down on solid ground
					// releases the ladder. A left or right press also releases it unless ground is
					// currently ignored.
					if (platformer.IsOnGround () && !input.btnUp.active) {
						
						if (input.btnDown.down && !platformer.IsOnOneWayGround ()) {

							platformer.Grab (false);
						}
						
						bool dirBtn = input.btnLeft.active || input.btnRight.active;
						if (dirBtn) {
							if (!platformer.IsIgnoreGround()) {
								platformer.Grab (false);
							}
						}
					}
				}

				// Holding down on one-way ground while grabbing ignores the ground for 0.15 s,
				// letting the climb pass down through the platform.
				if (platformer.IsGrabbing () && platformer.IsOnOneWayGround() && input.btnDown.active ) {
					platformer.SetIgnoreGround( true, 0.15f);
				}
			} else {
				// Leaving the ladder area releases any grab.
				platformer.Grab (false);
			}
		}

		/// <summary>
		/// Swaps horizontal acceleration and deceleration times to the jump settings on leaving the
		/// jump-off condition, and back to the ground settings on return.
		/// </summary>
		Bhv BhvInAir ()
		{
			Bhv bhv = new Bhv ("In Air");
			bhv.startCondition = () => {
				return !platformer.DefaultJumpOffCondtion ();
			};
			bhv.stopCondition = () => {
				return platformer.DefaultJumpOffCondtion ();
			};
			bhv.OnStart (
				() => {
					platformer.move.xSpeed.acTime = speedSettings.jumpAcTimeH;
					platformer.move.xSpeed.dcTime = speedSettings.jumpDcTimeH;
				}
			);

			bhv.OnStop (
				() => {
					platformer.move.xSpeed.acTime = speedSettings.groundAcTimeH;
					platformer.move.xSpeed.dcTime = speedSettings.groundDcTimeH;
				}
			);
			return bhv;
		}

		Bhv BhvSkill ()
		{
			Bhv bhv = new Bhv ("Skill");
			bhv.OnAct ( ()=>{
				if(input.btnSkill_0.down){
					
					// The view skill scrolls the camera with a different first argument depending
					// on whether the viewport is locked, then flips the lock. It does nothing if
					// there is no camera.
					if(currentSkill == SKILL_View){
						cam = GameMain.instance.camCtrl;
						if (cam == null) {
							return;
						}
						if(cam.viewportLock){
							cam.ScrollView(8, 1.0f);
						}else{
							cam.ScrollView(11, 1.0f);
						}
						cam.viewportLock = !cam.viewportLock;
					}

					if (currentSkill == SKILL_MagicBubble) {
						CreateBubble (pfBubbleSkill);
					}
				}
			});
			return bhv;
		}

		/// <summary>
		/// Stops once vertical velocity is no longer positive, leaving the descent to Fall.
		/// </summary>
		Bhv BhvJumpUp ()
		{
			Bhv bhv = new Bhv ("Jump off");
			bhv.startCondition = () => {
				return platformer.DefaultJumpOffCondtion() && input.btnJump.down && !_doGrab;
			};
			bhv.stopCondition = () => {
				return platformer.GetVelocity ().y <= 0;
			};

			bhv.OnStart (
				() => {
					TriggerJump (speedSettings.jumpSpeed);
				}
			);
			return bhv;
		}

		/// <summary>
		/// Starts while the caused-damage trigger is on. With the defaults, holding jump launches
		/// at highJumpSpeed 17 instead of attackJumpSpeed 13.
		/// </summary>
		Bhv BhvAttackJump ()
		{
			Bhv bhv = new Bhv ("Attack Jump");
			bhv.startCondition = () => {
				return causedDamage.IsTriigerOn ();
			};
			bhv.stopCondition = () => {
				return !causedDamage.IsTriigerOn () &&
					platformer.GetVelocity ().y <= 0;
			};

			bhv.OnStart (
				() => {
					TriggerJump (input.btnJump.active ? speedSettings.highJumpSpeed : speedSettings.attackJumpSpeed);
					PlayAttackAudio();
				}
			);
			return bhv;
		}

		void TriggerJump (float speed)
		{
			view.PlayAnimation (ANIM_JUMP);
			platformer.Jump (speed);
			PlayJumpAudio();
		}

		Bhv BhvFall ()
		{
			Bhv bhv = new Bhv ("Fall");
			bhv.startCondition = platformer.IsFalling;
			bhv.stopCondition = platformer.IsOnGround;
			bhv.OnStart (
				() => {
					view.PlayAnimation (ANIM_FALL);

					SetBulletTargets(BULLET_TARGET_FALL);
				}
			);

			bhv.OnStop (
				() => {
					SetBulletTargets(BULLET_TARGET_NORMAL);
					// Landing reuses the jump sound.
					PlayJumpAudio();
				}
			);
			return bhv;
		}

		Bhv BhvRun ()
		{
			// Move Controller
			platformer.move.trigger = GetMoveVector;

			Bhv bhv = new Bhv ("Run");
			bhv.startCondition = () => {
				return GetMoveVector ().x != 0;
			};
			bhv.stopCondition = () => {
				return GetMoveVector ().x == 0;
			};

			bhv.OnStart (
				() => {
					view.PlayAnimation (ANIM_RUN);

					platformer.move.xSpeed.Set (speedSettings.runSpeed, 
						speedSettings.groundAcTimeH, speedSettings.groundDcTimeH);

					runSmoke.Play ();
				}
			);
			bhv.OnStop (
				() => {
					runSmoke.Stop ();
				}
			);

			return bhv;
		}

		Bhv BhvFacing(){
			Bhv bhv = new Bhv ( "Facing" );
			bhv.OnAct ( ()=>{
				float hor = input.axis.x;
				if(hor != 0){
					view.SetFacing(hor>0);
				}
			});
			return bhv;
		}

		Bhv BhvClimb ()
		{
			string climbAnimation = ANIM_Climb;
			Bhv bhv = new Bhv ("Climb");
			bhv.startCondition = platformer.IsGrabbing;
			bhv.stopCondition = () => {
				return !platformer.IsGrabbing ();
			};

			DragonBones.AnimationState animState = null;
			bool pauseClimbAnim = false;

			bhv.OnStart (
				() => {
					animState = view.PlayAnimation(climbAnimation);
					// Both axes use the climb speeds with the vertical climb timings. OnStop
					// restores only the x speed.
					platformer.move.xSpeed.Set (speedSettings._HClimbSpeed, speedSettings.climbAcTimeV, speedSettings.climbDcTimeV);
					platformer.move.ySpeed.Set (speedSettings._VClimbSpeed, speedSettings.climbAcTimeV, speedSettings.climbDcTimeV);
				}
			);
			bhv.OnAct(()=>{
				if (pauseClimbAnim) {
					if (platformer.GetVelocity ().y == 0) {
						if (animState != null) {
							animState.Stop ();
						}
					} else {
						if (animState != null) {
							animState.Play ();
						}
					}
				}
			});
			bhv.OnStop (
				() => {
					platformer.move.xSpeed.Set (speedSettings.runSpeed, 
						speedSettings.groundAcTimeH, speedSettings.groundDcTimeH);
				}
			);
			return bhv;
		}

		/// <summary>
		/// Toggles the bubble: creates and captures one when none is held, otherwise kills the
		/// current one. It then returns whatever the passenger holds after that.
		/// </summary>
		public MagicBubble CreateBubble (MagicBubble bubblePrefab)
		{
			// create
			if (!passenger.IsInBubble ()) {
				PlaySkillBubbleAudio();

				MagicBubble bubble = Instantiate<MagicBubble> (bubblePrefab);
				bubble.Init ();
				passenger.CaptureBubble (bubble);
			}
			// kill bubble skill
			else {
				MagicBubble bubble = passenger.GetBubble ();
				bubble.Kill ();
			}
			return passenger.GetBubble ();
		}


		/// <summary>
		/// True when more than three skills are unlocked, that is, four or more.
		/// </summary>
		public bool HasFireKindlingSkill(){
			return UserData.instance.unlockedSkill.Count >3;
		}

		public bool IsUseTotem(){
			return input.btnUp.down;
		}

		public bool IsUseSkill(){
			// Despite the name, true only for the totem skill.
			return input.btnSkill_0.down && currentSkill == SKILL_UseTotem;
		}

		public bool IsBubbleSkill(){
			return input.btnSkill_0.down && currentSkill == SKILL_MagicBubble;
		}

		public bool IsFireSkill(){
			return input.btnSkill_0.down && currentSkill == SKILL_KINDLING;
		}


		/// <summary>
		/// Clears stun, respawns at the checkpoint (or at startPosition, with an error log, if
		/// there is none), then restores visibility, physics, bullets and the pet. It also grants
		/// damage immunity for bornDmgImmumneTime seconds.
		/// </summary>
		void OnReviveImpl ()
		{
			if (!UserData.instance.infiniteLife) {
				reviveChance--;
			}
		
			stuned = false;
			if (checkPoint != null) {
				transform.position = checkPoint.transform.position;
			} else {
				Debug.LogError ("Check point is null, player life = " + Life);
				transform.position = startPosition;
			}

			view.SetVisible (true);
			UsePhysicas (true);
			ActiveBullet (true);
			SetDamageImmune (bornDmgImmumneTime);
			petTraceBall.gameObject.SetActive(true);
		}

		/// <summary>
		/// Checked before the decrement, so with 3 chances and finite lives the player can revive
		/// three times (3→2→1→0), and the fourth death is final.
		/// </summary>
		public bool CanRevive ()
		{
			return reviveChance >= 1;
		}

		bool isInLadderArea ()
		{
			return inLadderArea;
		}

		void SetLadder (Transform ladder)
		{
			inLadderArea = ladder != null;
			this.ladder = ladder;
		}

		void GrabLadder ()
		{
			if (inLadderArea) {
				platformer.Grab (true);
				Vector3 pos = transform.position;
				transform.position = new Vector3 (Mathf.Clamp (pos.x, ladder.position.x - 1, ladder.position.x + 1), pos.y, pos.z);
			}
		}

		/// <summary>
		/// A Ladder tag records the ladder and arms GrabAction. A Collectable kindling item is
		/// picked up only if the kindling skill is not yet unlocked; otherwise it is destroyed.
		/// </summary>
		void OnTriggerEnter2D (Collider2D collision)
		{
			string cTag = collision.tag;
			if (cTag == "Ladder") {
				SetLadder (collision.transform);
				GrabAction = () => {
					_doGrab = true;
					GrabAction = null;
				};
			} else if (cTag == "Collectable") {
				PickableItem item = collision.GetComponent<PickableItem> ();
				if (item.type == PickableItem.Type.FireKindling) {
					// fire kindling not yet obtained
					if (!HasFireKindlingSkill ()) {
						PickItem (item);
					}
					// fire kindling was obtained, don't pick
					else {
						Destroy (item.gameObject);
					}
				}
				// other none kindling items
				else {
					PickItem (item);
				}
			}
		}

		void OnTriggerExit2D (Collider2D collision)
		{
			string cTag = collision.tag;
			if (cTag == "Ladder") {
				SetLadder (null);
			}
		}

		/// <summary>
		/// Adds the item only when SetOwner accepts it and it is not already listed, so a repeated
		/// pickup does not replay its sound.
		/// </summary>
		public void PickItem (PickableItem item)
		{
			if (item.SetOwner (this, true)) {
				List<PickableItem> list = GetItemList (item);
				if (!list.Contains (item)) {
					list.Add (item);
					item.PlayCollectAudio ();
				}
			}
		}

		List<PickableItem> GetItemList (PickableItem item)
		{
			List<PickableItem> list = null;
			if (item.type == PickableItem.Type.Diamond) {
				list = diamondPicked;
			} else if (item.type == PickableItem.Type.Key) {
				list = keyPicked;
			} else if (item.type == PickableItem.Type.FireKindling) {
				list = fireKindling;
			}
			return list;
		}

		/// <summary>
		/// Removes the item from the list that matches its type; a null item is ignored.
		/// </summary>
		public void Drop (PickableItem item)
		{
			if (item != null) {
				List<PickableItem> list = GetItemList (item);
				if (list.Count > 0) {
					list.Remove (item);
				}
			}
		}

		public GameObject GetGameObject ()
		{
			return gameObject;
		}

		/// <summary>
		/// The AUDIO_ constants give the index passed to audioCtrl.PlayOneShot.
		/// </summary>
		void PlayStartAudio(){
			audioCtrl.PlayOneShot(AUDIO_START);
		}
		void PlayJumpAudio(){
			audioCtrl.PlayOneShot(AUDIO_JUMP);
		}
		void PlayDieAudio(){
			audioCtrl.PlayOneShot(AUDIO_DIE);
		}
		void PlayAttackAudio(){
			audioCtrl.PlayOneShot(AUDIO_ATTACK);
		}
		void PlaySkillBubbleAudio(){
			audioCtrl.PlayOneShot (AUDIO_SKILLBUBBEL);
		}
	}
}
