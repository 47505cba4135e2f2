/*
 * Builds a scrollable list of skill cards, one per entry in the player's skill info. Awake records
 * how many skills there are and loads the card prefab from Resources when none is assigned in the
 * Inspector; Start then uses both to create and fill the cards.
 */
using GameBasic.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalderio.UI
{
    public class UISkillList : Menu
    {
        /// <summary>
        /// Preloading Path
        /// </summary>
        public const string PF_SKILLINFO_ITEM = "Menu/UI_SkillItem";

        /// <summary>
        /// Maximum number of cards
        /// </summary>
        public int Numberofcards { get; private set; }

        [Header("Object Reference")]
        public ScrollRect scrollSnap;

        [Header("Prefabs")]
        public UISkillItem pfSkillItem;

        [HideInInspector]
        public List<UISkillItem> items = new List<UISkillItem>();

        protected override void Awake()
        {
            base.Awake();
            // The count is read once here, so skills added to playerSkillInfo after Awake get no
            // card.
            Numberofcards = GameResInfo.instance.playerSkillInfo.Count;
            if (pfSkillItem == null)
            {

                pfSkillItem = Resources.Load<UISkillItem>(PF_SKILLINFO_ITEM);
            }
        }
        void Start()
        {
            InitItem();
        }

        /// <summary>
        /// Initialize Carousel Item Card
        /// </summary>
        private void InitItem()
        {
            var skills = GameResInfo.instance.playerSkillInfo;
            for (int i = 0; i < Numberofcards; i++)
            {
                // Each card is placed under the scroll view's content object, so the ScrollRect
                // scrolls it.
                UISkillItem item = Instantiate(pfSkillItem, scrollSnap.content);
                items.Add(item);
                // Names follow the skill index, for example SkillInfoItem0, SkillInfoItem1.
                item.name = "SkillInfoItem" + i;
                item.SetSkillInfo(skills[i]);
            }
        }
    }
}
