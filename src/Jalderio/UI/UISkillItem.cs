/*
 * Shows one skill's icon and text. It switches to the unlocked artwork and drops the red unlock
 * condition when the skill's id is found in UserData.instance.unlockedSkill. SetSkillInfo must be
 * called before Start, because Start does nothing when no skill has been set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalderio.UI
{
    public class UISkillItem : MonoBehaviour {

        private PlayerSkillInfo skillInfo;

        //unlock  skill
        public const string Unlock_Skill = "_On";
        public const string Unlock_Skill_Background = "UI_frame_Skill_Unlocked";

        public Image background;
        public Image skillImage;
        public Text skillIntroduce;

        private void Start()
        {
            GameResInfo.instance.LocalizeImpl();
            if (skillInfo != null )
            {
                string skillcontent = skillInfo.localization.content;
                string unlockcondition = skillInfo.localization.unlockcondition;
                skillImage.sprite = Resources.Load<Sprite>(skillInfo.imagename);

                // Scans the unlocked list. A match swaps in the unlocked frame and the sprite
                // named imagename plus "_On", and clears the condition text.
                for (int i = 0; i < UserData.instance.unlockedSkill.Count; i++)
                {
                    if (UserData.instance.unlockedSkill[i] == skillInfo.id)
                    {
                        skillIntroduce.text = string.Format("{0}", skillcontent);
                        background.sprite = Resources.Load<Sprite>(Unlock_Skill_Background);
                        skillImage.sprite = Resources.Load<Sprite>(skillInfo.imagename + Unlock_Skill);
                        unlockcondition = string.Empty;
                    }
                }
                // The condition is appended in red on a second line. If the condition is empty,
                // the check below replaces the text with the content alone.
                skillIntroduce.text = string.Format("{0}\n{1}", skillcontent, "<color=#FF2222FF>" + unlockcondition + "</color>");

                if(unlockcondition.Length==0)
                {
                    skillIntroduce.text = skillcontent.ToString();
                }

                if(GameResInfo.instance.language == Language.Chinese_ZH || GameResInfo.instance.language == Language.Japanese_JP)
                {
                    skillIntroduce.font = Resources.Load<Font>("Font_Ch_Jp");
                }else
                {
                    skillIntroduce.font = Resources.Load<Font>("Font_Latin");
                }
            }
        }

        public void SetSkillInfo(PlayerSkillInfo playerSkillInfo)
        {
            // A null argument is ignored, and any earlier skill is kept.
            if (playerSkillInfo != null)
            {
                skillInfo = playerSkillInfo;
               
            }
        }
    }
}
