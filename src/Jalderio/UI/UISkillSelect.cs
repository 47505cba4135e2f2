/*
 * Builds a ring of six skill selection buttons around this object, unlocks those listed in the
 * saved user data, and lets a toggle show or hide the ring. Choosing a button puts that skill's on
 * and off sprites on the main skill button, closes the ring, and stores the skill on the player
 * and in the saved data. Sprites are loaded from Resources once in Awake into two dictionaries
 * keyed by resource path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameBasic;

namespace Jalderio.UI
{
    public class UISkillSelect : MonoBehaviour {

        #region Resources

        /// <summary>
        /// Ordered as an on/off pair per skill id (use, view, bubble, kindling);
        /// GetSkillButtonSprite relies on this order to find sprites by index.
        /// </summary>
        static string [] RES_SkillSprites = {
            RES_SkillButtonUse_On,
            RES_SkillButtonUse_Off,
            RES_SkillButtonView_On,
            RES_SkillButtonView_Off,
            RES_SkillButtonBubble_On,
            RES_SkillButtonBubble_Off,
            RES_SkillButtonKinding_On,
            RES_SkillButtonKinding_Off
        };

        //背景
        public const string RES_SkillBorder = "UI_Button_SkillBorder";

        //Use Skill
        public const string RES_SkillImageUse = "SkillSelectImage/UI_SkillImage_Use";
        public const string RES_SkillButtonUse_Off = "SkillButton/UI_Button_Use_Off";
        public const string RES_SkillButtonUse_On = "SkillButton/UI_Button_Use_On";

        //View Skill
        public const string RES_SkillImageView = "SkillSelectImage/UI_SkillImage_View";
        public const string RES_SkillButtonView_Off = "SkillButton/UI_Button_View_Off";
        public const string RES_SkillButtonView_On = "SkillButton/UI_Button_View_On";

        //Bubble Skill
        public const string RES_SkillImageBubble = "SkillSelectImage/UI_SkillImage_Airbubbles";
        public const string RES_SkillButtonBubble_Off = "SkillButton/UI_Button_Airbubbles_Off";
        public const string RES_SkillButtonBubble_On = "SkillButton/UI_Button_Airbubbles_On";

        //Kinding
        public const string RES_SkillImageKinding = "SkillSelectImage/UI_SkillImage_Kindling";
        public const string RES_SkillButtonKinding_Off = "SkillButton/UI_Button_Kindling_Off";
        public const string RES_SkillButtonKinding_On = "SkillButton/UI_Button_Kindling_On";

        /// <summary>
        /// Indexed directly by skill id, in the same skill order as the button sprites.
        /// </summary>
        static string[] RES_SkillImage =
        {
            RES_SkillImageUse,
            RES_SkillImageView,
            RES_SkillImageBubble,
            RES_SkillImageKinding
        };

        #endregion

        public Toggle toggleBtn;
        public Sprite toggleBtnImageOpen;
        public Sprite toggleBtnImageClose;
        [HideInInspector]
        public Button skillBtn;

        List<UIClickableItem> skillSelectBtns;
        public UIClickableItem pfSkillSelectBtn;

        public Dictionary<string, Sprite> skillSpriteDic;
        public Dictionary<string, Sprite> skillImageDic;

        void Awake()
        {
            Debug.Log("UI_SkillRadius:" + Screen.height * 0.1f);

            // Six buttons are made no matter how many skill images exist; only unlocked ids become
            // clickable in Start.
            skillSelectBtns = new List<UIClickableItem>(6);
            for (int i = 0; i < 6; i++)
            {
                Quaternion r = Quaternion.identity;
                r.eulerAngles = new Vector3(0, 0, -60 * i);
                // Each button sits 0.1 of the screen height from the centre, 60 degrees apart,
                // starting at the left and turning clockwise. On a 1080-pixel screen the radius is
                // 108.
                Vector3 offset = r * Vector2.left * Screen.height * 0.1f;

                var btn = Instantiate(pfSkillSelectBtn, transform);
                skillSelectBtns.Add(btn);
                btn.name = "SkillBtn " + i;
                btn.id = i;
                btn.transform.position = transform.position + offset;
                // Buttons start hidden and not clickable. ShowSkillButtons makes them visible, and
                // Start enables the unlocked ones.
                btn.btn.enabled = false;
                btn.onClick.Add(OnSkillSelectBtnClick);
                btn.gameObject.SetActive(false);
            }

            InitSkillSpriteDic();
        }

        // Use this for initialization
        void Start()
        {
            toggleBtn.onValueChanged.AddListener(ShowSkillButtons);

            //Unlock Action
            UserData.instance.unlockedSkill.ForEach(delegate (int skillId)
            {
                // Ids outside 0 to 5 are skipped.
                if (skillSelectBtns.IsLegalIndex(skillId))
                {
                    var btn = skillSelectBtns[skillId];
                    btn.btn.enabled = true;
                    Sprite sp = GetSkillImageSprite(skillId);
                    if (sp != null)
                    {
                        btn.btn.image.sprite = sp;
                    }
                }
            }
            );
        }

        void InitSkillSpriteDic()
        {
            skillSpriteDic = new Dictionary<string, Sprite>();
            skillSpriteDic.Add(RES_SkillBorder, Resources.Load<Sprite>(RES_SkillBorder));
            for (int i = 0; i < RES_SkillSprites.Length; i++)
            {
                // Each path is loaded once. A missing resource is stored as null instead of
                // failing.
                skillSpriteDic.Add(RES_SkillSprites[i], Resources.Load<Sprite>(RES_SkillSprites[i]));
            }

            skillImageDic = new Dictionary<string, Sprite>();
            skillImageDic.Add(RES_SkillBorder, Resources.Load<Sprite>(RES_SkillBorder));
            for (int i = 0; i < RES_SkillImage.Length; i++)
            {
                skillImageDic.Add(RES_SkillImage[i], Resources.Load<Sprite>(RES_SkillImage[i]));
            }
        }

        /// <summary>
        /// 按照技能ID获得按钮的按下/没按下状态的sprite资源
        /// </summary>
        Sprite GetSkillButtonSprite(int skillId, bool on = true)
        {
            Sprite ret = null;
            int index = -1;
            string code = null;
            // For skillId 2 the on sprite is at index 4 and the off sprite at 5; an index past the
            // array gives null.
            index = skillId * 2;
            if (!on)
            {
                index += 1;
            }
            if (RES_SkillSprites.IsLegalIndex(index))
            {
                code = RES_SkillSprites[index];
                if (code != null)
                {
                    skillSpriteDic.TryGetValue(code, out ret);
                }
            }
            return ret;
        }

        Sprite GetSkillImageSprite(int skillId)
        {
            Sprite ret = null;
            skillImageDic.TryGetValue(RES_SkillImage[skillId], out ret);
            return ret;
        }

        //是否显示技能选择按钮
        void ShowSkillButtons(bool show)
        {
            skillSelectBtns.ForEach(delegate (UIClickableItem item)
            {
                item.gameObject.SetActive(show);
            });
            // The toggle shows the close image while the ring is open.
            toggleBtn.image.sprite = show ? toggleBtnImageClose : toggleBtnImageOpen;
        }

        void OnSkillSelectBtnClick(UIClickableItem item)
        {
            SetSelectSkill(item.id);
        }

        public void SetSelectSkill(int id)
        {
            Sprite btnSprite = GetSkillButtonSprite(id, true);
            Sprite setDefaultSprite = GetSkillButtonSprite(id, false);
            if (skillBtn != null)
            {
                Image btnImage = skillBtn.image;
                if (btnSprite == null)
                {
                    // When this id has no pressed sprite, the border is used for both states.
                    btnSprite = skillSpriteDic[RES_SkillBorder];
                    setDefaultSprite = btnSprite;
                }
                btnImage.sprite = setDefaultSprite;
                SpriteState spState = new SpriteState();
                spState.pressedSprite = btnSprite;
                skillBtn.spriteState = spState;
            }
            // If the toggle was on, switching it off hides the ring through the listener added in
            // Start.
            toggleBtn.isOn = false;

            // The choice is stored and saved only when a player exists; the button image is
            // updated either way.
            if (GameMain.instance.player != null)
            {
                GameMain.instance.player.currentSkill = id;
                UserData.instance.playerCurrentSkill = id;
                UserData.instance.SaveAsync();
            }
        }
    }
}
