/*
 * Shows four world pages in a horizontal snap scroller with a nav bar describing the selected
 * page. Start builds the pages, subscribes SetSelection to the scroller's events and runs the
 * unlock check. Update refreshes the nav bar every frame and fades a newly unlocked world's lock
 * on a timer. SetSelection makes only the selected page clickable, and only when the previous
 * world's boss level allows it. Clicking world 0 loads the first level directly; other worlds open
 * the next menu and show their map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;
using GameBasic;
using GameBasic.UI;

namespace Jalderio.UI
{
	public class UIWorldSelect : Menu
	{
		public const string ITEM_IMAGEBG_PATH = "UI_Mapicon";


		#region Object Reference
		[Header("Object Reference")]
		public HorizontalScrollSnap scrollSnap;

		[Header("Prefabs")]
		public UIClickableItem pfWorldSelectItem;

		private int frontPageIndex = 0;
		/// <summary>
		/// Page whose lock fades; set by CheckWorldLock and read by Update.
		/// </summary>
		private int naxtPageIndex = 0;

		[Header("NavBar")]
		public Text worldName;
		public Text percentage;
		public Text keyCount;
		public Text worldTotalTime;

		[HideInInspector]
		public List<UIClickableItem> items = new List<UIClickableItem>();
		#endregion

		/// <summary>
		/// -1 means no page is selected, which selectedPage turns into null.
		/// </summary>
		private int selectdPageIndex = -1;
		private UIClickableItem selectedPage
		{
			get
			{
				return this.selectdPageIndex != -1 ? this.items[this.selectdPageIndex] : null;
			}
		}

		private TimeCounter time = new TimeCounter();
		#region define function

		void Start()
		{
			this.InitItems();

			this.scrollSnap.OnSelectionPageChangedEvent.AddListener(this.SetSelection);

			this.scrollSnap.OnSelectionChangeEndEvent.AddListener(this.SetSelection);

			this.CheckWorldLock();
		}

		void OnEnable()
		{
			this.CheckWorldLock();
		}

		protected override void Update()
		{
			base.Update();
			this.CheckWorldInfo();
			// While the 1.5 second timer runs, the lock's alpha goes from 1 to 0 by Completion;
			// once reached, the lock is hidden, and that check repeats every frame afterwards.
			if(this.time.HasTarget() && !this.time.ReachTarget())
			{
				this.time.Update();
				this.items[naxtPageIndex].worldLock.color = Color.Lerp(Color.white, new Vector4(1f, 1f, 1f, 0f), this.time.Completion);
			}
			if(this.time.ReachTarget())
			{
				this.items[naxtPageIndex].worldLock.gameObject.SetActive(false);
			}
		}
		#endregion

		//Unlock world and not enter play world will show unlock animation
		private void CheckWorldLock()
		{
			// A fully completed world unlocks the next page, clamped to Count - 2: with four items
			// i runs 0 to 2 and the targets are 1, 2, 2, so page 3 is never a target. The fade
			// plays only while the next world has no completed level; otherwise its lock is hidden
			// at once.
			for(int i = 0; i < this.items.Count - 1 ; i++)
			{
				if(UserData.instance.levelCompleteCount[i] == GameResInfo.instance.levelCounts[i])
				{
					this.naxtPageIndex = (i + 1 > this.items.Count - 2 ? this.items.Count - 2 : i + 1);
					if(UserData.instance.levelCompleteCount[this.naxtPageIndex] < 1)
					{
						this.time.target = 1.5f;
						this.time.Start();
					}
					else
					{
						this.items[this.naxtPageIndex].worldLock.gameObject.SetActive(false);
					}
				}
			}
		}

		private void CheckWorldInfo()
		{
			//Show World Infomaition
			if(this.selectdPageIndex == 0)
			{
				this.ShowWorldInfo(false);
			}
			else
			{
				this.ShowWorldInfo(true);
			}
			
			//Convert completed level total to a percentage 
			double convertPercentage = (selectdPageIndex == 3) ? 0 : (System.Convert.ToDouble(UserData.instance.levelCompleteCount[selectdPageIndex]) / System.Convert.ToDouble(GameResInfo.instance.levelCounts[selectdPageIndex]));
			string worldPercentage   = string.Format("{0:0%}", (convertPercentage));
			
			//Show total time
			if( selectdPageIndex > 0 && selectdPageIndex < 3 && UserData.instance.levelCompleteCount[selectdPageIndex] == GameResInfo.instance.levelCounts[selectdPageIndex])
			{
				worldTotalTime.gameObject.SetActive(true);
				worldTotalTime.text = UserData.instance.ConversionWorldTotalTime(UserData.instance.GetTotalTime(selectdPageIndex));
			}
			else
			{
				worldTotalTime.gameObject.SetActive(false);
			}
			
			//Load worldName
			switch(selectdPageIndex)
			{
				case 0 :
				// Each case writes the current language's name into the shared worldNames entry
				// before it is shown.
				GameResInfo.worldNames[selectdPageIndex]	= GameResInfo.instance.TextLanguage("起源之地", "Original Place", "起源の地", "Ursprungsort", "Земля происхождения", "La Terra di Origine", "نقطة البداية", "Lugar de Procedencia", "기원 지대", "A terra de origem", "Arazinin Kökeni", "Lieu d’origine", "起源之地");
				break;
				
				case 1 :
				GameResInfo.worldNames[selectdPageIndex]	= GameResInfo.instance.TextLanguage("漂浮世界", "Floating World", "漂い世界", "Treibende Welt", "Плавающий мир", "Il Mondo Galleggiante", "العالم العائم", "Mundo flotante", "세상을 떠다닌다", "O Mundo flutuante", "Yüzen Dünya", "Monde Flottant", "飄浮世界");
				break;
				
				case 2 :
				GameResInfo.worldNames[selectdPageIndex]	= GameResInfo.instance.TextLanguage("火之世界", "Hot World", "灼熱の世界", "Brennende Welt", "Обжигающий мир", "Il Mondo Bruciato", "العالم الحارق", "Mundo Ardiente", "열나는 세계", "O Mundo Flamejante", "Yanan Dünya", "Monde Brûlant", "火之世界");
				break;
				
				case 3 :
				GameResInfo.worldNames[selectdPageIndex]	= GameResInfo.instance.TextLanguage("极冰世界", "Ice World", "氷の世界", "EIS Welt", "ледяной\u00A0мир", "Il mondo di ghiaccio", "عالم الثلج", "El mundo de hielo", "얼음 세계", "O Mundo de Gelo", "Buz Dünyası", "Le monde de glace", "極冰世界");
				break;
			}
			worldName.text = GameResInfo.worldNames[selectdPageIndex];
			
			// Chinese_ZH and Japanese use the CJK font. All other languages use the Latin
			// font.
			if(GameResInfo.instance.language == Language.Chinese_ZH || (GameResInfo.instance.language == Language.Japanese_JP))
			{
				worldName.font = Resources.Load<Font>("Font_Ch_Jp");
			}
			else
			{
				worldName.font = Resources.Load<Font>("Font_Latin");			
			}
			
			this.percentage.text = worldPercentage;
			// Page 3 shows "0" instead of a picked/total key ratio.
			this.keyCount.text = selectdPageIndex == 3 ? "0" : string.Format("{0}/{1}", UserData.instance.PickedBossKeyCount(selectdPageIndex),  GameResInfo.instance.bossKeyCounts[selectdPageIndex]);
		}

		private void ShowWorldInfo(bool show)
		{
			this.percentage.gameObject.SetActive(show);
			this.keyCount.gameObject.SetActive(show);
		}

		public void InitItems()
		{
			// Existing pages are removed from the scroller and destroyed first, so calling this
			// again does not duplicate pages.
			if(this.scrollSnap._screensContainer.childCount > 0)
			{
				GameObject[] displayObject;
				scrollSnap.RemoveAllChildren(out displayObject);
				foreach(GameObject go in displayObject)
				{
					Destroy(go);
				}
			}

			//Check item is equal children
			this.items.Clear();
			for(int i = 0; i < 4; i ++)
			{
				UIClickableItem itemBtn = Instantiate(this.pfWorldSelectItem, this.scrollSnap._screensContainer);
				itemBtn.name = "WorldItem_" + i;
				itemBtn.id = i;
				// The background is picked by appending the index, e.g. "UI_Mapicon2" for page 2.
				itemBtn.imgBg.sprite = Resources.Load<Sprite>(ITEM_IMAGEBG_PATH + i);
				itemBtn.onClick.Add(this.OnItemClick);
				
				//Ice and origin world is open default
				if(i == 0 || i == 3)
				{
					itemBtn.worldLock.gameObject.SetActive(false);
				}
				
				//Control page by outside(Check lock upper world is ok), so temporaily banned
				itemBtn.btn.interactable	= false;
				items.Add(itemBtn);
			}
			this.scrollSnap.InitialiseChildObjectsFromScene();
			
			//Control Size
			this.scrollSnap.UpdateLayout();

			if (this.items.Count > 0)
			{
				// Resetting to -1 lets SetSelection(0) pass its early return, so page 0 is
				// selected after every rebuild.
				this.selectdPageIndex = -1;
				this.SetSelection(0);
			}
		}

		private void OnItemClick(UIClickableItem item)
		{
			if(item.id == 0)
			{
				LevelManager.instance.LoadLevel(GameResInfo.instance.levelInfos[0].id);
				LevelManager.instance.LoadingText(GameResInfo.instance.levelInfos[0].localization.name);
			}
			else
			{
				if (this.manager != null)
				{
					// Only a UIWorldPanel returned by OpenNext gets a map; any other menu type is
					// left as opened.
					Menu menu = this.manager.OpenNext();
				
					UIWorldPanel worldPanel = menu as UIWorldPanel;
					if (worldPanel != null)
					{
						worldPanel.ShowMap(item.id);
					}
				}
			}
			AudioManager.instance.PlayUIClickWorld();
		}

		private void SetSelection(int pageIndex)
		{
			// Both scroller events call this, so a repeated notification for the same page does
			// nothing.
			if (pageIndex == this.selectdPageIndex)
			{
				return;
			}
			
			if(this.selectedPage != null)
			{
				this.selectedPage.btn.interactable = false;
			}

			this.selectdPageIndex = pageIndex;

			if (this.selectedPage != null)
			{
				LevelData levelData 			= null;
				// Previous world index, clamped to 0 for page 0; the loop keeps the last saved
				// entry matching that world's boss level.
				this.frontPageIndex 			= this.selectdPageIndex - 1 < 0 ? 0 : this.selectdPageIndex - 1;
				for(int i = 0; i < UserData.instance.levelDatas.Count; i ++)
				{
					if(GameResInfo.instance.GetBossLevelInfo(this.frontPageIndex) != null && UserData.instance.levelDatas[i].id == GameResInfo.instance.GetBossLevelInfo(this.frontPageIndex).id)
					{
						levelData 				= UserData.instance.levelDatas[i];
					}
				}

				// The page becomes clickable when the previous boss level has no saved data or is
				// complete, or on page 0; page 3 is then forced off whatever the result.
				if(levelData == null || levelData.IsComplete() || this.selectdPageIndex == 0)
				{
					this.selectedPage.btn.interactable	= true;
				}

				if(this.selectdPageIndex == 3)
				{
					this.selectedPage.btn.interactable	= false;
				}

				//on some platforms button navigation is blocked by ScrollRect,
				//so reset current item
				EventSystem.current.SetSelectedGameObject(this.selectedPage.gameObject);
			}
		}
	}
}
