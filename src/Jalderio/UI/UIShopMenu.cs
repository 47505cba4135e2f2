/*
 * Shop window with its own MenuManager of content pages. Awake finds the content container, takes
 * the MenuManager from the same GameObject and hands it the container. Start then opens page 0 and
 * wires the close actions, and gold is refreshed every frame.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using GameBasic.UI;

namespace Jalderio.UI
{
    public class UIShopMenu : Menu
    {
        public const string PF_NAME = "UI_ShopMenu";
        public const string PF_CONTAINER = "Content";

        [Header("Nav Left")]
        public Text label;

        [Header("Nav Center")]
        public Text gold;

        [Header("Nav Right")]
        public Button btnOff;

        [Header("Content Rect")]
        public RectTransform contentContainer;
        public MenuManager contentManager;

        protected override void Awake()
        {
            base.Awake();

            // Must run before the container is handed to the manager below, since it fills
            // contentContainer when that field is unassigned.
            FindContainer();

            // 更新goldText
            gold.text = UserData.instance.gold.ToString();

            // Get內容管理頁面
            contentManager = transform.GetComponent<MenuManager>();

            // 存取容器
            contentManager.container = contentContainer;

        }

        private void Start()
        {
            // 註冊按鈕事件
            btnOff.onClick.AddListener(BackOff);

            backEventHandler = BackHandler;
            // 設定初始頁面
            contentManager.Open(0);
        }

        private void FindContainer()
        {
            //  尋找是否有 Content Container
            if (contentContainer == null)
            {
                // Only direct children are searched; if several are named Content, the last one
                // wins.
                for (int i = 0; i < transform.childCount; i++)
                {
                    RectTransform rect = transform.GetChild(i) as RectTransform;
                    if (rect.name == PF_CONTAINER)
                    {
                        contentContainer = rect;
                    }
                }
            }
        }

        protected override void Update()
        {
            base.Update();
		    gold.text = UserData.instance.gold.ToString();
        }

        // 按下返回按鈕時觸發的函式 : 關閉此頁面
        private void BackHandler(Menu menu)
        {
            // Back closes the window only when at most one page is open.
            if (contentManager.Count <= 1)
            {
                Close();
            }
        }

        // 按下 Off
        private void BackOff()
        {
            Close();
        }
    }
}
