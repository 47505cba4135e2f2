/*
 * A popup that shows a purchase message and a continue button that closes it. Awake fills any
 * missing child references by name before UIShopSelect writes to textInfo, and Start attaches the
 * button and localizes its label.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBasic.UI;
namespace Jalderio.UI
{
    /// <summary>
    /// Card purchase success tips
    /// </summary>
    public class UIShopSelectBuy : GameBasic.UI.Menu
    {
        /// <summary>
        /// Child object names that FindChildComponent matches when the references are not set in
        /// the Inspector.
        /// </summary>
        public const string BTN_NAME = "Btn_Continue";
        public const string INFO_NAME = "Text_Info";
        [HeaderAttribute("Nav")]
        public Button btncontinue;//button
        public Text btnText;
        public Text textInfo;//infomation

        override protected void Awake()
        {
            base.Awake();
            FindChildComponent();
        }
        // Start is called before the first frame update
        void Start()
        {
            // btnText is not searched for by FindChildComponent, so it has to be assigned in the
            // Inspector.
            btncontinue.onClick.AddListener(ClickDispatch);
            btnText.text = GameResInfo.instance.TextLanguage(btnText,
                                                            "继续", "Continue",
                                                            "継続","Weiter","Продолжать",
                                                            "Continue","الاستمرار","Continuar",
                                                            "계속단락","Continuar","Devam et",
                                                            "Continuer","繼續");
        }
        void FindChildComponent()
        {
            // The search runs only if either reference is missing, and it checks direct children
            // only. The info text is taken from the first child of the object named Text_Info.
            if(btncontinue==null || textInfo == null)
            {
                for(int i = 0; i < transform.childCount;i++)
                {
                    RectTransform rect = transform.GetChild(i) as RectTransform;
                    if(rect.name == BTN_NAME)
                    {
                        btncontinue = rect.GetComponent<Button>();
                    }else if(rect.name == INFO_NAME)
                    {
                        textInfo = rect.GetChild(0).GetComponent<Text>();
                    }
                }
            }
        }

        // Click the continue button to close the UI
        void ClickDispatch()
        {
            // Closing goes through the base Menu, which removes this popup.
            Close();
        }
    }
}
