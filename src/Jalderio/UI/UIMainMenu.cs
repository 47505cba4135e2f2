/*
 * Hosts the main navigation bar. It shows gold and energy, opens the shop, character, skill,
 * settings and video windows on the root menu manager, and stacks content pages in its own
 * MenuManager. The back button closes the top content page; once no page is left, it closes this
 * menu and loads StartScene unless that scene is already active. Start opens the first page only
 * if the container is empty, and that page's back action runs the same Back path.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using GameBasic.UI;

namespace Jalderio.UI
{
    public class UIMainMenu : Menu
    {
        public const string PF_NAME = "UI_MainMenu";
        /// <summary>
        /// Set by the first instance's Awake; later instances leave it pointing at the first.
        /// </summary>
        public static UIMainMenu instance;

        [Header("Nav Left")]
        public Button btnBack;
        public Button btnAds;

        [Header("Nav Center")]
        public Text gold;
        public Text energy;

        [Header("Nav Right")]
        public Button btnChar;
        public Button btnSkill;
        public Button btnShop;
        public Button btnSettings;

        [Header("Window Prefab")]
        public UISkillMenu pfSkillMenu;
        public UIShopMenu pfShopMenu;
        public UIGameSettingMenu pfSettingMenu;
        public UIVideoMenu pfVideoMenu;

        [Header("Content Rect"), Space(10)]
        public RectTransform contentContainer;
        public MenuManager contentManager;

        [Header("GetShopMenu")]
        public UIShopMenu shopMenu;
        public UIShopSelect shopSelect;

        [Header("GetSettingMenu")]
        public UIGameSettingMenu settingMenu;

        [Header("GetSkillMenu")]
        public UISkillMenu skillMenu;

        [Header("GetVideoMenu")]
        public UIVideoMenu videoMenu;

        protected override void Awake()
        {
            base.Awake();

            // [INSTANCE]
            if (instance == null)
            {
                instance = this;
            }

            // [MENU MANAGER]
            contentManager.container = contentContainer;

            // [BUTTON EVENT]
            btnChar.onClick.AddListener(OnCharClick);
            btnShop.onClick.AddListener(OnShopClick);
            btnSkill.onClick.AddListener(OnSkillClick);
            btnSettings.onClick.AddListener(OnGameSettingClick);
            btnAds.onClick.AddListener(OnVideoClick);
        }

        private void Start()
        {
            // [BACK EVENT]
            backEventHandler = (Menu m) =>
            {
                BackCheck();
            };

            // [BUTTON EVENT]
            btnBack.onClick.AddListener(Back);

            // [CONTENT]
            if (contentContainer.childCount == 0)
            {
                // Open = 開啟內容頁面
                // 內容管理頁面 會擁有 相同的返回游戲方法，所以在這裡設定返回行為
                contentManager.Open(0).backEventHandler = (Menu m) =>
                {
                    Back();
                };
            }
        }

        protected override void Update()
        {
            base.Update();
		    // Gold and energy refresh every frame.
		    gold.text = UserData.instance.gold.ToString();

            // The energy reward check runs before energy is read, so the shown value includes it.
            // Infinite energy shows ∞; otherwise energy 3 of 5 reads 3/5.
            UserData.instance.CheckEnergyAutoReward();
            energy.text = UserData.instance.infiniteEnergy ? "∞" : String.Format("{0}/{1}", UserData.instance.energy.ToString(), UserData.instance.maxEnergy.ToString());
        }

        private void OnEnable()
        {
		    // Repeats Update's refresh so the bar is filled as soon as the menu is enabled.
		    gold.text = UserData.instance.gold.ToString();
            UserData.instance.CheckEnergyAutoReward();
            if (UserData.instance.infiniteEnergy)
            {
                energy.text = "∞";
            }
            else
            {
                energy.text = String.Format("{0}/{1}", UserData.instance.energy.ToString(), UserData.instance.maxEnergy.ToString());
            }
        }

        // 返回時
        private void Back()
        {
            // 如果內容管理器的數量有超過零，那就關閉此內容管理器目前的內容頁面
            if (contentManager.Count > 0)
            {
                // One page is closed per press, then BackCheck decides whether the menu itself
                // closes.
                contentManager.CloseTopMenu();
            }

            BackCheck();
        }

        // 返回時
        private void BackCheck()
        {
            // 如果內容管理器的數量是零的話，那就關閉此頁面，並且回到開始頁面
            if (contentManager.Count == 0)
            {
                // Closing the menu outside the start scene loads StartScene with an empty loading
                // text.
                Close();

                // [RETURN START SCENE]
                if (!GameMain.IsStartScene())
                {
                    LevelManager.instance.LoadLevel("StartScene");
                    LevelManager.instance.LoadingText(string.Empty);
                }
            }
        }

        // 開啟配件選單
        private void OnCharClick()
        {
            shopMenu = MenuManager.Root.Open<UIShopMenu>(pfShopMenu);
			shopMenu.label.text = GameResInfo.instance.TextLanguage(shopMenu.label,"角色","Role","配役", "Der Charakter", "Роль", "Ruoli", "الدور", "Papel", "캐릭터", "Papéis", "Rol", "Rôle", "角色");
            // The shop type is written to the first entry of the shop's menuPrefabs, not to an
            // opened page; UIShopMenu opens page 0 in its Start, which runs after this handler.
            shopSelect = shopMenu.contentManager.menuPrefabs[0].GetComponent<UIShopSelect>();
            shopSelect.shopType = ShopType.skinShop;
        }

        // 開啟商店
        private void OnShopClick()
        {
            shopMenu = MenuManager.Root.Open<UIShopMenu>(pfShopMenu);
			shopMenu.label.text = GameResInfo.instance.TextLanguage(shopMenu.label,"商店","Store","商店", "Die Geschäft", "Магазин", "Immagazzinare", "المتجر", "Tienda", "상점", "Loja", "Mağaza", "Boutique", "商店");
            shopSelect = shopMenu.contentManager.menuPrefabs[0].GetComponent<UIShopSelect>();
            // Opens the same shop window as OnCharClick; only the label and shop type differ.
            shopSelect.shopType = ShopType.productShop;
        }

        private void OnSkillClick()
        {
            // Each of these handlers keeps the most recently opened window in its public field.
            skillMenu = MenuManager.Root.Open<UISkillMenu>(pfSkillMenu);
        }

        private void OnGameSettingClick()
        {
            settingMenu = MenuManager.Root.Open<UIGameSettingMenu>(pfSettingMenu);
        }

        private void OnVideoClick()
        {
            videoMenu = MenuManager.Root.Open<UIVideoMenu>(pfVideoMenu);
        }
    }
}
