/*
 * Drives a clickable world-map button: a click calls every handler in onClick with the item, in
 * the order they were added, and each time the object is enabled a timer runs a short appearance
 * fade. Boss level buttons with the effect enabled crossfade a chain image out and an unlock image
 * in, while other level buttons fade their canvas group and slow their frame and arrow animations.
 * Separate methods show or hide the unlock frame and arrow and play or stop the reward animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Jalderio.UI
{
    [RequireComponent(typeof(Button))]
    public class UIClickableItem : MonoBehaviour
    {
        const string LevelBtnFrame_Anim = "UI_WorldMap_LevelBtn_Frame";
        const string LevelBtnArrow_Anim = "UI_WorldMap_LevelBtn_Arrow";
        const string RewardLevelBtn_Anim = "UI_WorldMap_LevelBtn_Reward";

        public int id;
        public object obj;
        public Button btn;
        public Image imgBg;
        public Image worldLock;

        [Header("BossLevel Btn")]        
        public bool bossLevelBtnEffect;
        public Image chainBg;
        public Image unlockBg;
        public Text bossKeyCount;

        [Header("Level Btn")]
        public Image mainImage;
        public Image arrowImage;
        public Image unlockFrame;
        /// <summary>
        /// Declared values are complete = 0 and Unlock = 1.
        /// </summary>
        public enum levelState
        {
            complete = 0,
            Unlock = 1
        }
        public CanvasGroup levelBtnCanvasGroup;
        public Animation rewardLevelAnim;

        [Header("Level Btn Fade")]
        public float startGroup;
        public float endGroup = 1;
        public float timeTarget = .5f;

        [Header("Boss Level Btn Fade")]
        public Color startColor = new Color(0, 0, 0, 0);
        public Color endColor = new Color(1, 1, 1, 1);

        /// <summary>
        /// Handlers receive the clicked item, so one handler can serve many buttons and read id or
        /// obj.
        /// </summary>
        public List<Action<UIClickableItem>> onClick = new List<Action<UIClickableItem>>();

        GameBasic.TimeCounter time = new GameBasic.TimeCounter();

        /// <summary>
        /// Wires the button in Awake so a click dispatches even if the button was found only at
        /// runtime.
        /// </summary>
        void Awake()
        {
            if (btn == null)
            {
                btn = GetComponent<Button>();
            }

            btn.onClick.AddListener(ClickDispatch);
        }

        /// <summary>
        /// Restarts the fade each time the object is enabled, lasting timeTarget seconds (0.5 by
        /// default).
        /// </summary>
        void OnEnable()
        {
            time.target = timeTarget;
            time.Start();
        }

        void Update()
        {
            if (!time.ReachTarget() && time.HasTarget())
            {
                time.Update();
                // The boss effect takes priority; with the default colors, at completion 0.5 both
                // images are at gray (0.5, 0.5, 0.5, 0.5) with alpha 0.5, one fading out and one
                // fading in.
                if (chainBg != null && unlockBg != null && bossLevelBtnEffect)
                {
                    chainBg.color = Color.Lerp(endColor, startColor, time.Completion);
                    unlockBg.color = Color.Lerp(startColor, endColor, time.Completion);
                }
                else if(unlockFrame != null && arrowImage != null)
                {
                    // With the defaults startGroup 0 and endGroup 1, alpha equals the timer's
                    // completion, e.g. 0.5 halfway.
                    levelBtnCanvasGroup.alpha = Mathf.Lerp(startGroup, endGroup, time.Completion);
                    // The speeds are set again on every frame of the fade, arrow at half and frame
                    // at a fifth of normal speed.
                    arrowImage.GetComponent<Animation>()[LevelBtnArrow_Anim].speed = 0.5f;
                    unlockFrame.GetComponent<Animation>()[LevelBtnFrame_Anim].speed = 0.2f;
                }

            }
        }

        public void ShowLevelBtnEffect(bool show)
        {
            unlockFrame.gameObject.SetActive(show);
            arrowImage.gameObject.SetActive(show);
        }

        public void ShowRewardLevelBtnEffect(bool show)
        {
            if (show)
            {
                rewardLevelAnim.Play();
                // Speed is set right after Play starts the clip, slowing the reward animation to a
                // fifth of its normal speed.
                rewardLevelAnim[RewardLevelBtn_Anim].speed = 0.2f;
            }
            else
            {
                rewardLevelAnim.Stop();                
            }
        }


        void ClickDispatch()
        {
            onClick.ForEach(a => a(this));
        }
    }
}
