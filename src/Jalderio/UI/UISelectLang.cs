/*
 * Builds a scrollable language picker. Start creates one item per entry of
 * GameResInfo.LANG_STRARRAY under content. Update then re-applies game text whenever the
 * scroller's selected index changes, which gives a live preview. The back button stores the
 * selected index in UserData, applies it to gameTextInfo, saves and closes the menu.
 */
using GameBasic.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
namespace Jalderio.UI
{
    public class UISelectLang : Menu
    {
        public static UISelectLang instance = null;

        [Header("Ground")]
        public UIVerticalScroller verticalScroller = null;
        public RectTransform content = null;
        [Header("SelectLang")]
        public Button backBtn = null;
        [Header("Prefab")]
        public UISelectLangItem pfItem = null;

        public List<UISelectLangItem> items = new List<UISelectLangItem>();
        public UISelectLangItem item;

        public GameTextInfo gameTextInfo;
        /// <summary>
        /// Selected index from the previous frame. It starts at 0, so index 0 triggers no text
        /// reload until another index has been seen.
        /// </summary>
        int _LastValue;

        void Start()
        {
            for (int i = 0; i < GameResInfo.LANG_STRARRAY.Length; i++)
            {
                item = Instantiate(pfItem, content);
                // Row i is placed at height times i; with a height of 40, item 2 sits at y = 80.
                item.transform.GetComponent<RectTransform>().localPosition = new Vector2(0, item.transform.GetComponent<RectTransform>().rect.height * i);
                item.itemText.text = GameResInfo.LANG_STRARRAY[i];
                item.transform.name = "Item_" + i;
                item.itemID = i;
                items.Add(item);
            }

            // The scroller is shown only after an item exists for every language.
            if (items.Count == GameResInfo.LANG_STRARRAY.Length)
            {
                verticalScroller.gameObject.SetActive(true);
            }

            backBtn.onClick.AddListener(SeleLangClose);

            // The first instance to start is kept; later ones leave it unchanged.
            if (instance == null)
            {
                instance = this;
            }
        }

        protected override void Update()
        {
            base.Update();

            if (verticalScroller.GetResultsIndex()!=_LastValue)
            {
                // The scroller index is cast directly to Language, so entry i of LANG_STRARRAY is
                // read as enum value i.
                GameResInfo.instance.InitText((Language)verticalScroller.GetResultsIndex());
            }

            _LastValue = verticalScroller.GetResultsIndex();
        }


        void SeleLangClose()
        {
            // Whatever index is selected when the back button is pressed becomes the saved
            // language, whether or not it was changed.
            UserData.instance.LanageIndex = verticalScroller.GetResultsIndex();
            gameTextInfo.language = (Language)UserData.instance.LanageIndex;
            GameResInfo.instance.InitText(gameTextInfo.language);
            UserData.instance.SaveAsync();

            Close();
        }
    }
}
