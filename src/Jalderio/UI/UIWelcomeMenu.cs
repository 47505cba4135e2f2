/*
 * A title screen that wires the quit and start buttons and makes the back action quit the game. On
 * Start it sets up the language. When GameMain.instance._IsJapanJalderio is set, Japanese is
 * stored, applied and saved. Otherwise the language picker is shown only on the first launch. In
 * both cases firstGame is then cleared and saved.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBasic.UI;
using UnityEngine.SceneManagement;

namespace Jalderio.UI
{
    /// <summary>
    /// Welcome Screen
    /// </summary>
    public class UIWelcomeMenu : GameBasic.UI.Menu
    {
        public Button btnQuit;   //Exit button
        public Button btnEnter;//Into the button
        public Text enterText;

        [HeaderAttribute("Pop PFWindow")]

        public UIQuitGame pfUIQuitGame;     //Pop mode menu
        public UISelectLang uiSelectLang;   // SelectLang UI window 
        void Start()
        {
            btnQuit.onClick.AddListener(ExitGame);
            btnEnter.onClick.AddListener(OnStartBtnClick);
            backEventHandler = (m) => {
                //Quit, top-level menu
                GameMain.Quit();
            };


            //Launch language selection UI 
            if (GameMain.instance._IsJapanJalderio)
            {
                UserData.instance.LanageIndex = (int)Language.Japanese_JP;
                GameResInfo.instance.InitText((Language)UserData.instance.LanageIndex);
                UserData.instance.SaveAsync();
            }
            else
            {
                uiSelectLang.gameObject.SetActive(UserData.instance.firstGame);
            }
            // Cleared after the check above, so the picker appears on only one launch.
            UserData.instance.firstGame = false;
            UserData.instance.SaveAsync();
        }
        public void OnStartBtnClick()
        {
            // Needs a parent menu manager. Without one, the button does nothing.
            if(manager != null)
            {
                // After the main menu opens, the first level is loaded until it is completed.
                // After that, the scene named BackGround loads with empty loading text.
                manager.Open("UI_MainMenu");
                //Loading level
                if (!UserData.instance.levelDatas[0].IsComplete())
                {
                    LevelManager.instance.LoadLevel(GameResInfo.instance.levelInfos[0].id);
                    //设置界面关卡介绍文字
                    LevelManager.instance.LoadingText(GameResInfo.instance.levelInfos[0].localization.name);
                }
                else
                {
                    LevelManager.instance.LoadLevel("BackGround");
                    LevelManager.instance.LoadingText(string.Empty);
                }
                AudioManager.instance.PlayUIStartGame();
            }
        }

        void ExitGame()
        {
            // The game quits only when the native side reports success through _ExitSuccess.
            UnityToJavaClass._ExitSuccess = () =>
            {
                GameMain.Quit();
            };
            UnityToJavaClass.instance.UnityExitToJava();
        }

        void PoPUPQuitGame()
        {
            MenuManager.Root.Popup<UIQuitGame>(pfUIQuitGame, true);
        }
    }
}
