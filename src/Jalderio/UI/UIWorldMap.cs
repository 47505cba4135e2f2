/*
 * Builds one world map's level buttons from its own children: each child's name is a level id used
 * to look up the normal, challenge and reward levels. From those it spawns a boss or normal
 * button, plus a reward button under the child's first grandchild. Each button is wrapped in a
 * ClickHandler that wires clicks to entering a level or opening a difficulty popup, and the map
 * records in displayLevel whose popup is open. OnEnable refreshes sprites, effects and
 * clickability from saved progress. Entering a level costs one energy, and reward levels first
 * play a video ad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameBasic.UI;
using GameBasic;

namespace Jalderio.UI
{
	public class UIWorldMap : MonoBehaviour
	{
		public static string RES_LevelBtn_Path				= "Menu/UI_WorldMap_LevelBtn";
		public static string RES_LevelBtnoff_Path			= "UI_Map_Coordinates_Off_Main";
		public static string RES_LevelBtnOn_Path			= "UI_Map_Coordinates_On";
		public static string RES_LevelBtnLock_Path			= "UI_Map_Coordinates_Lock";
		public static string RES_RewardLevelImage_On_Path	= "UI_Map_RewardLevelImage_On";
		public static string RES_RewardLevelImage_Off_Path	= "UI_Map_RewardLevelImage_Off";

		public static string RES_BossLevelBtn_Path	= "Menu/UI_WorldMap_BossLevelBtn";
		public static string RES_BossLevelImg_Path	= "UI_Map_";
		public static string RES_BossLevelChai_Path	= "UI_Map_Chain";
		public static string RES_BossLevelUnlock_Path= "UI_Map_Unlock_";

		public static string RES_LevelDiff_Path		= "Menu/UI_WorldMap_LevelDifficulty";
		public static string RES_NoEnergyTips_Path	= "Menu/UI_NoEnergyTips";

		public static string REWARD_LEVEL_SUFFIX	= "reward";

		/// <summary>
		/// Handler whose popup is open, or null; OnLevelItemClicked sets it and ClickHandler.Close
		/// clears it, so repeat clicks on the same button are ignored.
		/// </summary>
		private ClickHandler displayLevel;
		public UIWorldPanel worldPanel{ get; set; }

		#region Object Reference
		/// <summary>
		/// One handler per spawned button, reward buttons included, so UpdateLevelLock can refresh
		/// all of them.
		/// </summary>
		private List<ClickHandler> levelClicks;

		[Header("Prefabs")]
		public UIClickableItem pfLevelButton;
		public UIClickableItem pfBossLevelButton;
		public UILevelDifficulty pfLevelDifficultyPop;
		public UINoEnergyTips pfUINoEnergyTips;
		#endregion
		private void Awake()
		{
			if(pfLevelButton == null)
			{
				this.pfLevelButton = Resources.Load<UIClickableItem>(RES_LevelBtn_Path);
			}
			if(this.pfBossLevelButton == null)
			{
				this.pfBossLevelButton = Resources.Load<UIClickableItem>(RES_BossLevelBtn_Path);
			}
			if(this.pfUINoEnergyTips == null)
			{
				this.pfUINoEnergyTips = Resources.Load<UINoEnergyTips>(RES_NoEnergyTips_Path);
			}
			// Unlike the other prefabs, the difficulty popup is always reloaded from Resources,
			// replacing any inspector value.
			this.pfLevelDifficultyPop = Resources.Load<UILevelDifficulty>(RES_LevelDiff_Path);
			this.levelClicks = new List<ClickHandler>();
			for(int i = 0; i < this.transform.childCount; i ++)
			{
				// Every direct child must be a RectTransform whose name is a key in
				// LevelManager.instance.levels; otherwise the cast or the dictionary lookup
				// throws.
				RectTransform child 	= (RectTransform)this.transform.GetChild(i);
				RectTransform childChild= null;

				if(child.childCount != 0)
				{
					// The first grandchild, if present, is where a reward button is placed.
					childChild 			= (RectTransform)child.GetChild(0);
				}
				string name = child.name;
				// Challenge and reward info may be null, giving null cLevel and rLevel; only the
				// normal info is required.
				LevelInfo nInfo	= GameResInfo.instance.GetLevelInfo(name);
				LevelInfo cInfo	= GameResInfo.instance.GetLevelInfoChallenge(name);
				LevelInfo rInfo = GameResInfo.instance.GetLevelInfoReward(name);

				Level nLevel	= LevelManager.instance.levels[name];
				Level cLevel	= cInfo != null ? LevelManager.instance.levels[cInfo.id] : null;
				Level rLevel	= rInfo != null ? LevelManager.instance.levels[rInfo.id] : null;
				
				UIClickableItem clItem = null;

				if(nInfo.isBoss)
				{
					clItem = Instantiate(pfBossLevelButton, child);

					// Boss sprites are found by appending the child name to a prefix, e.g. a child
					// "W1_10" loads "UI_Map_W1_10" and "UI_Map_Unlock_W1_10".
					clItem.transform.GetComponent<Image>().sprite = Resources.Load<Sprite>(RES_BossLevelImg_Path + name);

					clItem.chainBg.sprite	= Resources.Load<Sprite>(RES_BossLevelChai_Path);
					clItem.unlockBg.sprite	= Resources.Load<Sprite>(RES_BossLevelUnlock_Path + name);
				}
				else
				{
					clItem = Instantiate(this.pfLevelButton, child);

					// A reward button is added only when reward info exists and the child has a
					// grandchild to hold it; it shares index i and the same three levels as the
					// main button.
					if(rLevel != null && childChild != null)
					{
						UIClickableItem rClItem = Instantiate(this.pfLevelButton, childChild);
						rClItem.id = i; 
						// The handler and UpdateLevelLock pass this transform name to
						// IsRewardLevel to tell the reward button apart from the main one.
						rClItem.name = "Btn_" + name + "reward";
						this.levelClicks.Add(new ClickHandler(this, rClItem, nLevel, cLevel, rLevel));
					}
				}

				clItem.id = i; 
				clItem.name = "Btn_" + name;
				this.levelClicks.Add(new ClickHandler(this, clItem, nLevel, cLevel, rLevel));
			}
		}

		/// <summary>
		/// Runs after Awake and again on every reactivation, so lock state reflects progress made
		/// while the map was hidden.
		/// </summary>
		private void OnEnable()
		{
			UpdateLevelLock();
		}

		private void UpdateLevelLock() 
		{
			if (this.levelClicks != null)
			{
				for (int i = 0; i < this.levelClicks.Count; i++)
				{
					ClickHandler itemClick = this.levelClicks[i];
					if(itemClick.nLevel.info.isBoss)
					{
						// Boss buttons are clickable only once unlocked; the label shows picked
						// keys over the world's key count, e.g. "2/3".
						itemClick.uiItem.btn.enabled = itemClick.nLevel.data.unlock;
						itemClick.uiItem.bossKeyCount.text = string.Format("{0}/{1}", UserData.instance.PickedBossKeyCount(itemClick.nLevel.info.worldIndex), GameResInfo.instance.bossKeyCounts[itemClick.nLevel.info.worldIndex]);
						if (itemClick.nLevel.data.unlock)
						{
							itemClick.uiItem.unlockBg.gameObject.SetActive(true);
							itemClick.uiItem.timeTarget		= 3;
							itemClick.uiItem.bossLevelBtnEffect= true;
						}
						if(itemClick.nLevel.data.IsComplete())
						{
							itemClick.uiItem.chainBg.gameObject.SetActive(false);
						}	
					}
					else
					{
						//Photo off
						itemClick.uiItem.mainImage.sprite			= Resources.Load<Sprite>(RES_LevelBtnoff_Path);

						itemClick.uiItem.ShowLevelBtnEffect(true);
					
						// Reward buttons stay hidden until their normal level is unlocked.
						if(itemClick.rLevel != null && GameResInfo.instance.IsRewardLevel(itemClick.uiItem.transform.name))
						{
							itemClick.uiItem.gameObject.SetActive(itemClick.nLevel.data.unlock);
							itemClick.uiItem.mainImage.sprite				= Resources.Load<Sprite>(RES_RewardLevelImage_Off_Path);
							itemClick.uiItem.ShowLevelBtnEffect(false);
							itemClick.uiItem.ShowRewardLevelBtnEffect(itemClick.nLevel.data.unlock);
						}
						
						//nLevel isPass
						if( itemClick.nLevel.data.IsComplete() && !GameResInfo.instance.HasChallengeLevel(itemClick.nLevel.info.id) && !GameResInfo.instance.IsRewardLevel(itemClick.uiItem.transform.name) || 
							GameResInfo.instance.HasChallengeLevel(itemClick.nLevel.info.id) && itemClick.cLevel.data.IsComplete()&& !GameResInfo.instance.IsRewardLevel(itemClick.uiItem.transform.name) && itemClick.cLevel.data.pickedKeysMask == itemClick.cLevel.info.bossKeyCount)
						{
							itemClick.uiItem.mainImage.sprite		= Resources.Load<Sprite>(RES_LevelBtnOn_Path);
							itemClick.uiItem.ShowLevelBtnEffect(false);
						}
						
						//rLevel isPass
						if(itemClick.rLevel != null && itemClick.rLevel.data.IsComplete() && GameResInfo.instance.IsRewardLevel(itemClick.uiItem.transform.name))
						{
							itemClick.uiItem.mainImage.sprite			= Resources.Load<Sprite>(RES_RewardLevelImage_On_Path);
						}
						
						//Lock
						if (!itemClick.nLevel.data.unlock)
						{
							itemClick.uiItem.mainImage.sprite			= Resources.Load<Sprite>(RES_LevelBtnLock_Path);
							itemClick.uiItem.ShowLevelBtnEffect(false);
						}
						
						//enable button
						itemClick.uiItem.btn.enabled = itemClick.nLevel.data.unlock;
					}
				}
			}
		}

		/// <summary>
		/// Closes whichever level popup is open; does nothing when none is.
		/// </summary>
		public void ClosePop()
		{
			if (this.displayLevel != null)
			{
				this.displayLevel.Close();
			}
		}

		/// <summary>
		/// Starts loading by id and sets the loading text to the level's localized name, or to an
		/// empty string when it has none.
		/// </summary>
		public void EnterLevel(Level level)
		{
			LevelManager.instance.LoadLevel(level.info.id);
			if(level.info.localization != null)
			{
				LevelManager.instance.LoadingText(level.info.localization.name);
			}
			else
			{
				LevelManager.instance.LoadingText(string.Empty);
			}
		}
		
		/// <summary>
		/// Ties one button to its normal, challenge and reward levels and stores itself in
		/// uiItem.obj.
		/// </summary>
		private class ClickHandler
		{
			public UIWorldMap map;
			public UIClickableItem uiItem;
			public Level nLevel;
			public Level cLevel;
			public Level rLevel;
			public UILevelDifficulty pop;
			public UINoEnergyTips uINoEnergyTips;

			public ClickHandler(UIWorldMap map, UIClickableItem uiItem, Level nLevel, Level cLevel, Level rLevel)
			{
				this.map = map;
				this.uiItem = uiItem;
				uiItem.obj = this;
				this.nLevel = nLevel;
				this.cLevel = cLevel;
				this.rLevel = rLevel;

				// Levels without a challenge get direct Button listeners: the click sound, then
				// entry into the normal level or, for a reward button, the reward level.
				// RemoveAllListeners first stops listeners from a main and a reward handler piling
				// up.
				if (nLevel != null && !GameResInfo.instance.HasChallengeLevel(nLevel.info.id) && !GameResInfo.instance.IsRewardLevel(uiItem.transform.name))
				{
					this.uiItem.btn.onClick.RemoveAllListeners();
					this.uiItem.btn.onClick.AddListener(ButtonAudio.instence.PlayBtnAudio);
					this.uiItem.btn.onClick.AddListener(()=>
						{
							this.EnterLevel(this.nLevel);
						});
				}
			
				if (this.rLevel != null && !GameResInfo.instance.HasChallengeLevel(nLevel.info.id) && GameResInfo.instance.IsRewardLevel(uiItem.transform.name))
				{
					this.uiItem.btn.onClick.RemoveAllListeners();
					this.uiItem.btn.onClick.AddListener(ButtonAudio.instence.PlayBtnAudio);
					this.uiItem.btn.onClick.AddListener(()=>
						{
							this.EnterLevel(this.rLevel);					
						});			
				}
			
				// Every handler also subscribes to the item's own onClick list, in addition to any
				// Button listeners set above.
				uiItem.onClick.Add((item)=>{this.OnLevelItemClicked(item);});
			}
			
			private void OnLevelItemClicked(UIClickableItem item)
			{
				if (this.map.displayLevel == this)
				{
					return;
				}
				
				this.map.ClosePop();
				
				UIWorldPanel worldPanel = this.map.worldPanel;
				// The popup goes through the world panel's manager when the map has a panel, else
				// the root manager; with neither, the click does nothing and displayLevel is
				// unchanged.
				MenuManager menuManager = worldPanel != null ? worldPanel.manager : MenuManager.Root;
				if (menuManager != null)
				{
					this.map.displayLevel = this;
					// The challenge is offered only when a challenge level exists and the normal
					// level is complete.
					bool isPasss = this.cLevel != null && this.nLevel.data.IsComplete();

					if (GameResInfo.instance.HasChallengeLevel(nLevel.info.id) && !GameResInfo.instance.IsRewardLevel(this.uiItem.transform.name))
					{
						// The popup always offers the normal level; its challenge callback is
						// assigned only when isPasss is true.
						this.pop = menuManager.Popup<UILevelDifficulty>(this.map.pfLevelDifficultyPop, false);
						this.pop.ShowChallenge(isPasss);
						this.pop.onNormalClick = ()=>{this.EnterLevel(this.nLevel);};
						if (isPasss)
						{
							this.pop.onChallengeClick = ()=>{this.EnterLevel(this.cLevel);};
						}
						this.pop.SetLevel(this.nLevel, this.cLevel);
					}
					else
					{
							this.EnterLevel(this.rLevel);						
					}
				}
			}

			public void Close()
			{
				if (this.pop != null)
				{
					this.pop.Close();
				}
				this.map.displayLevel = null;
			}

			/// <summary>
			/// Both paths need one energy; without it the no-energy popup opens. Normal levels
			/// spend the energy, save and load at once. Reward levels show a mask, request a
			/// rewarded video through the Java bridge, and spend the energy only in the success
			/// callback. Close runs at the end in every case, clearing displayLevel.
			/// </summary>
			public void EnterLevel(Level level)
			{
				//EnterLevel
				if (level.info.isReward)
				{
					if(UserData.instance.HasEnergy(1))
					{
						UIBuyMask.instance.ShowMask();
						// These callbacks are static fields, so each reward request replaces the
						// callbacks left by the previous one.
						UnityToJavaClass._ADSmentSuccess= ()=>
						{
							UIBuyMask.instance.CloseMask();
							UserData.instance.UseEnergy(1);
							UserData.instance.SaveAsync();
							this.map.EnterLevel(level);
						};
						UnityToJavaClass._ADSmentFail	= UIBuyMask.instance.CloseMask;
						UnityToJavaClass.instance.UnityMessageToJava("RewardVideoAd");
					}
					else
					{
						this.uINoEnergyTips			= MenuManager.Root.Popup<UINoEnergyTips>(this.map.pfUINoEnergyTips, true);
					}
				}
				else
				{
					if(UserData.instance.HasEnergy(1))
					{
						UserData.instance.UseEnergy(1);
						UserData.instance.SaveAsync();
						this.map.EnterLevel(level);
					}
					else
					{
						this.uINoEnergyTips			= MenuManager.Root.Popup<UINoEnergyTips>(this.map.pfUINoEnergyTips, true);
					}
				}
				this.Close();
			}
		}
	}
}
