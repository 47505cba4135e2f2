/*
 * Runs a three-phase boss fight as a behavior tree that Start builds once and the base class
 * ticks. The boss's life is split into phase bands, and BhvCheckPhase maps the current life to a
 * phase index every tick. Whenever the phase changes it raises initPhase, which lets the
 * phase-intro branch run before combat resumes. Three sub-behaviors act in parallel during combat:
 * a head laser, two ground-slamming fists, and a set of flyguns. They coordinate through shared
 * fields (phase, fistAttack, headGunTrigger, flygunAtkIndex) and through callbacks that the fists
 * make back into this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorTree;
using GameBasic;
using UnityEngine;


namespace Jalderio{
	public class MobFirelord : MobBoss{
		public const string ANIM_BEGIN 					= "begin";
		public const string ANIM_IDLE_1 				= "idle1";
		public const string ANIM_TRANSITION_1 			= "transition1";
		public const string ANIM_IDLE_2 				= "idle2";
		public const string ANIM_TRANSITION_2 			= "transition2";
		public const string ANIM_IDLE_3 				= "idle3";
		public const string ANIM_PREPARE_1 				= "prepare1";
		public const string ANIM_PREPARE_1_ATT 			= "prepare1Attackloop";
		public const string ANIM_PREPARE_2 				= "prepare2";
		public const string ANIM_PREPARE_2_ATT 			= "prepare2Attackloop";
		public const string ANIM_PREPARE_3 				= "prepare3";
		public const string ANIM_PREPARE_3_ATT 			= "prepare3Attackloop";
		public const string ANIM_AttackBody1			= "status1AttackBody";
		public const string ANIM_AttackBody2			= "status2AttackBody";
		public const string ANIM_AttackBody3			= "status3AttackBody";
        public const string AUIDO_BOSS_BGM              = "Audio_BossBGM_A2";
		public const string HOOK_DeathFx 			= "Hook_DeathFx";
		/// <summary>
		/// Prefab index passed to view.CreateOnHook together with HOOK_DeathFx.
		/// </summary>
		public const int FX_DEATH  						= 0; 
		public const string HOOK_ChargeFx		        = "Hook_ChargeFx";
		/// <summary>
		/// Prefab index passed to view.CreateOnHook together with HOOK_ChargeFx.
		/// </summary>
		public const int FX_CHARGE 						= 1;


        // Visual 
        GameObject deathFx;
		GameObject chargeFX;

		// Phase Settings.
		[Header("Phase Settings")]
		float[] phaseLife = new float[]{1,1,1};
        float[] phaseStartLife;
        int phase = 0;
        bool initPhase = false;
		// True : When not found player or the player has already died.
		bool detectPlayer = true;
        bool oncePlayBGM = true;

		//head gun
		[Header("Body")]
		public GameObjectView body;
		public LaserBeanGun headGun;
		public float headChargeTime = 1;
		public float headGunAttTime = 1;
		CountTrigger headGunTrigger = CountTrigger.CreateOneTime();

		// fist
		[Header("Fist")]
		public List<MobFirelordFist> fists;
		/// <summary>
		/// Index into fists of the fist chosen for the current single attack; IsLeftFistAttack
		/// treats 0 as the left fist.
		/// </summary>
		int attackFistIndex = 0;
		public float fistReviveTime = 7;
		/// <summary>
		/// Added to fistReviveTime when both fists are down, so a full wipe waits 7 + 17 = 24 s
		/// instead of 7 s.
		/// </summary>
		float fistReviveTimeIncrease = 17;
		TimeCounter fistIdleTimer = new TimeCounter();
		public LinearSpeedSetting groundSlamSpeed;
		/// <summary>
		/// True from TriggerFistAttack until OnFistAttackDone, OnFistDie on the attacking fist, or
		/// FistsMoveBack clears it; BhvFistAttack only starts while this is false.
		/// </summary>
		bool fistAttack = false;
		float fistIdleTime = 0.5f;

		//flygun
        [Header("Fly Gun")]
		public int flygunAtkIndex;
		public Transform flygunRoot;
        public Transform flygunPos;
		float flygunMoveBackTime = 1.5f;
		float flygunMoveToSleepTime = 1f;
		float flygunMoveToIdleTime = 1f;
        FTransform[] flygunSleepPos;
        FTransform[] flygunIdlePos;
		/// <summary>
		/// Distance along each sleep slot's local up axis to its idle position.
		/// </summary>
		float flygunIdleRadious = 0.5f;
		Transform[] flygunAttackGroups;
        public MobFirelordFlygun pfFlygun;
        List<MobFirelordFlygun> flyguns;
		int flygunAttGroup;
		MobFirelordFlygun.Attack0 flygunP0Att;
		MobFirelordFlygun.Attack0 flygunP1Att0;
		MobFirelordFlygun.Attack0 flygunP1Att1;
		MobFirelordFlygun.Attack0 flygunP2Att0;
		/// <summary>
		/// Indexed by (int)FlygunDir, so entry order must match the enum: Left, Right, Up, Down.
		/// </summary>
		float[] flygunAttKeeps = new float[]{4f, -4f, -7f, 7f};
		float[] flygunAttAngles = new float[]{90f, -90f, 0f, 180f};

		Player player;
		CamControl camCtrl;

		// Camera shake variables
		public Shake.Properties dieShake;

		/// <summary>
		/// Order matters here. player must be set before BuildBehaviorTree binds player.IsDead. The
		/// flyguns must exist, and the flygunP1 settings must be created, before the tree builders
		/// read flyguns and overwrite flygunP1Att1's times.
		/// </summary>
		protected override void Start(){
			base.Start ();
			player = GameMain.instance.player;
			camCtrl = GameMain.instance.camCtrl;

			view.FindHooksUnderRoot();
			deathFx = view.CreateOnHook(FX_DEATH, HOOK_DeathFx);
			deathFx.SetActive(false);
			chargeFX = view.CreateOnHook(FX_CHARGE, HOOK_ChargeFx);
			chargeFX.SetActive (false);


			InitLife ();

			fists.ForEach(fist => {
				fist.master = this;
				// Each fist gets the normal revive delay here; OnFistDie lengthens it after a full
				// wipe.
				fist.reviveTimer.SetTarget (fistReviveTime);
			});
			fistIdleTimer.SetTarget(fistIdleTime);

			InitFlygun ();
			flygunP0Att = new MobFirelordFlygun.Attack0 ();
			flygunP0Att.moveTime = flygunMoveBackTime;
			flygunP0Att.hintTime = 2.2f;
			flygunP0Att.attackTime = 4f;

			flygunP1Att0 = new MobFirelordFlygun.Attack0 ();
			flygunP1Att0.Set (flygunP0Att);
			// Phase 1 flanking guns keep attacking for 60 s; BhvFlygunP1_0 applies this via
			// SetTime.
			flygunP1Att0.attackTime = 60;

			flygunP1Att1 = new MobFirelordFlygun.Attack0 ();
			flygunP1Att1.Set (flygunP0Att);

			BuildBehaviorTree ();

			body.PlayAnimation (ANIM_BEGIN, 0.1f, 1, -3f);
			ShowFists (false);
		}

		/// <summary>
		/// Child 0 of flygunPos holds one slot per flygun, and children 1 to 4 are the four attack
		/// groups used in phase 0. One flygun is instantiated under flygunRoot for each slot, so
		/// flyguns[i] pairs with flygunSleepPos[i] and flygunIdlePos[i].
		/// </summary>
		void InitFlygun(){
			Transform flygunTransforms = flygunPos.GetChild (0);

			flygunSleepPos = new FTransform[flygunTransforms.childCount];
            flygunIdlePos = new FTransform[flygunTransforms.childCount];
			flygunAttackGroups = new Transform[4];
			for(int i = 0; i < flygunAttackGroups.Length; i ++){
				flygunAttackGroups [i] = flygunPos.GetChild (1+i);
			}

			flyguns = new List<MobFirelordFlygun> (flygunTransforms.childCount);
			for(int i = 0; i < flygunTransforms.childCount; i ++){
				flygunSleepPos [i] = new FTransform (flygunTransforms.GetChild (i));
				flygunIdlePos [i] = new FTransform (flygunTransforms.GetChild (i));

				Quaternion rot = flygunTransforms.GetChild (i).rotation;
				// The idle point is computed once here, so it does not follow the slot if the slot
				// moves later. Example: a slot at (0,0,0) with no rotation gets an idle point of
				// (0,0.5,0).
				Vector3 idlePos = flygunTransforms.GetChild (i).position + (rot * new Vector3(0,1,0)) * flygunIdleRadious;
                flygunIdlePos[i].fPosition = () => {
					return idlePos;
				};

				MobFirelordFlygun flygun = Instantiate (pfFlygun, flygunRoot);
				flyguns.Add (flygun);
			}
		}

		/// <summary>
		/// phaseStartLife[i] is the life remaining when phase i begins, which is the sum of
		/// phaseLife from i to the end. With {1,1,1}: maxLife is 3 and phaseStartLife is {3,2,1}.
		/// </summary>
		void InitLife(){
			float maxLife = 0;
			for(int i = 0; i < phaseLife.Length; i ++){
				maxLife += phaseLife [i];
			}
			this.maxLife = maxLife;
			Life = maxLife;

			phaseStartLife = new float[phaseLife.Length];
			for(int i = 0; i < phaseStartLife.Length; i ++){
				for(int c = i; c < phaseLife.Length; c ++){
					phaseStartLife [i] += phaseLife [c];
				}
			}
		}

		/// <summary>
		/// Root priority order: death first, then the player's death, then waiting for the player
		/// to come close. After that, the phase check runs alongside either the phase intro or the
		/// four combat branches in parallel.
		/// </summary>
		void BuildBehaviorTree(){
			root.Add(
				BhvBase.Preority(
					BhvDie(),
					BhvPlayerDie(),
					BhvDetectPlayer(),
					BhvBase.Parallel(
						BhvCheckPhase(),
						BhvBase.Preority(
							BhvInitPhase(),
							BhvBase.Parallel(
								BhvHeadGunCharge (),
								BhvHeadGunAttack(),
								BhvFist(),
								BhvFlygun()))
					)));
		}

		/// <summary>
		/// Each of these three helpers maps phase 0, 1 or 2 to an animation; any other phase value
		/// plays nothing.
		/// </summary>
		void PlaySleepAnim(){
			if (phase == 0) {
				body.PlayAnimation (ANIM_BEGIN, 0.1f, 1, -1f);
			} else if (phase == 1) {
				body.PlayAnimation (ANIM_IDLE_2);
			} else if (phase == 2) {
				body.PlayAnimation (ANIM_IDLE_3);
			}
		}

		void PlayAngerAnim(){
			if (phase == 0) {
				body.PlayAnimation (ANIM_PREPARE_1_ATT);
			} else if (phase == 1) {
				body.PlayAnimation (ANIM_PREPARE_2_ATT);
			} else if (phase == 2) {
				body.PlayAnimation (ANIM_PREPARE_3_ATT);
			}
			PlayAngerAudio ();
		}

		void PlayIdleAnim(){
			if(phase == 0){
				body.PlayAnimation(ANIM_AttackBody1);
			} else if(phase == 1){
				body.PlayAnimation(ANIM_AttackBody2);
			} else if(phase == 2){
				body.PlayAnimation(ANIM_AttackBody3);
			}
		}

		/// <summary>
		/// Runs for 6 s once the boss is dead. It sinks the boss 6.5 units along the completion
		/// curve, then destroys the boss and opens the level gate.
		/// </summary>
		Bhv BhvDie(){
			Vector3 fallStartPos = Vector3.zero, fallEndPos = Vector3.zero;
			float fallDistance = 6.5f;
			TimedAction dieAudioPlayer = new TimedAction (PlayDieAudio, time: 0, interval: 0.3f);

			Bhv bhv = new Bhv ("Die");
			bhv.startCondition = IsDead;
			bhv.Duration (6);
			bhv.OnStart (() => {
				// Destroying the root also destroys every flygun instantiated under it in
				// InitFlygun.
				Destroy(flygunRoot.gameObject);
				fists.ForEach(f => {
					// A zero target lets the fists' revive timers finish immediately.
					f.reviveTimer.SetTarget(0);
				});
				body.PlayAnimation (ANIM_PREPARE_3_ATT);
				deathFx.SetActive (true);
				camCtrl.Shake(dieShake);
				fallStartPos = transform.position;
				fallEndPos = fallStartPos;
				fallEndPos.y -= fallDistance;

				TextContentManager.storyInstance.gameObject.SetActive(true);
			});

			bhv.OnAct (() => {
				transform.position = Vector3.Lerp(fallStartPos, fallEndPos, bhv.Completion);
				// Death audio repeats on a 0.3 s interval only for the first 80 % of the fall,
				// which is 4.8 s of the 6 s duration.
				if(bhv.Completion < 0.8f){
					dieAudioPlayer.Update ();
				}
			});

			bhv.OnStop (() => {
				Destroy(gameObject);
				LevelCtrl.instance.OpenGate ();
			});

			return bhv;
		}

		Bhv BhvDetectPlayer(){
			// Captured when the tree is built in Start, so the trigger line stays 6 units left of
			// the boss's starting x even if the boss moves.
			float bossLeft = transform.position.x - 6;

			Bhv bhv = new Bhv ("Check Player");
			bhv.startCondition = () => {
				return detectPlayer;
			};
			bhv.stopCondition = () => {
				return !detectPlayer;
			};
			bhv.OnStart (() => {
				// -1 selects the default sleep time, flygunMoveToSleepTime.
				FlygunMoveToSleep (-1);
			});
			bhv.OnAct (() =>{
				if(player == null){
					return;
				}
				// Combat begins only once the player walks right of bossLeft; until then this
				// branch holds priority over the combat branches.
				if(player.transform.position.x > bossLeft){
					detectPlayer = false;
				}
			});
			return bhv;
		}


		Bhv BhvPlayerDie(){
			// Delays hiding the fists so they can start their move back first.
			var hideFist = new CountTrigger (2);

			Bhv bhv = new Bhv ("Check Player Die");
			bhv.startCondition = player.IsDead;
			bhv.stopCondition = player.IsAlive;

			bhv.OnStart (() => {
				// Resetting both flags makes the next attempt start over: the boss waits for the
				// player again, then replays the phase intro.
				detectPlayer = true;
				initPhase = true;
				ReviveAllFists();
				hideFist.PutOn();
				FistsMoveBack();
				PlayAngerAnim();
			});

			bhv.OnAct (() => {
				if(hideFist.Perform()){
					ShowFists(false);
				}
			});

			bhv.OnStop (() => {
				ShowFists(false);
				PlaySleepAnim();
			});
			return bhv;
		}

		Bhv BhvCheckPhase(){
			// Starts at -1 so the first tick always differs from the computed phase and raises
			// initPhase.
			int oldPhase = -1;

			Bhv bhv = new Bhv ("Check Phase");
			bhv.OnStart (() => {
				if(oncePlayBGM){
					PlayBossExclusiveBGM();
					oncePlayBGM = false;
				}
			});
			bhv.OnAct (() => {
				// Scans from the last phase down and takes the first band whose start life is at
				// or above Life. With bands {3,2,1}: Life 1.5 fails at i=2 (1.5 > 1) and matches
				// at i=1, giving phase 1.
				for(int i = phaseStartLife.Length - 1; i >= 0; i --){
					if(Life <= phaseStartLife[i]){
						phase = i;

						if(oldPhase != phase){
							oldPhase = phase;
							initPhase = true;
						}
						break;
					}
				}
			});
			return bhv;
		}

		Bhv BhvInitPhase(){
			float changePhaseAnimTime = 2;

			Bhv bhv = new Bhv ("Init Phase");
			bhv.startCondition = () => {
				return initPhase;
			};
			// Lasts 2 s, covering the transition animation, while bullets and bullet hit points
			// stay off.
			bhv.Duration (changePhaseAnimTime);
			bhv.OnStart (() => {
				// Cleared at once so this branch does not start again until BhvCheckPhase or
				// BhvPlayerDie sets the flag.
				initPhase = false;
				FlygunMoveToIdle (flygunMoveToIdleTime);
				ApplyPhaseSettings ();
				ActiveBullet (false);
				ActiveBulletHitPoints (false);

				if(phase == 0){
					body.PlayAnimation(ANIM_BEGIN, playCount:1);
					ShowFists (false);
					PlayBeginAudio();
				} else if(phase == 1){
					body.PlayAnimation(ANIM_TRANSITION_1, playCount:1);
					PlayChangePhaseAudio();
					FistsMoveBack ();
				} else if(phase == 2){
					body.PlayAnimation(ANIM_TRANSITION_2, playCount:1);
					PlayChangePhaseAudio();
					FistsMoveBack ();
				}
			});
			// Combat resumes only here: bullets come back on and the fists are fully healed or
			// revived and shown.
			bhv.OnStop (() => {
				ActiveBullet (true);
				ActiveBulletHitPoints (true);
				ReviveAllFists ();
				PlayIdleAnim ();
				ShowFists (true);
			});

			return bhv;
		}

		void ApplyPhaseSettings(){

		}


		/// <summary>
		/// First half of the head laser chain. OnFistHitGround arms headGunTrigger in phase 1. This
		/// charges for headChargeTime, then sets headGun.shooting, which is BhvHeadGunAttack's
		/// start condition. Cancelling the trigger keeps the charge from restarting on the next
		/// tick.
		/// </summary>
		Bhv BhvHeadGunCharge(){
			Bhv bhv = new Bhv ("Head Gun Charge");
			bhv.startCondition = headGunTrigger.IsTriigerOn;
			bhv.Duration (headChargeTime);
			bhv.OnStart (() => {
				chargeFX.SetActive (true);
			});
			bhv.OnStop (() => {
				chargeFX.SetActive (false);
				headGun.shooting = true;
				headGunTrigger.Cancel ();
				
			});
			return bhv;
		}

		Bhv BhvHeadGunAttack(){
			Quaternion endRotation = new Quaternion();
			// Rest pose captured at build time; each attack sweeps from it and restores it.
			TransformData headGunStartTr = new TransformData (headGun.transform);

			Bhv bhv = new Bhv ("Head Gun Attack");
			bhv.startCondition = () => {
				return  headGun.shooting;
			};
			bhv.Duration (headGunAttTime);
			bhv.OnStart (() => {
				// The sweep ends at 0 degrees when fist 0 was the attacker, otherwise at 180
				// degrees.
				float rZ = IsLeftFistAttack() ? 0 : 180;
				endRotation.eulerAngles = new Vector3(0, 0, rZ);
				headGun.gameObject.SetActive (true);
				headGun.shooting = true;
			});
			bhv.OnAct (()=>{
				headGun.transform.rotation = Quaternion.Lerp(
					headGunStartTr.rotation,
					endRotation,
					bhv.Completion);
			});
			bhv.OnStop (() => {
				headGun.transform.rotation = headGunStartTr.rotation;
				headGun.gameObject.SetActive (false);
				headGun.shooting = false;
				headGunTrigger.Cancel ();
			});

			return bhv;
		}

		/// <summary>
		/// Fist priority: hold while both are dead, then a short idle after revival, then single
		/// attacks in phases 0 and 1. In phase 2 it uses a dual strike when both fists are alive
		/// and no fist is casting, otherwise a single attack.
		/// </summary>
		BhvBase BhvFist(){
			BhvBase bhvFistAttFin = BhvBase.Parallel(BhvFistAttack());
			bhvFistAttFin.startCondition = () => {
				return phase < 2;
			};

			Bhv bhvFistRebirth = BhvFistAttack ();
			bhvFistRebirth.startCondition = () => {
				return !IsFistAttacking ();
			};
			bhvFistRebirth.stopCondition = bhvFistRebirth.startCondition;

			BhvBase bhvFistRandAtt = BhvBase.Preority (BhvDualStrike (), bhvFistRebirth);

			BhvBase bhv =BhvBase.Preority(
				BhvFistDie(),
				BhvFistIdle(),
				bhvFistAttFin,
				bhvFistRandAtt
			);
			return bhv;
		}

		Bhv BhvFistDie(){
			Bhv bhv = new Bhv ("All fists dead");
			bhv.startCondition = IsAllFistDead;
			bhv.stopCondition = HasAliveFist;
			bhv.OnStop (() => {
				// Starting the timer here makes BhvFistIdle add a fistIdleTime pause after any
				// fist comes back.
				fistIdleTimer.Start ();
			});

			return bhv;
		}

		Bhv BhvFistIdle(){
			Bhv bhv = new Bhv ("Fist idle");
			bhv.startCondition = fistIdleTimer.IsStart;
			bhv.stopCondition = fistIdleTimer.ReachTarget;

			bhv.OnAct (fistIdleTimer.Update);
			return bhv;
		}

		Bhv BhvFistAttack(){
			Bhv bhv = new Bhv ("Fist Attack");
			bhv.startCondition = () => {
				// Start and stop share one test. The behavior starts when no fist attack is
				// pending and runs until a fist callback or FistsMoveBack clears fistAttack again.
				return !fistAttack;
			};
			bhv.stopCondition = () => {
				return !fistAttack;
			};
			bhv.OnStart (()=> {
				UpdateAttackFist();
				var fist = fists [attackFistIndex];
				// Targets the player's transform rather than a snapshot of its position.
				fist.target.Set (player.transform);
				TriggerFistAttack (fist);
			});
			return bhv;
		}

		Bhv BhvDualStrike(){
			// Each lambda captures its own deltaX, declared inside the loop. With the player at
			// x=10, fist 0 aims at 8.2 and fist 1 at 11.8. There are only two targets, so the
			// OnStart loop below relies on there being at most two fists.
			Func<Vector3>[] targets = new Func<Vector3>[2];
			for(int i = 0; i < targets.Length; i ++){
				float deltaX = i == 1 ? -1.8f : 1.8f;
				targets [i] = () => {
					Vector3 v = player.transform.position;
					v.x -= deltaX;
					return v;
				};
			}
			Bhv bhv = new Bhv ("DualStrike");
			bhv.startCondition = () => {
				return IsAllFistAlive() && !IsFistAttacking ();
			};
			bhv.stopCondition = () => {
				return !IsFistAttacking ();
			};
			bhv.OnStart (() => {
				for(int i = 0; i < fists.Count; i ++){
					var fist = fists [i];
					fist.target.fPosition = targets [i];
					fist.gsRecoverToFallStart = true;
					fist.gsChargeTime = 0.7f;
					TriggerFistAttack (fist);
				}
			});
			return bhv;
		}

		void UpdateAttackFist(){
			if (phase == 0) {
				// Phase 0 alternates fists; later phases pick one at random.
				NextFist ();
			} else {
				RandomFist ();
			}
		}

		/// <summary>
		/// Advances with wrap to 0, then scans forward for a living fist without wrapping again.
		/// With two fists, index 0 and fist 1 dead: the index becomes 1, the scan finds nothing,
		/// and the index stays 1. TriggerFistAttack then returns without attacking.
		/// </summary>
		void NextFist(){
			attackFistIndex ++;
			if (!fists.IsLegalIndex (attackFistIndex)) {
				attackFistIndex = 0;
			}

			MobFirelordFist fist = null;
			for(int i = attackFistIndex; i < fists.Count; i ++){
				fist = fists [i];
				if (fist.IsAlive ()) {
					attackFistIndex = i;
					break;
				}
			}
		}

		void RandomFist(){
			// 50/50 pick between indices 0 and 1, switching to the other one if the pick is dead.
			attackFistIndex = UnityEngine.Random.value < 0.5f ? 0 : 1;
			if (fists [attackFistIndex].IsDead ()) {
				attackFistIndex = attackFistIndex == 0 ? 1 : 0;
			}
		}

		/// <summary>
		/// This and the other fist checks below read fists[0] and fists[1] directly, so they
		/// require at least two fists.
		/// </summary>
		bool IsFistAttacking(){
			return fists [0].gsCasting || fists [1].gsCasting;
		}

		void TriggerFistAttack(MobFirelordFist fist){
			// A dead or missing fist leaves fistAttack false, so BhvFistAttack stays free to start
			// again.
			if (fist == null || fist.IsDead ()) {
				return;
			}
			fist.groundSlamSpeed = groundSlamSpeed;
			fist.GroundSlam ();
			fistAttack = true;
		}

		/// <summary>
		/// Called by a fist when it lands. Only in phase 1 does a landing arm the head laser; every
		/// landing shakes the camera.
		/// </summary>
		public void OnFistHitGround(MobFirelordFist fist){
			if (phase == 1) {
				headGunTrigger.PutOn ();
			}
			camCtrl.Shake ();
		}

		public void OnFistAttackDone(MobFirelordFist fist){
			fistAttack = false;
		}

		public void OnFistDie(MobFirelordFist fist){
			// Frees the attack slot if the fist that died was the one attacking, so BhvFistAttack
			// can pick again.
			if (fist == fists [attackFistIndex]) {
				fistAttack = false;
			}
			// When the last fist falls, both get the longer 24 s revive delay and their timers
			// start. OnFistRevive puts the delay back to fistReviveTime.
			if (!fists.Any (f => f.IsAlive ())) {
				fists.ForEach (f => {
					f.reviveTimer.SetTarget (fistReviveTime + fistReviveTimeIncrease);
					f.reviveTimer.Start ();
				});
			}
		}

		public void OnFistRevive(MobFirelordFist fist){
			fist.reviveTimer.SetTarget (fistReviveTime);
		}

		bool HasAliveFist(){
			return fists [0].IsAlive () || fists [1].IsAlive ();
		}

		bool IsAllFistDead(){
			return fists [0].IsDead() && fists [1].IsDead();
		}

		bool IsAllFistAlive(){
			return fists [0].IsAlive() && fists [1].IsAlive();
		}

		/// <summary>
		/// Dead fists are revived; living ones are refilled to maxLife.
		/// </summary>
		void ReviveAllFists(){
			fists.ForEach (f => {
				if(f.IsDead()){
					f.Revive();
				} else {
					f.Life = f.maxLife;
				}
			});
		}

		void ShowFists(bool show){
			fists.ForEach (f=>{
				f.view.SetVisible(show);
			});
		}

		bool IsLeftFistAttack(){
			return attackFistIndex == 0;
		}

		bool IsRightFistAttack(){
			return attackFistIndex == 1;
		}

		void FistsMoveBack(){
			fists [0].LerpToStart (1);
			fists [1].LerpToStart (1);

			for(int i = 0; i < fists.Count; i ++){
				fists[i].view.transform.rotation = new Quaternion(0, 0, 0, 0);
			}
			Debug.Log (fists[0].view.transform.name);
			// Clears any pending attack so fist selection starts fresh after the fists return.
			fistAttack = false;
		}

		/// <summary>
		/// Its values index flygunAttKeeps and flygunAttAngles, so declaration order matters.
		/// </summary>
		enum FlygunDir{
			Left,
			Right,
			Up,
			Down
		}
			
		/// <summary>
		/// Exactly one phase branch is eligible at a time, based on phase.
		/// </summary>
		BhvBase BhvFlygun(){
			var bhv_p0 = BhvFlygunP0 ();
			var bhv_p1 = BhvFlygunP1 ();
			var bhv_p2 = BhvFlygunP2 ();

			bhv_p0.startCondition = () => {return phase == 0;};
			bhv_p1.startCondition = () => {return phase == 1;};
			bhv_p2.startCondition = () =>{ return phase == 2;};

			var bhv = BhvBase.Preority (bhv_p0, bhv_p1, bhv_p2);
			return bhv;
		}

		Bhv BhvFlygunIdle(){
			Bhv bhv = new Bhv ("Flygun Stop");
			bhv.startCondition = HasAliveFist;
			bhv.stopCondition = IsAllFistDead;
			bhv.OnStart (() => {
				FlygunMoveToIdle (-1);
			});
			return bhv;
		}

		/// <summary>
		/// Holds while any fist lives and zeroes the volley counter once on start, so each full
		/// fist wipe allows three new P0 volleys.
		/// </summary>
		Bhv BhvReFlygunAttackIndex(){
			Bhv bhv = new Bhv ("ReStart FlygunAttackIndex");
			bhv.startCondition = HasAliveFist;
			bhv.stopCondition = IsAllFistDead;
			bhv.OnStart (() => {
				flygunAtkIndex = 0;
			});
			return bhv;
		}

		/// <summary>
		/// Once three volleys are done, the guns return to idle and stay there until a fist revives
		/// and the counter resets.
		/// </summary>
		Bhv BhvFlygunReStart(){
			Bhv bhv = new Bhv ("FlyGun ReStart");
			bhv.startCondition = FlygunAttackEnd;
			bhv.OnStart (() => {
				FlygunMoveToIdle (-1);
				Debug.Log ("Fucking Attack ReStart");
			});
			return bhv;
		}

		BhvBase BhvFlygunP0(){
			BhvBase bhv = BhvBase.Preority (
				BhvReFlygunAttackIndex (),
				BhvFlygunReStart (),
				BhvFlygunAttackP0 ()
			);
			return bhv;
		}

		/// <summary>
		/// One P0 volley: picks an attack group other than the last one, sends flygun i to the
		/// group's child i, and stops when flygun 0 finishes casting. The loop is bounded by both
		/// the gun count and the group's child count.
		/// </summary>
		Bhv BhvFlygunAttackP0(){
			Bhv bhv = new Bhv ("Flygun Attack P0");
			bhv.startCondition = FlygunAttackStart;
			bhv.stopCondition = () => {
				return !flyguns[0].attack0.casting;
			};
			bhv.OnStart (() => {
				SetRandomFlygunAttackGroup();
				var attackGroup = GetFlygunAttackGroup();
				for(int i = 0; i < flyguns.Count && i < attackGroup.childCount; i ++){
					var flygun = flyguns [i];
					flygun.attack0.casting = true;
					flygun.attack0.moveTarget.Set (attackGroup.GetChild(i));
					flygun.attack0.moveTime = flygunP0Att.moveTime;
					flygun.attack0.hintTime = flygunP0Att.hintTime;
					flygun.attack0.attackTime = flygunP0Att.attackTime;
				}
			});
			bhv.OnStop (() => {
				flygunAtkIndex ++;
				Debug.Log("Fucking Attack:"+flygunAtkIndex);
			});
			return bhv;
		}

		/// <summary>
		/// While any fist lives, the guns stay idle. Otherwise guns 0 and 1 flank the player, while
		/// gun 2 then gun 3 take turns tracing the player.
		/// </summary>
		BhvBase BhvFlygunP1(){
			BhvBase bhv = BhvBase.Preority(
				BhvFlygunIdle(),
				BhvBase.Parallel(
					BhvFlygunP1_0(),
					BhvBase.Sequence(
						BhvFlygunTraceAttack(2, FlygunDir.Right),
						BhvFlygunTraceAttack(3, FlygunDir.Left)
					)
				)
			);
			return bhv;
		}

		Bhv BhvFlygunP1_0(){
			var playerTr = player.transform;
			// Height captured at build time from flygun 0, which is still at its spawn point in
			// Start.
			var ypos = flyguns [0].transform.position.y;
			var rotate = Quaternion.Euler (0, 0, 180);
			Func<Quaternion> fRotate = () => {return rotate;};

			FTransform[] gunTrs = new FTransform[2];
			for(int i = 0; i < gunTrs.Length; i ++){
				gunTrs [i] = new FTransform ();
				gunTrs [i].fRotation = fRotate;
			}
			// The flanking points follow the player: 6 units to each side at the fixed height,
			// both rotated 180 degrees.
			gunTrs [0].fPosition = () => {
				return new Vector3 (playerTr.position.x - 6, ypos, 0);
			};
			gunTrs [1].fPosition = () => {
				return new Vector3 (playerTr.position.x + 6, ypos, 0);
			};

			Bhv bhv = new Bhv ("Flygun Attack P1_0");
			bhv.Duration (flygunMoveBackTime);
			bhv.OnStart (() => {
				for(int i = 0; i < 2; i ++){
					flyguns[i].attack0.casting = true;
					flyguns[i].attack0.moveTarget.fPosition = gunTrs[i].fPosition;
					flyguns[i].attack0.moveTarget.fRotation = gunTrs[i].fRotation;
					flyguns[i].attack0.SetTime(flygunP1Att0);
				}
			});
			return bhv;
		}

		/// <summary>
		/// Keeps a flygun at a fixed offset from the player. Right gives (-4, 1.2) at -90 degrees
		/// and Left gives (4, 1.2) at 90 degrees. Down gives (0, 7) at 180 degrees and Up gives (0,
		/// -7) at 0 degrees. For example, Right with the player at (10,0) aims from (6,1.2).
		/// </summary>
		Bhv BhvFlygunTraceAttack(int flyGunIndex, FlygunDir dir){
			var flygun = flyguns [flyGunIndex];

			float xKeep = 0, yKeep = 0;
			float angle = flygunAttAngles [(int)dir];
			if(dir == FlygunDir.Left || dir == FlygunDir.Right){
				xKeep = flygunAttKeeps [(int)dir];
				yKeep = 1.2f;
			} else {
				yKeep = flygunAttKeeps [(int)dir];			
			}

			// These shared timings are written on every call, so all trace attacks use 0.5 s move,
			// 1 s hint and 3 s attack.
			flygunP1Att1.moveTime = 0.5f;
			flygunP1Att1.hintTime = 1f;
			flygunP1Att1.attackTime = 3f;

			Func<Vector3> fPos = () => {
				Vector3 v = player.transform.position;
				v.x = player.transform.position.x + xKeep;
				v.y = player.transform.position.y + yKeep;
				return v;
			};

			Quaternion rot = new Quaternion();
			rot.eulerAngles = new Vector3(0,0,angle);
			Func<Quaternion> fRot = () => {
				return rot;
			};

			Bhv bhv = new Bhv ("Flygun Attack P1_1");
			bhv.startCondition = () => {
				// A gun joins only when it is not casting and its own CanCast allows it; the
				// behavior then lasts 2.5 s.
				return !flygun.attack0.casting && flygun.CanCast();
			};
			bhv.Duration (2.5f);
			bhv.OnStart (() => {
				flygun.attack0.casting = true;
				flygun.attack0.moveTarget.fPosition = fPos;
				flygun.attack0.moveTarget.fRotation = fRot;
				flygun.attack0.SetTime(flygunP1Att1);
			});
			return bhv;
		}


		BhvBase BhvFlygunP2(){
			BhvBase bhv2 = BhvBase.Preority (
				BhvFlygunP2_0 (),
				BhvFlygunP2_1 ()
			);
			return bhv2;
		}

		Bhv BhvFlygunP2_0(){
			flygunP2Att0 = new MobFirelordFlygun.Attack0 ();
			flygunP2Att0.moveTime = flygunMoveBackTime;
			flygunP2Att0.hintTime = 2f;
			flygunP2Att0.attackTime = 3f;

			// One x range per flygun, relative to the boss, so this branch relies on having at
			// most four flyguns.
			float[,] xRanges = {
				{-15f, -5f}, 
				{-7f, 5f},
				{-5f, 7f},
				{5f, 15f}
			};
			Vector3[] pos = new Vector3[flyguns.Count];
			Func<Vector3>[] fPos = new Func<Vector3>[pos.Length];
			for(int i = 0; i < pos.Length; i ++){
				pos[i] = new Vector3(UnityEngine.Random.value * 10,
				                     transform.position.y + 2,
				                     0);
				int index = i;
				// The copied index makes each closure read its own pos slot when evaluated.
				// Because of that, the x randomized in OnStart takes effect even though fPos is
				// assigned first.
				fPos [i] = () => {
					return pos[index];
				};
			}

			Quaternion rotate = Quaternion.Euler (0, 0, 180);
			Func<Quaternion> fRot = () => {return rotate;};

			Bhv bhv = new Bhv ("Flygun Attack P2_0");
			bhv.startCondition = HasAliveFist;
			bhv.stopCondition = () => {
				return IsAllFistDead () || !flyguns [0].attack0.casting;
			};
			bhv.OnStart (() => {
				for (int i = 0; i < flyguns.Count; i++) {
					var flygun = flyguns [i];
					flygun.attack0.casting = true;
					flygun.attack0.moveTarget.fPosition = fPos[i];
					flygun.attack0.moveTarget.fRotation = fRot;
					flygun.attack0.SetTime(flygunP2Att0);

					float x = transform.position.x;
					// With the boss at x=0, gun 0 lands between -15 and -5 and gun 3 between 5 and
					// 15, at the boss's height plus 2.
					pos [i].x = UnityEngine.Random.Range (x + xRanges [i,0], x + xRanges [i,1]);
				}
			});

			bhv.OnStop (() => {
				if(IsAllFistDead()){
					FlygunMoveToIdle(-1);
				}
			});
			return bhv;
		}

		/// <summary>
		/// Listed after P2_0, so it acts when that branch's start condition fails. Each pair copies
		/// its first gun's start condition, so the pair waits until that gun is free.
		/// </summary>
		BhvBase BhvFlygunP2_1 (){
			Bhv gun0Right = BhvFlygunTraceAttack (0, FlygunDir.Right);
			Bhv gun1Down = BhvFlygunTraceAttack (1, FlygunDir.Down);
			Bhv gun2Left = BhvFlygunTraceAttack (2, FlygunDir.Left);
			Bhv gun3Down = BhvFlygunTraceAttack (3, FlygunDir.Down);

			var firstPair = BhvBase.Parallel (gun0Right, gun1Down);
			firstPair.startCondition = gun0Right.startCondition;
			var secondPair = BhvBase.Parallel (gun2Left, gun3Down);
			secondPair.startCondition = gun2Left.startCondition;

			return BhvBase.Sequence (firstPair, secondPair);
		}

		Transform GetFlygunAttackGroup(){
			return flygunAttackGroups [flygunAttGroup];
		}

		void SetRandomFlygunAttackGroup(){
			int attGCount = this.flygunAttackGroups.Length;
			int index_min = 0;
			int index_max = attGCount - 1;

			// Picks an int from 0 to 3 (the upper bound is exclusive). A repeat of the last group
			// steps one way with wrap-around: a previous group of 3, rolled 3 and stepped +1,
			// becomes 4 and wraps to 0.
			int attackGroup = UnityEngine.Random.Range (index_min, attGCount);
			if (attackGroup == flygunAttGroup) {
				attackGroup += UnityEngine.Random.value > 0.5f ? 1 : -1; 
				if (attackGroup < index_min) {
					attackGroup = index_max;
				} else if (attackGroup > index_max) {
					attackGroup = index_min;
				}
			}
			flygunAttGroup = attackGroup;
		}

		void FlygunMoveToSleep(float time = -1){
			// -1 means use the sleep time (1 s).
			if (time == -1) {
				time = flygunMoveToSleepTime;
			}
			for(int i = 0; i < flyguns.Count; i ++){
				flyguns [i].LerpTo (flygunSleepPos [i].fPosition, flygunSleepPos [i].fRotation, time);
			}
		}

		void FlygunMoveToIdle(float time = -1){
			// -1 means use flygunMoveBackTime (1.5 s), not flygunMoveToIdleTime.
			if (time == -1) {
				time = flygunMoveBackTime;
			}
			for(int i = 0; i < flyguns.Count; i ++){
				flyguns [i].LerpTo (flygunIdlePos [i].fPosition, flygunIdlePos [i].fRotation, time);
			}
		}

		bool FlygunAttackEnd(){
			return flygunAtkIndex >= 3;
		}
		bool FlygunAttackStart(){
			return IsAllFistDead () && flygunAtkIndex < 3;
		}

		#region About Sound Feedback
		/// <summary>
		/// Cast to int to index audioCtrl.clips, so Begin, ChangePhase, Anger and Die must match
		/// clip slots 0 to 3.
		/// </summary>
		enum FxAudio{ Begin, ChangePhase, Anger, Die };

		void PlayBeginAudio() { PlayFxAudio (FxAudio.Begin); }
		void PlayChangePhaseAudio() { PlayFxAudio (FxAudio.ChangePhase); }
		void PlayAngerAudio() { PlayFxAudio (FxAudio.Anger); }
		void PlayDieAudio() { PlayFxAudio (FxAudio.Die); }

        void PlayBossExclusiveBGM()
        {
            // Loaded by name from a Resources folder, once per fight, through BhvCheckPhase's
            // oncePlayBGM guard.
            AudioClip newBGM = Resources.Load<AudioClip>(AUIDO_BOSS_BGM);
            LevelCtrl.ReplaceBGM(newBGM);
        }

        AudioClip GetFxAudioClip(FxAudio fxAudio) 
        {
            return audioCtrl.clips [(int)fxAudio];
        }
		void PlayFxAudio(FxAudio fxAudio){
			Debug.Log ("Play" + GetFxAudioClip (fxAudio));
			audioCtrl.PlayOneShot (GetFxAudioClip (fxAudio), null);
		}

		#endregion


	}
}
