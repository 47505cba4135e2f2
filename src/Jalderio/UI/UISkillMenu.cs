/*
 * A skill help menu that hosts its own MenuManager for sub menus inside a content container and
 * opens the first of them on Start. The container is found by child name when not assigned, and
 * Awake hands it to the manager, so it is resolved before that assignment.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBasic.UI;
using System;

namespace Jalderio.UI
{
    /// <summary>
    /// Skill help menu
    /// </summary>
    public class UISkillMenu : GameBasic.UI.Menu
    {
        public const string PF_NAME = "UI_SkillMenu";
        public const string PF_CONTAINER = "Content";

        [HeaderAttribute("Nav Left")]
        public Text label; //Label

        [HeaderAttribute("Nav Right")]
        public Button btnOff;//Off Button

        [HeaderAttribute("Content Rect")]
        public RectTransform contentContainer;//content container
        public MenuManager contentManager;//content sub  menu manager

        override protected void Awake()
        {
            base.Awake();
            FindContainer();
            // Requires a MenuManager component on this same GameObject.
            contentManager = transform.GetComponent<MenuManager>();
            contentManager.container = contentContainer;
        }
        void Start()
        {
            btnOff.onClick.AddListener(BackOff);
            label.text = GameResInfo.instance.TextLanguage(label
                                                            ,"技能","Skill"
                                                            , "技能", "Die Technik", "Умение",
                                                            "Capacità", "المهارات", "Pericia",
                                                            "기능", "Habilidades", "Beceri",
                                                            "Compétences", "技能");
            backEventHandler = BackHandler;
            // Opens sub menu index 0 of the inner manager after the back handler is in place.
            contentManager.Open(0);
        }
        void FindContainer()
        {
            if(contentContainer == null)
            {
                for(int i = 0; i < transform.childCount; i++)
                {
                    RectTransform rect = transform.GetChild(i) as RectTransform;
                    // Only direct children named Content match. If several children match, the
                    // last one found is used.
                    if(rect.name == PF_CONTAINER)
                    {
                        contentContainer = rect;
                    }
                }
            }
        }
        void BackHandler(Menu menu)
        {
            // Closes the whole menu only when the inner manager holds at most one menu. Otherwise
            // this handler does nothing.
            if(contentManager.Count <= 1)
            {
                Close();
            }
        }

        // Close the menu
        void BackOff()
        {
            Close();
        }
    }
}
