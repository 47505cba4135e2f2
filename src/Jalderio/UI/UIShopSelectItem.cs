/*
 * Represents one shop card. UIShopSelect fills its data fields and click handler, and then Start
 * fills texts and images from skinData or productData depending on shopType. CheckUpdateData picks
 * the button label from the card's current state; it runs here and also from the shop after
 * purchases and skin changes. A button press is forwarded to OnClick with this card as the
 * argument.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Jalderio.UI
{
    public class UIShopSelectItem : MonoBehaviour
    {
        public const string NAME_PANEL_TITLE = "Panel_Title";
        public const string NAME_BTN_BUY = "Btn_Buy";

        /// <summary>
        /// Background picture of the card
        /// </summary>
        public const string IMG_SKINBG_PATH = "UI_Role_Bg";
        public const string IMG_PRODUCTBG_PATH = "UI_Product_BG";

        public const string IMG_ENERGY_PATH = "UI_Icon_Energy";
        public const string IMG_PLAYERLIFE_PATH = "UI_PlayerLife";
   
        public int id;     //card ID

        public ShopType shopType;   //shop type

        public string title;   //title

        /// <summary>
        /// Null means the card is sold for gold. Otherwise it holds the button label, built as "$"
        /// plus the data's money value, for example "$2".
        /// </summary>
        public string money;   //Purchase currency type

        /// <summary>
        /// The gold price, copied from skinData when that price is nonzero.
        /// </summary>
        public float price;     //The card price

        /// <summary>
        /// unlock "true"、 locking "false"
        /// </summary>
        public bool unlock;
        /// <summary>
        /// InUse "true"      Other "false"
        /// </summary>
        public bool InUse;
        /// <summary>
        /// The currency  image
        /// </summary>
        public string pfName;

        [HeaderAttribute("Shop Bg")]
        public Image imgBg;//Card background image  UI_Role_Bg

        [HeaderAttribute("Shop Top")]
        public Text textTitle;//card title


        [HeaderAttribute("Shop Center")]
        public GameObject panelGold;
        public Image shopImage; //card picture
        public Image describeImage;
        public Text skinDescribe;
        public Text productDescribe;

        [HeaderAttribute("Shop Bottom")]
        public Button btnBuy;//card button
        public Image btnGoldImage;
        public Image _Img_Jewel;
        public Text btnBuyTxt;

        /// <summary>
        /// Set by UIShopSelect. ClickDispatch passes this card to it.
        /// </summary>
        public System.Action<UIShopSelectItem> OnClick;//button event

        public PlayerSkinData skinData { get; set; } //Skin card Message
        public ProductData productData { get; set; } //Prop card message

        private string _Str_Prefix;
        public JSONObject _JavaShopElemJson = new JSONObject();


        /// <summary>
        /// Runs after the shop has assigned shopType and the data, since the shop sets them right
        /// after Instantiate.
        /// </summary>
        void Start()
        {
            if(shopType == ShopType.skinShop)
            {
                SkinItem();
            }else
            {
                GoodsItem();
            }


            btnBuy.onClick.AddListener(ClickDispatch);

            // Chinese and Japanese load one font resource, and every other language loads the
            // Latin font.
            if(GameResInfo.instance.language == Language.Chinese_ZH || GameResInfo.instance.language == Language.Japanese_JP)
            {
                textTitle.font = Resources.Load<Font>("Font_Ch_Jp");
            }else
            {
                textTitle.font = Resources.Load<Font>("Font_Latin");
            }
        }

        void ClickDispatch()
        {
            // If no handler has been assigned, clicks are ignored.
            if (OnClick != null)
            {
                OnClick(this);
            }
        }

        void SkinItem()
        {
            // Localization is applied before the localized name and description are read.
            GameResInfo.instance.LocalizeImpl();
            _Str_Prefix = GameResInfo.instance.TextLanguage("￥", "$", "￥", "€", "р.", "€", "AED", "€", "$", "€", "TL", "€", "HK$");
            id = skinData.id;
            pfName = skinData.pfName;
            skinDescribe.text = skinData.localization.description;
            textTitle.text = skinData.localization.name;
            shopImage.sprite = Resources.Load<Sprite>(skinData.imagePath);
            panelGold.SetActive(false);
            imgBg.sprite = null;
        
            // A nonzero gold price wins: the card is sold for gold and money is cleared. Only when
            // the price is 0 and money is positive does the card get a money label and hide the
            // gold icon. When both are zero, neither field is changed here.
            if (skinData.price != 0){
                price = skinData.price;
                money = null;
            } else if ( skinData.money > 0) {
                if (GameResInfo.instance._JavaRetunrJson != null)
                {
                    _JavaShopElemJson = GameResInfo.instance._JavaRetunrJson;
                  
                }
                  money = "$" + skinData.money;
                btnGoldImage.gameObject.SetActive(false);
            }

            CheckUpdateData();
        }

        void GoodsItem()
        {
            GameResInfo.instance.LocalizeImpl();
           _Str_Prefix = GameResInfo.instance.TextLanguage("￥","$","￥","€","р.","€","AED","€","$","€","TL","€","HK$");
            if (GameResInfo.instance._JavaRetunrJson!=null) {
                _JavaShopElemJson = GameResInfo.instance._JavaRetunrJson;
            }
            // Product cards are always labelled with money and never with a gold price.
            money = "$" + productData.money;
            id = productData.id;
            productDescribe.text = productData.description;
            textTitle.text = productData.localization.name;
            shopImage.sprite = Resources.Load<Sprite>(productData.imagePath);
            skinDescribe.gameObject.SetActive(false);
            btnGoldImage.gameObject.SetActive(false);
            imgBg.sprite = null;

            // Products 2 and 3 get the energy icon and the life icon respectively. Other products
            // keep whatever describeImage already shows.
            if(id == 2)
            {
                describeImage.sprite = Resources.Load<Sprite>(IMG_ENERGY_PATH);
            }
            if(id == 3)
            {
                describeImage.sprite = Resources.Load<Sprite>(IMG_PLAYERLIFE_PATH);
            }

            // The label is refreshed before the sold-out check, so the sold-out text overrides the
            // price.
            CheckUpdateData();

            // Products 2 and 3 can only be bought once. When the matching infinite flag is set,
            // the button is disabled and shows a sold-out label.
            if((id == 2 && UserData.instance.infiniteEnergy)||(id == 3 && UserData.instance.infiniteLife))
            {
                btnBuy.interactable = false;
                btnBuyTxt.text = GameResInfo.instance.TextLanguage(btnBuyTxt,
                                                                        "售罄","Sell Out",
                                                                        "完売","Ausverkauft","распродать",
                                                                        "Venduto","بيعت","Vendido",
                                                                        "매진","Sold out","Satıldı",
                                                                        "Vendu","售罄");
            }
        }

        /// <summary>
        /// For skins, the label is chosen in priority order: in use, then unlocked, then money
        /// label, then gold price. For example, an unlocked card with price 300 that is not
        /// equipped shows the "use" label, not 300. Product cards always show money.
        /// </summary>
        public void CheckUpdateData()
        {
            if (shopType == ShopType.skinShop)
            {
                //if skin is inUse
                if (InUse)
                {
                    btnBuyTxt.text = GameResInfo.instance.TextLanguage(btnBuyTxt
                                                                        ,"使用中","InUse"
                                                                        , "使用中", "Besetzen", "В процессе использования",
                                                                        "In Uso", "يتم الاستخدام", "En uso",
                                                                        "사용중", "Em uso", "Kullanımda",
                                                                        "En cours d’utilisation", "使用中");
                    // The gold icon is hidden once the skin is owned.
                    btnGoldImage.gameObject.SetActive(false);
                }
                //if skin is unlock
                else if (unlock)
                {
                    btnBuyTxt.text = GameResInfo.instance.TextLanguage(btnBuyTxt 
                                                                        ,"求使用","PleaseUse"
                                                                        , "使用ください", "Bitte nutzen", "Просить использовать",
                                                                        "Per Usare", "طلب الاستخدام", "Por usar",
                                                                        "사용을 구원한다", "Para uso", "Kullanmak iste",
                                                                        "Utiliser", "求使用");
                    btnGoldImage.gameObject.SetActive(false);

                }
                //RMB to buy
                else if (money != null)
                {
                    btnBuyTxt.text = money;
                }
                //Gold to buy
                else
                {
                    btnBuyTxt.text = price.ToString();
                }
            }
            else
            {
                btnBuyTxt.text = money;
            }
        }
    }
}
