/*
 * Runs one level's play session: it indexes the level's collectables, opens the gate once every
 * diamond is owned, moves the camera to the opened gate, and finishes the level when the player
 * stands in it. Awake loads the shared audio clips and the checkpoint prefab. Start gathers
 * diamonds and keys, finds the gate, places the first checkpoint, shows the gameplay menu and
 * builds the behaviour root. Update then polls for player death and for the gate condition, and
 * ticks the root every frame. When the player is in the open gate, the complete behaviour saves
 * progress, calls Complete after one second, and Complete destroys the level.
 */
using System;
using System.Collections.Generic;
using BehaviorTree;
using GameBasic;
using UnityEngine;

namespace Jalderio
{
	public class LevelCtrl : MonoBehaviour
	{
		/// <summary>
		/// Prefix that InitAudio joins with the world index to name the environment audio prefab.
		/// </summary>
		public const string ENV_AUDIO = "EnvAudio_A";
		
		private AudioClip startAudio;
		private AudioClip failedAudio;
		private AudioClip completeAudio;

		/// <summary>
		/// Static, so it is shared by every LevelCtrl. It is set only when InitAudio finds a
		/// prefab, and ReplaceBGM and StopBGM use it.
		/// </summary>
		private static AudioSource envAudio;

		public Level level;
		/// <summary>
		/// Assigned in Start, not Awake, so it is not set before this controller's Start has run.
		/// </summary>
		public static LevelCtrl instance;

		public LevelManager levelManager { get; set; }

		private GameObject worldRoot;
		[HideInInspector]
		public LevelGate gate;
		[HideInInspector]
		public Creature gateKeeper;
		
		/// <summary>
		/// Static prefab cache. Awake loads it only while it is still null.
		/// </summary>
		public static CheckPoint checkPointPrefab;
		private CheckPoint checkPoint;

		[HideInInspector]
		public List<PickableItem> diamonds = new List<PickableItem>();
		[HideInInspector]
		public List<PickableItem> keys = new List<PickableItem>();
		
		/// <summary>
		/// Counts diamond pick events reported to OnItemPicked; the gate check uses the owned flags
		/// instead.
		/// </summary>
		private int pickedDiamondCount;
		
		private Player player;
		private CamControl camCtrl;

		/// <summary>
		/// OpenGate sets this request flag; BhvCamTraceGate starts on it and clears it in OnStart,
		/// so each opening moves the camera once.
		/// </summary>
		private bool moveCamToGate;

		/// <summary>
		/// The behaviour root, filled at the end of Start and ticked in Update.
		/// </summary>
		private BhvBase root = BhvBase.Root();
		public Jalderio.UI.UIGamePlayMenu gamePlayMenu;

		/// <summary>
		/// Used with TrueForAll to test whether every diamond is owned.
		/// </summary>
		private Predicate<PickableItem> itemOwened = ( i) => i.owned;

		private void Awake()
		{
			startAudio   = Resources.Load<AudioClip>("Audio_LevelStart");
			failedAudio  = Resources.Load<AudioClip>("Audio_LevelFailure");
			completeAudio= Resources.Load<AudioClip>("Audio_LevelComplete");
			if ( checkPointPrefab==null )
				checkPointPrefab = Resources.Load<CheckPoint>("CheckPoint/CheckPoint");
		}

		private void Start()
		{
			worldRoot = GameMain.instance.worldRoot;
			player = GameMain.instance.player;
			camCtrl = GameMain.instance.camCtrl;
			instance = this;
		
			diamonds.Clear();
			keys.Clear();
			
			foreach ( var item in GameObject.FindGameObjectsWithTag("Collectable") )
			{
				var pickableItem = item.GetComponent<PickableItem>();
				
				switch ( pickableItem.type )
				{
					case PickableItem.Type.Diamond:
		
						// The index is the item's position among diamonds in the order
						// FindGameObjectsWithTag returns them; the third diamond found gets index
						// 2.
						pickableItem.index = diamonds.Count;
						diamonds.Add(pickableItem);
						break;
		
					case PickableItem.Type.Key:
						
						pickableItem.index = keys.Count;
						pickableItem.SetViewPrefabBossKey(level);
						keys.Add(pickableItem);
						// Keys already picked in saved data stay in the list, so later indices
						// still match saved data, but are hidden.
						if ( level.data.IsKeyPicked(pickableItem.index) )
							item.SetActive(false);
						break;
				}
				
				// Every collectable gets the pick listener, whatever its type.
				pickableItem.AddOnPickListener(OnItemPicked);
			}
			
			{
				var gateObj = GameObject.FindGameObjectWithTag("LevelGate");
				if ( gateObj!=null )
					gate = gateObj.GetComponent<LevelGate>();
				
			}

			if ( player!=null )
			{
				// The first checkpoint is the player's start position; later diamond picks move
				// it.
				SaveCheckPoint(player.startPosition);
				camCtrl.trace.target = GameMain.instance.player.transform;
			}
			
			gamePlayMenu = UI.UIMain.instance.mainCanvas.ShowGamePlayMenu(true);
			gamePlayMenu.SetLevel(level);

			InitAudio();

			// The root holds two children: the level-complete behaviour wrapped in a sequence, and
			// the camera sequence.
			root.Add(BhvBase.Sequence(BhvLevelComplete()));
			root.Add(BhvCamera());
		}

		private void Update()
		{
			// Checked every frame; ShowPlayerDieUI guards against reopening the panel and
			// replaying the audio.
			if ( player!=null && player.IsDead() && !player.CanRevive() )
				ShowPlayerDieUI();

			CheckLevelComplete();

			root.Update();
		}

		private void CheckLevelComplete()
		{
			if (gate == null) return;

			if ( gate.IsOpened() )
			{
				if (gate != null && gate.IsPlayerInside())
				{
				}
			}
			else
			{
				// Boss levels never open the gate from diamonds; only a direct OpenGate call opens
				// it there.
				if ( level.info.isBoss )
					return ;
				// TrueForAll returns true for an empty list, so a level with no diamonds opens its
				// gate on the first frame.
				if ( diamonds.TrueForAll(itemOwened) )
					OpenGate();
			}
		}

		public void OpenGate()
		{
			// Acts only while the gate is closed, so repeated calls do not restart the camera
			// move.
			if ( gate!=null && gate.IsOpened()==false )
			{
				gate.Open();
				MoveCamToGate();
			}
		}

		private void MoveCamToGate()
		{
			moveCamToGate = true;
		}

		private BhvBase BhvCamera()
		{
			// The camera first follows the gate until it is close, then holds there for a second.
			return BhvBase.Sequence(
				BhvCamTraceGate()
				,BhvCamWait()
			);
		}

		private Bhv BhvLevelComplete()
		{
			var bhv = new Bhv("Level Complete");
			// Polled by the behaviour; it fires once the player has touched the gate's trigger.
			bhv.startCondition = () => { return gate!=null && gate.IsPlayerInside(); };
			// After one second the behaviour stops and OnStop runs Complete.
			bhv.Duration(1f);

			bhv.OnStart( ()=>{
				player.gameObject.SetActive(false);
				
				var obj = GameObject.Instantiate(gate.view.otherPrefab[0]);
				obj.transform.position=player.transform.position;
			
				// Checked before Complete increments data.complete, so only the first clear of a
				// non-reward level raises the world's completion count.
				if ( level.data.IsComplete()==false && GameResInfo.instance.IsRewardLevel(level.info.id)==false )
					UserData.instance.levelCompleteCount[level.info.worldIndex]++;
				
				if ( level.info.isBoss && level.data.IsComplete()==false )
				{

					// The boss's skill is numbered one above its world index; world 0 unlocks
					// skill 1.
					UserData.instance.unlockedSkill.Add(level.info.worldIndex+1);
					Debug.Log("UnlockSkill:"+(level.info.worldIndex+1));
				}
			
				UserData.instance.SaveAsync();
			});
		
			bhv.OnStop(Complete);
			
			return bhv;
		}
		
		private Bhv BhvCamTraceGate()
		{
			var bhv = new Bhv("Camera to gate");
			bhv.startCondition = () =>
			{
				return moveCamToGate;
			};
			// Stops once the squared gap is under 0.1, that is, the camera is within about 0.32
			// units of the gate.
			bhv.stopCondition = () => { return camCtrl.trace.Difference().sqrMagnitude<0.1f; };
			
			// Uses the unscaled timer, so the move keeps counting even when game time is scaled.
			bhv.Duration(1f, TimeFunc.unscaledTimer);
			
			bhv.OnStart(()=>{
				moveCamToGate = false;
				camCtrl.trace.target = gate.transform;
				camCtrl.LockTraceTarget(true);
			});

			return bhv;
		}

		private Bhv BhvCamWait()
		{
			var bhv = new Bhv("Camera at gate");
			bhv.Duration(1f, TimeFunc.unscaledTimer);

			// Hands the camera back to the player and unpauses the game.
			bhv.OnStop(()=>{
				camCtrl.trace.target = player.transform;
				camCtrl.LockTraceTarget(false);
				GameMain.instance.Paused = false;
			});
			
			return bhv;
		}

		private void Complete()
		{
			// Skips completion while the manager is loading.
			if ( levelManager.IsLoading )
				return ;
			
			checkPoint.Save();

			level.data.complete += 1;
			
			// completeTime keeps the best time, with 0 meaning none yet. With a best of 42 s, a 35
			// s run stores 35 and a 50 s run keeps 42.
			if ( level.data.completeTime==0 )
				level.data.completeTime = Time.timeSinceLevelLoad;
			else
				level.data.completeTime = Mathf.Clamp(Time.timeSinceLevelLoad, 0, level.data.completeTime);

			if ( level.info.isChallenge )
			{
				UserData.instance.SetTotalTime(level.info.worldIndex);
			}

			checkPoint.ApplyDataTo(level.data, level.info);

			// Runs after complete has been incremented, so LevelReward sees a first clear as
			// complete equal to 1.
			CheckUnlockLevel();

			CompleteReward();
			
			ShowCompleteUI();

			AudioManager.instance.StopBGM();
			PlayCompleteAudio();
			
			// Destroys the world, the player and this controller, so nothing of the level may be
			// used after this call.
			levelManager.LevelComplete();

			Close();
		}

		private void CheckUnlockLevel()
		{
			var gameResInfo = GameResInfo.instance;

			// A challenge clear unlocks the boss level once every boss key of the world is picked.
			// A normal clear unlocks its challenge level and the next level, unless that level is
			// a boss or this one is a reward level.
			if ( level.info.isChallenge )
			{
				UserData.instance.UpdatePickedBossKey();
				
				int maxKeyCount = gameResInfo.GetBossKeyCount(level.info.worldIndex);
				int pickedKeyCount = UserData.instance.PickedBossKeyCount(level.info.worldIndex);

				if ( pickedKeyCount >= maxKeyCount )
					Unlock(gameResInfo.GetBossLevelInfo(level.info.worldIndex));
			}
			else
			{
				Unlock(gameResInfo.GetLevelInfoChallenge(level.info.id));
				
				var next = gameResInfo.GetNextLevelInfo(level.info);
				if ( next!=null && next.isBoss==false && GameResInfo.instance.IsRewardLevel(level.info.id) == false )
					Unlock(next);
			}
		}

		private void Unlock(LevelInfo levelInfo)
		{
			if ( levelInfo==null )
				return ;
			var data = UserData.instance.GetLevelData(levelInfo.id);
			// Does nothing when no data exists or the level is already unlocked.
			if ( data!=null && data.unlock!=true )
			{
				data.unlock = true;
				Debug.Log("Unlock: "+levelInfo.id);
			}
		}

		private void CompleteReward()
		{
			if ( level.info.isBoss && level.data.completeTime == 1 )
			{
				var skillId = PlayerSkillRes.GetSkillId(level.info.worldIndex);
				if ( skillId != -1 )
					UserData.instance.unlockedSkill.Add(skillId);
			}
			
			level.reward = LevelReward.CalcReward(level);
		}
		
		public void Close()
		{
			if ( worldRoot != null )
				Destroy(worldRoot);
			if ( player!=null )
				Destroy(player.gameObject);
			Destroy( gameObject );
		}

		private void OnDestroy()
		{
			// Clears the menu's level reference when this controller goes away.
			gamePlayMenu.SetLevel(null);
		}

		public int GetDiamondCount()
		{
			return diamonds.Count;
		}
		
		public int GetPickedDiamondCount()
		{
			return pickedDiamondCount;
		}

		public CheckPoint GetCheckPoint()
		{
			return this.checkPoint;
		}

		void SaveCheckPoint(Vector3 location)
		{
			// Created lazily and then reused; it is parented to this object, so it is destroyed
			// with the controller.
			if ( checkPoint==null )
				checkPoint = GameObject.Instantiate(checkPointPrefab);
			checkPoint.transform.SetParent(transform);
			checkPoint.transform.position = location;
			checkPoint.Save();
		}

		private void OnItemPicked(PickableItem item)
		{
			var owner = item.GetOwener().GetGameObject();

			if ( item.type == PickableItem.Type.Diamond )
			{
				SaveCheckPoint(item.transform.position);
				
				pickedDiamondCount++;
				gamePlayMenu.PickedItem(item);
			}
			else if ( item.type == PickableItem.Type.Key && owner.tag == "Player" ) 
			{
				gamePlayMenu.PickedItem(item);
			}
		}

		public bool PickedBossKey()
		{
			// Reports true when the current checkpoint holds at least one boss key.
			return GetCheckPoint().bossKeys.Count > 0;
		}
		
		public int GetPickedBossKeyCount()
		{
			return level.data.pickedKeysMask+player.keyPicked.Count;
		}

		private void ShowCompleteUI()
		{
			if ( gamePlayMenu!=null )
				gamePlayMenu.ShowLevelCompletePanel();
		}
		
		private void ShowPlayerDieUI()
		{
			if ( gamePlayMenu!=null && gamePlayMenu.pdPanel.gameObject.activeSelf==false )
			{
				gamePlayMenu.ShowPlayerDiePanel();
				PlayFailedAudio();
			}
		}

		private void InitAudio()  //Load associated environment audio (example: EnvAudio_A1.prefab)
		{
			GameObject envAudioObj = Resources.Load((ENV_AUDIO + level.info.worldIndex)) as GameObject;
			// If no prefab exists for the world, envAudio keeps its earlier value.
			if (envAudioObj != null)
				envAudio = GameObject.Instantiate(envAudioObj, GameMain.instance.worldRoot.transform).GetComponent<AudioSource>();      
		}

		private void PlayStartAudio()
		{
			AudioManager.instance.PlaySoundFx(startAudio);
		}

		private void PlayFailedAudio()
		{
			AudioManager.instance.PlaySoundFx(failedAudio);
		}

		private void PlayCompleteAudio()
		{
			AudioManager.instance.PlaySoundFx(completeAudio);
		}

		/// <summary>
		/// Static and depends on an earlier InitAudio having found a prefab.
		/// </summary>
		public static void ReplaceBGM(AudioClip audioClip)
		{
			envAudio.clip = audioClip;
			envAudio.Play();
		}

        public static void StopBGM()
        {
			envAudio.Stop();
		}
    }
}
