/*
 * Builds a swipeable shop of cards and handles what a click on a card does, in either the skin
 * shop or the product shop depending on shopType. Awake fixes the card count from the matching
 * GameResInfo list and loads any missing prefabs. Start then rebuilds the cards inside scrollSnap
 * and wires each card's OnClick back to this menu. A click on a skin card buys it with gold,
 * starts a native payment, reports too little gold, or equips an owned skin, while a product card
 * always goes through the native payment. Payment results come back through static callbacks on
 * UnityToJavaClass, so each purchase replaces the handlers set by the one before, and rewards are
 * written to UserData and saved.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using GameBasic.UI;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Jalderio.UI
{
   public class UIShopSelect : GameBasic.UI.Menu
    {
        /// <summary>
        /// Resources paths that FindPfShopSelectitem uses only when the matching prefab field was
        /// left empty in the Inspector.
        /// </summary>
        public const string PF_SHOP_ITEM = "Menu/UI_ShopMenu_ShopSelectItem";
        public const string PF_SHOP_ITEM_BUY = "Menu/UI_ShopMenu_ShopSelectBuy";
        [HeaderAttribute("Object Reference")]
        public HorizontalScrollSnap scrollSnap;    //Swipe Effect Objects  Cards Group

        [HeaderAttribute("Prefabs")]
        public UIShopSelectItem pfShopSelectItem;   //Component Prefab
        public UIShopSelectBuy pfShopSelectBuy;     //Component Prefab

        /// <summary>
        /// Holds the last popup opened by a click. OnBackHandle closes the shop only while this
        /// field is null, so once a popup has been assigned the back action leaves the shop open.
        /// </summary>
        [HeaderAttribute("GetShopSelectBuy")]
        public UIShopSelectBuy shopSelectBuy;       //Bought the item successfully ，pop up UI
        /// <summary>
        /// Must be set before Awake, because Awake uses it to pick the card count and InitItem uses
        /// it to choose which builder runs.
        /// </summary>
        public ShopType shopType ;                  //Switch shops


        [DllImport("__Internal")]
        private static extern void _PlayAdsFail(string message);                  //IOS Buy again
        /// <summary>
        /// Taken once in Awake from the size of this shop's data list. The init loops index that
        /// list from 0 to this count, so the list must not shrink after Awake.
        /// </summary>
        public int Numberofcards { get; private set; }     //Number of cards
        /// <summary>
        /// Filled in creation order by the init methods, so a card's index here equals its position
        /// in the data list.
        /// </summary>
        [HideInInspector]
        public List<UIShopSelectItem> items = new List<UIShopSelectItem>();   //Components card
        /// <summary>
        /// The card currently shown as equipped. OnClick looks it up again from items before
        /// switching skins.
        /// </summary>
        private UIShopSelectItem inUseItem;        //skin card
        private JSONObject _JavaShopInfoJson = new JSONObject();
        private string _IOSMessage = "Unable to buy again";          //IOS  Buy again note message
        /// <summary>
        /// Base setup runs first, then the count is read from GameResInfo.instance, which therefore
        /// has to exist before this menu wakes.
        /// </summary>
        override protected void Awake()
        {
            base.Awake();
            if (shopType ==ShopType.skinShop)
            {
                Numberofcards = GameResInfo.instance.playerSkinData.Count;
            }
            else
            {
                Numberofcards = GameResInfo.instance.productData.Count;
            }
            // Prefabs are resolved here so that they are ready before Start's InitItem
            // instantiates them.
            FindPfShopSelectitem();
        }
 
        void Start()
        {
            InitItem();
            // Routes the menu's back action to OnBackHandle.
            backEventHandler = OnBackHandle;
        }
        public void FindPfShopSelectitem()
        {
            // Each prefab is loaded only if none was assigned, so a reference set in the Inspector
            // takes precedence over the Resources path.
            if (pfShopSelectItem == null)
            {
                pfShopSelectItem = Resources.Load<UIShopSelectItem>(PF_SHOP_ITEM);
            }
            if (pfShopSelectBuy == null)
            {
                pfShopSelectBuy = Resources.Load<UIShopSelectBuy>(PF_SHOP_ITEM_BUY);
            }
        }

        //Return  back button  event
        void OnBackHandle(Menu menu)
        {
            // While a popup reference is held, this handler does nothing and the shop stays open.
            if (shopSelectBuy == null)
            {
                Close();
            }
        }

        /// <summary>
        /// Determination of operation   to clothing " buy "–>" use "-> "use "
        /// </summary>
        /// <param name="item"></param>
        void OnClick(UIShopSelectItem item)
        {
            UserData userData = UserData.instance;


            // Skin cards branch on ownership: a locked card leads to one of three purchase
            // outcomes, and an owned card can be equipped.
            if (shopType == ShopType.skinShop)
            {
                //unlock
                if (!item.unlock)
                {
                   //Buy
                   if (userData.gold >= item.price &&item.money==null)
                    {
                        // The gold purchase applies only to cards without a money label. For
                        // example, with 500 gold and a price of 300, the popup opens and gold
                        // drops to 200 a few steps below.
                        AudioManager.instance.PlayUIBuy();
                        // The popup is opened first so its text can be set on the returned
                        // instance. The skin name is appended on a new line inside angle brackets.
                        shopSelectBuy = MenuManager.Root.Popup<UIShopSelectBuy>(pfShopSelectBuy, true);
                        shopSelectBuy.textInfo.text = GameResInfo.instance.TextLanguage(shopSelectBuy.textInfo,
                                                                                        "恭喜您获得了","You Got It",
                                                                                        "獲得","Zugang zu","получить",
                                                                                        "Ottenere","الحصول على","Obtener",
                                                                                        "얻다","Obter","Almak",
                                                                                        "Obtenir","恭喜您獲得了"
                        )+"\n<" + item.skinData.localization.name + ">";
                        // Marking the card unlocked before refreshing makes CheckUpdateData show
                        // the "use" label instead of the price.
                        item.unlock = true;
                        UpdateClickItem(item);
                        //Increase the maximum energy value
                        switch (item.skinData.id)
                        {
                            // Some skin ids grant a permanent bonus when bought with gold. Ids 5
                            // and 6 add 1 max energy, 7 and 10 add 2, and 11 adds 4. Id 9 adds one
                            // revive chance and 12 adds three. Any other id grants nothing.
                            case 5:
                                userData.maxEnergy += 1;
                                break;
                            case 6:
                                userData.maxEnergy += 1;
                                break;
                            case 7:
                                userData.maxEnergy += 2;
                                break;
                              
                            case 9:
                                userData.playerReviveChance++;
                                break;
                                
                            case 10:
                                userData.maxEnergy += 2;
                                break;
                            case 11:
                                userData.maxEnergy += 4;
                                break;
                            case 12:
                                userData.playerReviveChance += 3;
                                break;
                        }


                        // Gold is deducted and the unlock is recorded before one save persists the
                        // bonus, the cost and the unlock together.
                        userData.gold -= item.price;
                        UserData.instance.UnlockPlayerSkin(item.id);
                        userData.SaveAsync();
                    }
                    //iAP money
                    else if (item.money != null)
                    {
                        // The mask stays up while the native payment runs. The success callback
                        // and the failure callback both close it.
                        UIBuyMask.instance.ShowMask();
                        // The lambda captures this card. Any later purchase replaces this static
                        // handler, so a success call always rewards the card whose purchase set
                        // the handler last.
                        UnityToJavaClass._GooglePaySuccess = () => {
                            UIBuyMask.instance.CloseMask();
                            shopSelectBuy = MenuManager.Root.Popup<UIShopSelectBuy>(pfShopSelectBuy, true);
                            IAPPaymentSuccess(item);
                        };
                        UnityToJavaClass._GooglePayFail = UIBuyMask.instance.CloseMask;
                        // The product id sent to the native side comes from the skin data.
                        // UserData is not touched in this branch until the success callback runs.
                        UnityToJavaClass.instance.UnityToGooglePayMessage(item.skinData.DuGameProductid);
                    }
                    //Money is not enough
                    else
                    {
                        // Reached when gold is below the price and there is no money label. Only a
                        // message popup is shown, and nothing is changed or saved.
                        shopSelectBuy = MenuManager.Root.Popup<UIShopSelectBuy>(pfShopSelectBuy, true);
                        shopSelectBuy.textInfo.text = GameResInfo.instance.TextLanguage(shopSelectBuy.textInfo
                                                                                    ,"额，钱没带够"
                                                                                    ,"Well,money isn't enough"
                                                                                    ,"え、お金が足りない"
                                                                                    ,"Hmm,das Geld ist nicht genug"
                                                                                    ,"Эх, принести деньги недостаточно"
                                                                                    ,"Oh, non con denaro a sufficienza"
                                                                                    ,"المبلغ، النقود غير كافية"
                                                                                    ,"uf, el dinero es insuficiente"
                                                                                    ,"돈을 많이 가지고 오지 않았다"
                                                                                    ,"Oh, sem dinheiro suficiente"
                                                                                    ,"Miktar, para yeterli değil"
                                                                                    ,"Eh, l’argent n’est pas assez"
                                                                                    ,"額,錢沒帶夠");
                    }
                }
                //In use
                else
                {
                    // Clicking the skin that is already equipped does nothing.
                    if (item.id != userData.skin)
                    {
                        AudioManager.instance.PlayUIButton();
                        //Update your current skin card
                        inUseItem = items[userData.skin];
                        // The previous card was looked up by using the equipped skin id as an
                        // index into items, which relies on card order matching skin ids. The
                        // equipped id is then switched to the clicked card.
                        userData.skin = item.id;
                        // The old card is cleared and refreshed before the new one is marked, so
                        // only one card shows the in-use label.
                        if (inUseItem != null)
                        {
                            inUseItem.InUse = false;
                            UpdateClickItem(inUseItem);
                        }
                        item.InUse = true;
                        inUseItem = item;
                        UpdateClickItem(item);
                        userData.SaveAsync();
                    }
                }
            }
            else
            {
                // Product cards always go through the native payment. Their reward is applied only
                // when the success callback fires, and a failure just closes the mask.
                UIBuyMask.instance.ShowMask();
                UnityToJavaClass._GooglePaySuccess = () =>
                {
                    UIBuyMask.instance.CloseMask();
                    AudioManager.instance.PlayUIButton();
                    // Product id 0 adds 1200 gold, id 1 adds 5600, and ids 2 and 3 turn on
                    // infinite energy and infinite life. Any other id changes nothing but still
                    // saves.
                    switch (item.productData.id)
                    {
                        case 0:
                            userData.gold += 1200f;
                            break;
                        case 1:
                            userData.gold += 5600f;
                            break;
                        case 2:
                            userData.infiniteEnergy = true;
                            break;
                        case 3:
                            userData.infiniteLife = true;
                            break;
                    }
                   UserData.instance.SaveAsync();
                };
                UnityToJavaClass._GooglePayFail = UIBuyMask.instance.CloseMask;
                UnityToJavaClass.instance.UnityToGooglePayMessage(item.productData.DuGameProductid);
            }
        }

        /// <summary>
        /// Component initialization
        /// </summary>
        public void InitItem()
        {
            // Existing cards are detached from the scroll snap and destroyed, so calling InitItem
            // again rebuilds the shop instead of adding duplicate cards.
            if (scrollSnap._screensContainer.childCount > 0)
            {
                GameObject[] tempObjects;
                scrollSnap.RemoveAllChildren(out tempObjects);
                foreach (GameObject item in tempObjects)
                {
                    Destroy(item);
                }
            }
            
            // The list is cleared after the old objects are removed, keeping items and the
            // container in step before new cards are added.
            items.Clear();       
            if (shopType == ShopType.skinShop)
            {
                InitSkinItem();
            }
            else
            {
                InitGoodsItem();
            }
            // Once the new children exist, the scroll snap rescans its container for them and then
            // updates its layout.
            scrollSnap.InitialiseChildObjectsFromScene();
            scrollSnap.UpdateLayout();
        }
        /// <summary>
        /// Update  the UI 
        /// </summary>
        /// <param name="item"></param>
        void UpdateClickItem(UIShopSelectItem item)
        {
            // Every visual refresh goes through the card's own CheckUpdateData, which reads its
            // InUse, unlock, money and price fields.
            item.CheckUpdateData();
        }
        /// <summary>
        /// Skin card item initialization
        /// </summary>
        private void InitSkinItem()
        {
            List<PlayerSkinData> skinData = GameResInfo.instance.playerSkinData;
            for (int i = 0; i < Numberofcards; i++)
            {
                // The equipped and unlocked flags are read from UserData for each skin id, so a
                // rebuild reflects saved progress.
                bool inUse = skinData[i].id == UserData.instance.skin;    //Judge to use already
                bool unlock = UserData.instance.IsSkinUnlocked(skinData[i].id);    //Judge unlock already
                
                //Create Skin Card
                UIShopSelectItem item = Instantiate(pfShopSelectItem, scrollSnap._screensContainer);
                items.Add(item);
                // Data and flags are assigned right after Instantiate, before the card's own Start
                // runs and fills its texts and images from skinData.
                item.OnClick = OnClick;
                item.skinData = skinData[i];
                // Cards are named by index, for example Card_0 and Card_1.
                item.name = "Card_" + i;
                item.shopType = ShopType.skinShop;
                item.InUse = inUse;
                item.unlock = unlock;
                UpdateClickItem(item);
            }
        }
        /// <summary>
        /// Prop card initialization
        /// </summary>
        void InitGoodsItem()
        {
            List<ProductData> productData = GameResInfo.instance.productData;
            for (int i = 0; i < Numberofcards; i++)
            {
                //Create Prop Card
                UIShopSelectItem item = Instantiate(pfShopSelectItem, scrollSnap._screensContainer);
                items.Add(item);
                item.OnClick = OnClick;
                // Product cards get only data and type here. Their sold-out state is decided in
                // the card's own Start.
                item.productData = productData[i];
                item.name = "Goods_" + i;
                item.shopType = ShopType.productShop;
                UpdateClickItem(item);
            }
        }

        void PaymentFail()
        {
            Debug.Log("支付失败");
        }

        /// <summary>
        /// Called from the payment success callback right after the popup is opened, so
        /// shopSelectBuy is set when the message is written.
        /// </summary>
        void IAPPaymentSuccess(UIShopSelectItem _item)
        {
            UserData userData = UserData.instance;
            if (shopType == ShopType.skinShop)
            {
                //unlock card
                shopSelectBuy.textInfo.text = GameResInfo.instance.TextLanguage(
                                                                                "恭喜您获得了\n<" + _item.skinData.localization.name + ">\n 皮肤", "You Got It\n<" + _item.skinData.localization.name + ">\n Skin",
                                                                                "取得する\n<" + _item.skinData.localization.name + ">\n スキン","Um\n<" + _item.skinData.localization.name + ">\n Die Haut", "получить\n<" + _item.skinData.localization.name + ">\n nкожа",
                                                                                "Ottenere\n<" + _item.skinData.localization.name + ">\n La Pelle", "حصل على\n<" + _item.skinData.localization.name + ">\n الجلد","Ganó\n<" + _item.skinData.localization.name + ">\n La piel",
                                                                                "획득\n<" + _item.skinData.localization.name + ">\n 피부", "Obter\n<" + _item.skinData.localization.name + ">\n A pele","almak\n<" + _item.skinData.localization.name + ">\n cilt",
                                                                                "Obtenir\n<" + _item.skinData.localization.name + ">\n Peau", "獲得了\n<" + _item.skinData.localization.name + ">\n 皮膚");
                // The card is unlocked and refreshed before the bonus and the unlock record are
                // applied.
                _item.unlock = true;
                UpdateClickItem(_item);
                // Skin ids 15 and 16 each add two revive chances when paid for. Other skins add no
                // bonus.
                switch (_item.skinData.id)
                {
                    case 15:
                          userData.playerReviveChance += 2;
                        break;
                    case 16:
                        userData.playerReviveChance += 2;
                        break;
                }
           
                UserData.instance.UnlockPlayerSkin(_item.id);
            }
            else
            {
                // Uses the same product rewards as the product branch of OnClick: 1200 or 5600
                // gold, or the infinite energy or infinite life flag.
                switch (_item.productData.id)
                {
                    case 0:
                        userData.gold += 1200f;
                        break;
                    case 1:
                        userData.gold += 5600f;
                        break;
                    case 2:
                        userData.infiniteEnergy = true;
                        break;
                    case 3:
                        userData.infiniteLife = true;
                        break;
                }
            }
            Debug.Log("支付成功");
            // One save covers every branch above.
            userData.SaveAsync();
        }

        void PaymentOverTime()
        {
            Debug.Log("支付超时");
        }
    }
}
