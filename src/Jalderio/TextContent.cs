/*
 * Shows one in-world book holding either localized story or tip text or, for a tip with no text,
 * an image, and fades it in while the player is inside its trigger and out after they leave. The
 * trigger callback only restarts or reverses the fadeIn effect and raises updateFadeIn. Update
 * then drives the fade each frame, flips the book sprite between closed and open as the text alpha
 * leaves or returns to zero, and moves the camera's trace target to the text and back unless the
 * camera is locked. The data and type fields must be set before Start runs, which
 * TextContentManager does right after instantiating the object.
 */
using UnityEngine;
using GameBasic.Effect;
using GameBasic;
using UnityEngine.UI;


namespace Jalderio
{
    public class TextContent : MonoBehaviour
    {
        public const string RES_TIPSBOOK_OPEN_PATH = "UI_Tips_Open";
        public const string RES_TIPSBOOK_CLOSE_PATH = "UI_Tips_Close";

        public const string RES_STORYBOOK_OPEN_PATH = "UI_Story_Open";
        public const string RES_STORYBOOK_CLOSE_PATH = "UI_Story_Close";

        public const string ANIM_AYNIBOOK_FLOAT = "Anim_JalderioBook_Float";

        public const string RES_TIPSIMAGE_PATH = "GameTipsImage/TipsImage_";

        public const string CLONE_GAMEPLAYMENU_NAME = "UI_GPMenu(Clone)";
        public const string CLONE_MOBLIE_NAME = "UI_Mobile";

        /// <summary>
        /// Order matters: the closed sprite of each book sits at an even index and its open sprite
        /// right after it, so bookIndex 0 uses entries 0 and 1 (story) and bookIndex 1 uses entries
        /// 2 and 3 (tips).
        /// </summary>
        static string[] RES_BOOK_SPRITE = new string[]
        {
            RES_STORYBOOK_CLOSE_PATH, RES_STORYBOOK_OPEN_PATH, RES_TIPSBOOK_CLOSE_PATH , RES_TIPSBOOK_OPEN_PATH
        };

        /// <summary>
        /// Read in Start, so it must be assigned between Instantiate and the first frame, as
        /// TextContentManager.Init does.
        /// </summary>
        public TextContentData data { get; set; }

        public TextContentData.Type type;

        [Header("Component Reference")]
        public GameBasic.TriggerChecker playerChecker;
        private GameBasic.TriggerEventHandler playerCheckerHandler;

        [Header("Child Reference")]
        public SpriteRenderer sprite;
        public SpriteRenderer book;
        public Text textContent;

        public CanvasGroup imgContentGroup;
        public ParticleSystem imgPatricle;
        public ParticleSystem.MainModule imgPatricleMain;
        public Animation imgContentAnim;
        public Image imgContent;
        /// <summary>
        /// When true, the image group and its particles fade together with the text; when false,
        /// the image group is deactivated in Start.
        /// </summary>
        public bool isImgContent;

        [Header("Animation")]
        public ColorEffect fadeIn;
        /// <summary>
        /// Raised by the trigger callback and cleared by UpdateTextColor once the effect reports
        /// done, so the fade only advances while a transition is in progress.
        /// </summary>
        private bool updateFadeIn;

        public int bookIndex;
        public Sprite[] bookSprite;

        private GameObjectAudio audio;

        /// <summary>
        /// Loads the sprites in the same order as RES_BOOK_SPRITE, so bookSprite keeps the
        /// closed/open pairing that IsClose and UpdateBook index into.
        /// </summary>
        private void Awake()
        {
            audio = GetComponent<GameObjectAudio>();

            bookSprite = new Sprite[RES_BOOK_SPRITE.Length];
            for (int i = 0; i < bookSprite.Length; i++)
            {
                bookSprite[i] = Resources.Load<Sprite>(RES_BOOK_SPRITE[i]);
            }
        }

        void Start()
        {

            GameResInfo.instance.LocalizeImpl();

            // A tip with empty localized text is shown as an image whose resource name is built
            // from scene and order; for example, scene "Level1" with order 2 loads
            // "GameTipsImage/TipsImage_Level1_2".
            if (type == TextContentData.Type.GameTips && data.localization.text.Length == 0)
            {
                imgContent.sprite = Resources.Load<Sprite>(RES_TIPSIMAGE_PATH + data.scene + "_" + data.order);
                isImgContent = true;
            }
            else
            {
                textContent.text = data.localization.text;
                isImgContent = false;
            }

            // Runs after the branch above, so a story entry with localization always ends up in
            // text mode.
            if(type == TextContentData.Type.StoryLine && data.localization != null)
            {
                textContent.text = data.localization.text;
                isImgContent = false;
            }

            imgPatricleMain = imgPatricle.main;
            // Slows the floating animation to a fifth of its normal speed.
            imgContentAnim[ANIM_AYNIBOOK_FLOAT].speed = 0.2f;

            imgContentGroup.gameObject.SetActive(isImgContent);

            if(type == TextContentData.Type.StoryLine)
                bookIndex = 0;
            else
                bookIndex = 1;

            // Every book starts on its closed sprite; UpdateBook opens it once the text becomes
            // visible.
            book.sprite = bookSprite[bookIndex * 2];

            // Starts the text, and for image content the group alpha and particle color, at the
            // fade's start color, so nothing shows until the player triggers the fade.
            if (isImgContent)
            {
                imgContentGroup.alpha = fadeIn.startColor.a;
                imgPatricleMain.startColor = fadeIn.startColor;
            }               
            textContent.color = fadeIn.startColor;

            playerCheckerHandler = playerChecker.CheckTag("Player");
            // On enter the effect is restored and started if idle; on any other event it is
            // reversed; both cases hand the work to UpdateTextColor through updateFadeIn.
            playerCheckerHandler.callback = (cld, e) =>
            {
                if (e == TriggerEvent.Enter)
                {
                    fadeIn.Restore();
                    if (!fadeIn.IsRunning())
                    {
                        fadeIn.Start();
                    }
                    updateFadeIn = true;

                }
                else
                {
                    fadeIn.Reverse();
                    updateFadeIn = true;
                }
            };

            // Chinese_Hk and Japanese_JP use the "Font_Ch_Jp" font, and every other language uses
            // "Font_Latin".
            if(GameResInfo.instance.language == Language.Chinese_Hk || GameResInfo.instance.language == Language.Japanese_JP)
            {
                textContent.font = Resources.Load<Font>("Font_Ch_Jp");
            }
            else
            {
                textContent.font = Resources.Load<Font>("Font_Latin");
            }
        }

        void Update()
        {
            UpdateCamTarget();
            UpdateTextColor();
            UpdateBook();
        }

        /// <summary>
        /// Copies the fade's current color to the text and, for image content, to the group alpha
        /// and particle start color, so all of them stay in step.
        /// </summary>
        void UpdateTextColor()
        {
            if (updateFadeIn)
            {
                fadeIn.Update();                
                if (isImgContent)
                {
                    imgContentGroup.alpha = fadeIn.current.a;
                    imgPatricleMain.startColor = fadeIn.current;
                }
                textContent.color = fadeIn.current;

                if (fadeIn.IsDone())
                    updateFadeIn = false;
            }
        }

        void UpdateBook()
        {
            

            // Text alpha above zero with a closed book opens it and plays the open sound once,
            // because the sprite change makes IsClose false on later frames.
            if (textContent.color.a > 0 && IsClose())
            {
                book.sprite = bookSprite[bookIndex * 2 + 1];
                PlayBookOpen();
            }
            // Only an alpha of exactly zero closes the book, so it stays open until the reversed
            // fade has fully finished.
            if (textContent.color.a == 0 && !IsClose())
            {
                book.sprite = bookSprite[bookIndex * 2];
                PlayBookClose();
            }
        }

        /// <summary>
        /// Treats the book as closed when it shows the even-index sprite of its pair, for example
        /// bookSprite[2] for the tips book.
        /// </summary>
        bool IsClose()
        {
            bool result = false;
            if (book.sprite == bookSprite[bookIndex * 2]) result = true;
            else result = false;

            return result;
        }


        /// <summary>
        /// Takes the camera when the player is touching, the fade has begun and the camera is not
        /// yet on this text; gives it back when the player has left while the camera still traces
        /// this text.
        /// </summary>
        void UpdateCamTarget()
        {
            CamControl camCtrl = GameMain.instance.camCtrl;
            if (camCtrl.IsTraceTargetLocked())
                return;

            bool changeTarget = false;
            bool isTargetExist = camCtrl.trace.target == textContent.transform;
            if (playerCheckerHandler.Touch)
            {
                if (!isTargetExist && fadeIn.Progress > 0)
                {
                    changeTarget = true;
                }
            }
            else
            {
                if (isTargetExist)
                {
                    changeTarget = true;
                }
            }

            if (changeTarget)
            {
                // SaveTraceTarget runs before SetTraceTarget so that RestoreTraceTarget can return
                // the camera to whatever it traced before this book took it.
                if (!fadeIn.IsReversed())
                {
                    camCtrl.SaveTraceTarget();
                    camCtrl.SetTraceTarget(textContent.transform);
                }
                else
                {
                    camCtrl.RestoreTraceTarget();
                }
            }
        }

        void PlayBookOpen()
        {
            audio.PlayOneShot("Audio_BookOpen");
        }

        void PlayBookClose()
        {
            audio.PlayOneShot("Audio_BookClose");
        }
    }
}
