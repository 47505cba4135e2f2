/*
 * Drives the in-level HUD and its overlays: the revive, diamond and boss-key counters, the
 * options, tips, death and level-complete panels, and the icons that fly to the HUD when items are
 * picked. Start localizes the labels, wires the buttons and builds the timers. Update then
 * refreshes the counters, advances the pick animations and counts up the completion panel.
 * SetLevel must run before any key icons exist. ShowLevelCompletePanel copies the current level
 * into completeLevel, and RePlayScene or ToMainMenu later adds that level's gold reward to the
 * player's gold and clears it. Opening a sub-panel hides the mobile controls, and the options and
 * tips panels also pause the game through GameMain.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using GameBasic;
using GameBasic.UI;
using BehaviorTree;

namespace Jalderio.UI
{

    /// <summary>
    /// GamePlay提示UI
    /// </summary>
    public class UIGamePlayMenu : Menu
    {

        public static string PF_NAME = "UI_GPMenu";

        private const string PF_UI_MOBILE = "UI_Mobile";
        public const string RES_IMAGE_UI_BOSSKEY = "ImageBossKey/UI_Map_BossKey_A";
        public const string ANIM_TIPSGUIDE_NAME = "UI_TipsGuide";

        /// <summary>
        /// Set in Awake to the latest instance; because it is static, each new menu's Awake
        /// replaces it.
        /// </summary>
        public static UIGamePlayMenu instance;

        [Header("Object Reference")]
        public GameObject subPanelContainer;

        /// <summary>
        /// The level being played, set by SetLevel; while it is null, the counter refresh does
        /// nothing.
        /// </summary>
        private Level currentLevel;
        /// <summary>
        /// Copy of currentLevel taken when the complete panel opens; its gold reward is added to
        /// the player's gold once, then the field is set to null.
        /// </summary>
        private Level completeLevel;
        [Header("Top Bar")]
        public Text reviveChance;//复活次数
        public Image imgCheckPoint;//收到宝石照片
        public Text txtCheckPoint;//收到的宝石数目
        public Image imgBossKey;
        /// <summary>
        /// Clones of imgBossKey, one per key in the level, rebuilt by InitBossKey.
        /// </summary>
        private Image[] imgBossKeyArray;
        [Header("UI Option")]
        public Button opBtn;
        public GameObject opPanel;
        public Button opMainMenuBtn;
        public Button opReplayBtn;
        public Button opResumeBtn;
        [Header("UI Display Tips")]
        public GameObject dtPanel;
        public Button dtBtn;
        public Animation dtAdsBtnAnim;
        public Button dtContinueBtn;
        public Button dtCancelBtn;
        public Text dtContinueText;
        public Text dtCancelText;
        public Text dtText;
        public Text dtGoldText;
        public GameObject dtTipsGoldPanel;
        [Header("UI Player Die")]
        public GameObject pdPanel;
        public Button pdReplayBtn;
        public Button pdMainMenuBtn;
        [Header("UI Level Complete")]
        public GameObject lcPanel;
        public Text lcLevelName;
        public Text lcCompleteTxt;
        public Text lcLevelRewardTxt;
        public Text lcLevelKeyTxt;
        public Image lcLevelKeyImage;
        public Button lcRePlayBtn;
        public Button lcAdvBtn;
        public Button lcMainMenuBtn;
        public float lcAniamtionTime = 1.5f;
        /// <summary>
        /// Its Completion fraction scales the displayed time and reward while the level-complete
        /// panel counts up.
        /// </summary>
        TimeCounter lcAnimationTimer;
        [Header("Update CompleteTime")]
        private int timeMin;
        private float timeS;
        /// <summary>
        /// Level time captured when the count-up first finishes; 0 means it has not been captured
        /// yet, and replay and main menu reset it to 0.
        /// </summary>
        float _CurrentCompleteTime;
        [Header("UI Skill")]
        public UISkillSelect uiSelector;
        [Header("UI NoEnergyWindows")]
        public UINoEnergyTips pfNoEnergyTips;
        UINoEnergyTips uINoEnergyTips;

        [Header("ADS Btn Enble")]
        public bool _HaveAds;

        [HideInInspector]
        public UIMobile uiMobile;

        public Color unpickedBosskeyColor = new Color(1f, 1f, 1f, 0.2f);
        public Color pickedBosskeyColor = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Refreshes the diamond and boss-key counters; built in Start with the arguments 0 and 0.5
        /// and advanced from Update.
        /// </summary>
        TimedAction pickedItemTxtUpdater;

        /// <summary>
        /// Active flying-icon animations; Update advances each one and removes it once it is done.
        /// </summary>
        List<PickItemProcess> pickItemProcesses;

        /// <summary>
        /// Boss-key sprites preloaded in Awake, keyed by their resource path.
        /// </summary>
        Dictionary<string, Sprite> bossKeySpriteDic;

        protected override void Awake()
        {
            base.Awake();
            instance = this;

            pickItemProcesses = new List<PickItemProcess>();
            
            bossKeySpriteDic = new Dictionary<string, Sprite>();
            // Loads sprites for world indices 1 and 2 only; for other worlds InitBossKey finds no
            // entry and leaves imgBossKey's current sprite in place.
            for (int i = 1; i <= 2; i++)
            {
                string name = GetBosskeySpriteName(i);
                var sprite = Resources.Load<Sprite>(name);
                bossKeySpriteDic[name] = sprite;
            }
        }

        void Start()
        {
            GameResInfo.instance.LocalizeImpl();

            pfNoEnergyTips = Resources.Load<UINoEnergyTips>("Menu/UI_NoEnergyTips");

            lcAdvBtn.gameObject.SetActive(_HaveAds);

            // On level A0-1, while it has not yet been completed, the tips and options buttons are
            // hidden.
            if (LevelCtrl.instance.level.info.id == "A0-1" && LevelCtrl.instance.level.data.complete == 0)
            {
                dtBtn.gameObject.SetActive(false);
                opBtn.gameObject.SetActive(false);

            }

            //隐藏奖励关卡的提示炸弹，广告按钮
            if(GameResInfo.instance.IsRewardLevel(LevelCtrl.instance.level.info.id))
            {
                dtBtn.gameObject.SetActive(false);
                lcAdvBtn.gameObject.SetActive(false);
            }

            // Level A1-1 hides the gold-cost panel and plays the tips guide animation at 0.2
            // speed; tips on this level cost nothing (see the continue handler).
            if (LevelCtrl.instance.level.info.id == "A1-1")
            {      
                dtTipsGoldPanel.SetActive(false);

                //提示气泡动画
                dtAdsBtnAnim[ANIM_TIPSGUIDE_NAME].speed = 0.2f;
                dtAdsBtnAnim.Play();
            }

            // On mobile, reuses an existing UIMobile or instantiates one under this menu, then
            // binds the skill selector to its skill button and selects skill 0.
            if (InputMain.IsMobile())
            {
                uiMobile = UIMobile.instance;

                if (uiMobile == null)
                {
                    var pfUiMobile = Resources.Load<UIMobile>(PF_UI_MOBILE);
                    uiMobile = Instantiate<UIMobile>(pfUiMobile, transform);
                }
                uiMobile.name = PF_UI_MOBILE;

                uiSelector.skillBtn = uiMobile.skillButton.button;
                uiSelector.SetSelectSkill(0);
            }

            dtText.text = GameResInfo.instance.TextLanguage(dtText, "显示提示", "Gain Tips", "ヒントを得る", "Tipps zum Erwerbung", "Получить подсказку", "Ho bisogno di consigli", "الحصول على تذكير", "Lograr consejos", "제시를 취하다", "Preciso de dias", "İpucu al", "Obtenir des conseils", "顯示提示");
            dtContinueText.text = GameResInfo.instance.TextLanguage(dtContinueText, "是", "Yes", "はい", "Ja", "Да", "Si", "نعم", "Sí", "올타", "Sim", "Evet", "Oui", "是");
            dtCancelText.text = GameResInfo.instance.TextLanguage(dtCancelText, "否", "No", "いいえ", "Nein", "Нет", "No", "لا", "No", "아니면", "Não", "Hayır", "Non", "否");

            // Starts with all sub-panels closed and the mobile controls shown.
            ShowSubPanels(false);
            opBtn.onClick.AddListener(() =>
            {
                ShowOptionPanel(true);
            });
            opMainMenuBtn.onClick.AddListener(ToMainMenu);
            opReplayBtn.onClick.AddListener(() =>
            {
                RePlayScene();
            });
            opResumeBtn.onClick.AddListener(() =>
            {
                ShowOptionPanel(false);
            });
            dtBtn.onClick.AddListener(() =>
            {
                ShowDisplayTips(true);
            });
            // Buying tips costs 100 gold and saves the game; with less gold the click does
            // nothing. On A1-1 the tips are free. Either way the tips object is shown, the dialog
            // closes and dtBtn is hidden.
            dtContinueBtn.onClick.AddListener(() =>
            {
                if (!(LevelCtrl.instance.level.info.id == "A1-1"))
                {
                    if(UserData.instance.gold >= 100)
                    {
                        UserData.instance.gold -= 100;
                        UserData.instance.SaveAsync();

                        TextContentManager.Tipsinstance.gameObject.SetActive(true);
                        ShowDisplayTips(false);
                        dtBtn.gameObject.SetActive(false);
                    }
                }
                else
                {
                    TextContentManager.Tipsinstance.gameObject.SetActive(true);
                    ShowDisplayTips(false);
                    dtBtn.gameObject.SetActive(false);
                }
            });
            dtCancelBtn.onClick.AddListener(() =>
            {
                ShowDisplayTips(false);
            });
            pdReplayBtn.onClick.AddListener(() =>
            {
                RePlayScene();
            });
            pdMainMenuBtn.onClick.AddListener(ToMainMenu);

            // Covers the screen with the mask, then requests a reward video through
            // UnityToJavaClass. On success the pending gold is doubled (200 becomes 400), the
            // button is hidden and the count-up restarts so the new total animates. On failure the
            // mask is simply closed.
            lcAdvBtn.onClick.AddListener(() =>
            {
                UIBuyMask.instance.ShowMask();
                UnityToJavaClass._ADSmentSuccess = () =>
                {
                    UIBuyMask.instance.CloseMask();
                    completeLevel.reward.gold *= 2;
                    lcAdvBtn.gameObject.SetActive(false);
                    lcAnimationTimer.Start();
                    lcAdvBtn.gameObject.SetActive(false);
                };
                UnityToJavaClass._ADSmentFail = UIBuyMask.instance.CloseMask;
                UnityToJavaClass.instance.UnityMessageToJava("RewardVideoAd");
            });
            lcRePlayBtn.onClick.AddListener(() =>
            {
                RePlayScene();
            });
            lcMainMenuBtn.onClick.AddListener(ToMainMenu);

            // The timer is ended here, so it only runs again when ShowLevelCompletePanel or the ad
            // reward calls Start.
            lcAnimationTimer = new TimeCounter();
            lcAnimationTimer.SetTarget(lcAniamtionTime);
            lcAnimationTimer.End();

            pickedItemTxtUpdater = new TimedAction(() =>
            {
                if (currentLevel != null)
                {
                    txtCheckPoint.text = currentLevel.ctrl.GetPickedDiamondCount() + "/" + currentLevel.ctrl.GetDiamondCount();

                    int pickedCount = currentLevel.ctrl.GetPickedBossKeyCount();
                    // Slots below the picked count get the picked color and the rest get the faded
                    // one; with 2 of 3 keys picked, slots 0 and 1 are opaque and slot 2 is faded.
                    for (int i = 0; i < imgBossKeyArray.Length; i++)
                    {
                        imgBossKeyArray[i].color = i >= pickedCount ? unpickedBosskeyColor : pickedBosskeyColor;
                    }
                }
            }, 0, 0.5f);
        }

        protected override void Update()
        {
            base.Update();

            pickedItemTxtUpdater.Update();

            //更新对话框金币数量
            if (dtGoldText != null && dtPanel.activeInHierarchy)
            {
                dtGoldText.text = UserData.instance.gold.ToString();
                if (!(LevelCtrl.instance.level.info.id == "A1-1"))
                {
                    if (UserData.instance.gold < 100)
                    {
                        dtContinueBtn.enabled = false;
                        dtContinueText.color = new Color(0.4f, 0.4f, 0.4f);
                    }
                    else
                    {
                        dtContinueBtn.enabled = true;
                        dtContinueText.color = new Color(1f, 1f, 1f);
                    }
                }
            }
            // RemoveAll doubles as the update loop: each process advances one step and is dropped
            // once its behavior has stopped.
            pickItemProcesses.RemoveAll(process =>
            {
                process.Update();
                return process.done;
            });

            if (lcPanel.activeSelf)
            {
                UpdateLevelCompletePanel();
            }

            // With infinite life the counter shows ∞ instead of the player's remaining revive
            // count.
            if (UserData.instance.infiniteLife)
                reviveChance.text = "∞";
            else
                reviveChance.text = "× " + GameMain.instance.player.reviveChance;
        }

        /// <summary>
        /// While the timer runs, the time and gold values count up in proportion to Completion;
        /// gold 200 at Completion 0.5 shows 100. The time comes from _CurrentCompleteTime once it
        /// is captured, otherwise from the live time since the level loaded.
        /// </summary>
        public void UpdateLevelCompletePanel()
        {
            if (!lcAnimationTimer.ReachTarget())
            {
                lcAnimationTimer.Update();

                float completeTime;
                if (_CurrentCompleteTime > 0)
                {
                    completeTime = _CurrentCompleteTime * lcAnimationTimer.Completion;
                }
                else
                {
                    completeTime = Time.timeSinceLevelLoad * lcAnimationTimer.Completion;
                }
                var reward = completeLevel.reward.gold * lcAnimationTimer.Completion;

                lcCompleteTxt.text = UpdateConversionTime(completeTime);
                lcLevelRewardTxt.text = " × " + reward.ToString("####");

                // The key row is hidden when pickedKeysMask is 0; otherwise it shows the world's
                // boss-key sprite next to that value.
                if (completeLevel.data.pickedKeysMask == 0)
                {
                    lcLevelKeyTxt.enabled = false;
                    lcLevelKeyImage.enabled = false;
                }
                else
                {
                    lcLevelKeyTxt.enabled = true;
                    lcLevelKeyImage.enabled = true;
                    lcLevelKeyImage.sprite = Resources.Load<Sprite>(RES_IMAGE_UI_BOSSKEY + completeLevel.info.worldIndex);
                    lcLevelKeyTxt.text = "× " + completeLevel.data.pickedKeysMask;
                }
            }

            // After the count-up finishes, the level time is captured once, so a restarted
            // count-up (after the ad reward) climbs to the same time.
            if (lcAnimationTimer.HasTarget() && lcAnimationTimer.ReachTarget() && _CurrentCompleteTime <= 0)
            {
                _CurrentCompleteTime = Time.timeSinceLevelLoad;
            }
        }

        /// <summary>
        /// Credits the pending reward first and clears completeLevel, so neither ToMainMenu nor a
        /// second replay adds it again. A restart costs 1 energy; without enough energy a no-energy
        /// popup opens and the level is not restarted.
        /// </summary>
        void RePlayScene()
        {
            //防止异常数据
            if (completeLevel != null && completeLevel.reward.gold != 0)
            {
                AudioManager.instance.asSoundFx.Stop();
                UserData.instance.gold += completeLevel.reward.gold;
                UserData.instance.SaveAsync();
                completeLevel = null;
            }
            if (UserData.instance.HasEnergy(1))
            {
                UserData.instance.UseEnergy(1);
                UserData.instance.SaveAsync();
                LevelManager.instance.Restart();
                ShowOptionPanel(false);
                if (_HaveAds)
                {
                    // When ads are enabled, the ad button is shown again for the next completion.
                    lcAdvBtn.gameObject.SetActive(_HaveAds);
                }
                _CurrentCompleteTime = 0;
            }
            else
            {
                uINoEnergyTips = MenuManager.Root.Popup<UINoEnergyTips>(pfNoEnergyTips, true);
            }
        }

        public void ShowSkillSelect(bool show)
        {
            uiSelector.gameObject.SetActive(show);
        }

        /// <summary>
        /// The options and tips panels both pause the game while open and unpause it when closed.
        /// </summary>
        void ShowOptionPanel(bool show)
        {
            ShowSubPanels(show);
            opPanel.SetActive(show);
            GameMain.instance.Paused = show;
        }

        void ShowDisplayTips(bool show)
        {
            ShowSubPanels(show);
            dtPanel.SetActive(show);
            GameMain.instance.Paused = show;
        }

        /// <summary>
        /// Opening a sub-panel hides the mobile controls. Closing hides all four sub-panels, so any
        /// Show call with false resets the whole overlay.
        /// </summary>
        void ShowSubPanels(bool show)
        {
            subPanelContainer.gameObject.SetActive(show);
            if (uiMobile != null)
            {
                uiMobile.gameObject.SetActive(!show);
            }
            if (!show)
            {
                opPanel.SetActive(false);
                pdPanel.SetActive(false);
                lcPanel.SetActive(false);
                dtPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Order matters: a completed level's reward is credited and saved before the level is
        /// closed and this menu is closed. If no menus remain open afterwards, the game restarts
        /// and the main menu opens.
        /// </summary>
        public void ToMainMenu()
        {
            _CurrentCompleteTime = 0f;
            LevelManager.instance.LoadLevel("BackGround");
            LevelManager.instance.LoadingText(string.Empty);

            if (completeLevel != null && completeLevel.reward.gold != 0)
            {
                AudioManager.instance.asSoundFx.Stop();
                UserData.instance.gold += completeLevel.reward.gold;
                UserData.instance.SaveAsync();
                completeLevel = null;
            }
            ShowSubPanels(false);
            GameMain.instance.Paused = false;
            LevelManager.instance.CloseCurrentLevel();
            GameMain.LoadBackGroundScene(true);
            Close();

            Resources.UnloadUnusedAssets();
            if (manager.Count == 0)
            {
                GameMain.instance.Restart();
                manager.Open(UIMain.PF_MAIN_MENU);
            }
        }

        string GetBosskeySpriteName(int worldIndex)
        {
            return RES_IMAGE_UI_BOSSKEY + worldIndex;
        }

        /// <summary>
        /// Truncates to whole seconds and formats them as minutes, then seconds; 125.7 seconds
        /// becomes 2' 5".
        /// </summary>
        public string UpdateConversionTime(float seconds)
        {
            System.TimeSpan span = new System.TimeSpan(0, 0, (int)seconds);
            return string.Format("{0}' {1}\"", span.Minutes, span.Seconds);
        }

        /// <summary>
        /// Shows the death panel without pausing the game, unlike the options and tips panels.
        /// </summary>
        public void ShowPlayerDiePanel()
        {
            ShowSubPanels(true);
            pdPanel.SetActive(true);
        }

        /// <summary>
        /// Null clears the level and leaves the key icons as they are; otherwise the icons are
        /// rebuilt before the level is stored.
        /// </summary>
        public void SetLevel(Level level)
        {
            if (level != null)
            {
                InitBossKey(level);
            }
            currentLevel = level;
        }

        /// <summary>
        /// imgBossKey serves as a template. The old clones are destroyed first so repeated calls
        /// don't stack icons. New clones are offset 90 units apart in x from the template (0, 90
        /// and 180 for three keys), faded and activated.
        /// </summary>
        void InitBossKey(Level currentLevel)
        {
            //初始化bossKey收集状态
            string spriteName = GetBosskeySpriteName(currentLevel.info.worldIndex);

            if (bossKeySpriteDic.ContainsKey(spriteName))
            {
                imgBossKey.sprite = bossKeySpriteDic[spriteName];
            }

            if (imgBossKeyArray != null)
            {
                for (int i = 0; i < imgBossKeyArray.Length; i++)
                {
                    Destroy(imgBossKeyArray[i].gameObject);
                }
            }
            imgBossKeyArray = new Image[currentLevel.ctrl.keys.Count];
            for (int i = 0; i < imgBossKeyArray.Length; i++)
            {
                imgBossKeyArray[i] = Instantiate<Image>(imgBossKey, imgBossKey.rectTransform.parent);
                imgBossKeyArray[i].name = imgBossKey.name + "_" + i;
                imgBossKeyArray[i].color = unpickedBosskeyColor;
                imgBossKeyArray[i].gameObject.SetActive(true);
                imgBossKeyArray[i].rectTransform.position += new Vector3(i * 90, 0f, 0f);
            }
        }

        /// <summary>
        /// Stores the level whose reward RePlayScene or ToMainMenu will credit, then starts the
        /// count-up.
        /// </summary>
        public void ShowLevelCompletePanel()
        {
            completeLevel = currentLevel;

            ShowSubPanels(true);
            lcPanel.SetActive(true);

            if (currentLevel.info.localization != null)
            {
                lcLevelName.text = currentLevel.info.localization.name;
            }
            else
            {
                lcLevelName.text = string.Empty;
            }

            if (completeLevel != null)
            {
                lcAnimationTimer.Start();
            }
        }

        /// <summary>
        /// Spawns a copy of a HUD icon at the item's screen position, taken one world unit to the
        /// item's left. For a diamond it flies to the diamond counter; for a key it flies to the
        /// slot whose index equals the current picked count.
        /// </summary>
        public void PickedItem(PickableItem item)
        {
            Vector3 startPos = GameMain.instance.camCtrl.mainCamera.WorldToScreenPoint(item.transform.position + new Vector3(-1f, 0, 0));
            Vector3 endPos = Vector3.zero;
            GameObject original = null;

            switch (item.type)
            {
                case PickableItem.Type.Diamond:
                    endPos = imgCheckPoint.transform.position;
                    original = imgCheckPoint.gameObject;
                    break;

                case PickableItem.Type.Key:
                    {
                        int pickedCount = currentLevel.ctrl.GetPickedBossKeyCount();
                        // If IsLegalIndex rejects the index, endPos stays at Vector3.zero.
                        if (imgBossKeyArray.IsLegalIndex(pickedCount))
                        {
                            endPos = imgBossKeyArray[pickedCount].transform.position;
                        }
                        original = imgBossKey.gameObject;
                    }
                    break;
            }

            GameObject go = Instantiate(original, transform);
            go.transform.position = startPos;
            go.GetComponent<Image>().enabled = true;
            go.SetActive(true);

            // The fields are filled in after construction but before the process's first Update,
            // so isKey is already known when the tree chooses its branch.
            var process = new PickItemProcess();
            pickItemProcesses.Add(process);
            process.target = go.transform;
            process.start.fPosition = () => startPos;
            process.end.fPosition = () => endPos;
            // The flying copy is destroyed when its behavior stops.
            process.onStop = () =>
            {
                Destroy(go);
            };

            if (item.type == PickableItem.Type.Key)
            {
                process.isKey = true;
            }

        }

        /// <summary>
        /// Animates one picked-item icon with a behavior tree of two branches. isKey decides which
        /// branch may start, and startTrigger ensures only one starts, and only once.
        /// </summary>
        class PickItemProcess
        {
            public const float DURATION = 0.5f;
            public const float PICKKEYDURATION = 2f;

            public Transform target;

            public FTransform start = new FTransform();
            public FTransform end = new FTransform();

            public System.Action onStop;

            public bool done;
            public bool isKey;

            //简单动画
            public Vector3 startScale = Vector3.zero;
            public Vector3 endScale = Vector3.zero;

            bool startTrigger = true;
            TimeCounter timeCounter = new TimeCounter();
            BhvBase root = BhvBase.Root();

            public PickItemProcess()
            {

                root.Add(BhvMove());
                root.Add(BhvKeyMove());
            }

            public void Update()
            {
                root.Update();
            }

            /// <summary>
            /// A key flies for 2 seconds, and meanwhile its scale pulses between its original size
            /// and 3 times that size, each pass taking the counter's target of 1.
            /// </summary>
            BehaviorTree.Bhv BhvKeyMove()
            {
                var bhv = new BehaviorTree.Bhv("KeyMove");
                bhv.startCondition = () => startTrigger && isKey;

                bhv.Duration(PICKKEYDURATION);
                bhv.OnStart(() =>
                {
                    startScale = target.localScale;
                    endScale = target.localScale * 3f;

                    timeCounter.target = 1f;
                    timeCounter.Start();
                    startTrigger = false;
                    done = false;
                });
                bhv.OnAct(() =>
                {
                    if (timeCounter.HasTarget() && !timeCounter.ReachTarget())
                    {
                        timeCounter.Update();
                        target.localScale = Vector3.Lerp(startScale, endScale, timeCounter.Completion);
                    }

                    // When the counter reaches its target, the start and end scales swap and the
                    // counter is rewound by the target minus its elapsed time, so the next pass
                    // lerps back toward the other scale.
                    if (timeCounter.ReachTarget() && target != null)
                    {
                        var tempScale = startScale;
                        startScale = target.localScale;
                        endScale = tempScale;

                        timeCounter.SetTime(timeCounter.target - timeCounter.Time);
                    }

                    // Position follows the behavior's own 2-second Completion, independent of the
                    // scale pulse.
                    target.position = Vector3.Lerp(start.position, end.position, bhv.Completion);
                });
                bhv.OnStop(() =>
                {
                    // Marking done lets the owner's RemoveAll drop this process; onStop then runs.
                    done = true;
                    if (onStop != null)
                    {
                        onStop();
                    }
                });

                return bhv;
            }

            /// <summary>
            /// Non-key flight: 0.5 seconds timed with TimeFunc.unscaledTimer, unlike KeyMove, and
            /// it moves the icon without scaling it.
            /// </summary>
            BehaviorTree.Bhv BhvMove()
            {
                var bhv = new BehaviorTree.Bhv("Move");
                bhv.startCondition = () => startTrigger && !isKey;

                bhv.Duration(DURATION, TimeFunc.unscaledTimer);
                bhv.OnStart(() =>
                {
                    startTrigger = false;
                    done = false;
                });
                bhv.OnAct(() =>
                {
                    target.position = Vector3.Lerp(start.position, end.position, bhv.Completion);
                });
                bhv.OnStop(() =>
                {
                    // Marking done lets the owner's RemoveAll drop this process; onStop then runs.
                    done = true;
                    if (onStop != null)
                    {
                        onStop();
                    }
                });
                return bhv;
            }
        }
    }

}
