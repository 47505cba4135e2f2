/*
 * Settings menu that toggles the global audio volume, picks the game language from a dropdown and
 * saves it to UserData, and opens the team popup. When showDebug is set, it also shows test
 * buttons that edit user data. OnEnable pushes the saved language into the dropdown, Start hooks
 * up the listeners, and LateUpdate re-localizes the labels each frame so they follow language and
 * volume changes.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBasic.UI;

namespace Jalderio.UI
{
    public class UIGameSettingMenu : Menu
    {
        public const string PF_NAME = "UI_GameSetting_Menu";

        [Header("Nav Left")]
        public Text settingText;

        [Header("Nav Right")]

        public Button btnOff;

        [Header("Content")]
        public Button btnAudioSwitch;
        public Text audioSwitchText;
        public Text audioInfo;

        [Header("Language")]
        public Text languageInfo;
        public Dropdown dropDown;
        public GameTextInfo gameTextInfo;		//游戏语言信息

        [Header("Development")]
        public Text developmentInfo;//开发团队标题（语言）
        public UITeam pfTeam;
        public UITeam uiTeam;
        public Button btn_Team;

        [Header("Test")]
        public bool showDebug;
        public Button btnCreateNewUser;
        public Button btnUnlockAllLevel;
        public Button btnUnlockAllSkin;
        public Button btnUnlockAllSkill;
        public Button btnCheat;

        void Start()
        {
            btnOff.onClick.AddListener(BackOff);
            btnAudioSwitch.onClick.AddListener(AudioSwitch);
            dropDown.onValueChanged.AddListener(LanguageSelect);
            btn_Team.onClick.AddListener(ShowTeamTime);

            // The test buttons are hidden unless showDebug is set, and their listeners are added
            // only in that case.
            ShowTestButton(showDebug);
            if (showDebug)
            {
                btnCreateNewUser.onClick.AddListener(() =>
                {
                    UserData.CreateNewUser().SaveAsync();
                });
                btnUnlockAllLevel.onClick.AddListener(UserData.instance.UnlockAllLevel);
                btnUnlockAllSkin.onClick.AddListener(UserData.instance.UnlockAllSkin);
                btnUnlockAllSkill.onClick.AddListener(UserData.instance.UnlockAllSkill);
                btnCheat.onClick.AddListener(UserData.instance.Cheat);
            }
        }

        void LateUpdate()
        {
            // The label follows AudioListener.volume rather than defaultVolume, so it reflects the
            // listener's actual state; only a volume of exactly 1 reads as on.
            if (AudioListener.volume == 1)
            {
                audioSwitchText.text = GameResInfo.instance.TextLanguage(audioSwitchText, "开", "On", "開", "Offen", "Включить", "Partenza", "فتح", "Abrir", "열다", "Iniciar", "Aç", "Ouvrir", "開");

            }
            else
            {
                audioSwitchText.text = GameResInfo.instance.TextLanguage(audioSwitchText, "关", "Off", "関", "Lossen", "Выключить", "Fermata", "اغلاق", "Cerrar", "닫다", "Parar", "Kapat", "Fermer", "關");
            }

            settingText.text = GameResInfo.instance.TextLanguage(settingText, "设置", "Setting", "設置", "Einstellen", "Установки", "Impostazioni", "الاعدادات", "Ajustes", "설정", "Configurações", "Kur", "Installer", "設置");
            developmentInfo.text = GameResInfo.instance.TextLanguage(developmentInfo, "制作组", "Team", "チーム", "Team", "Команда", "Squadra", "الفريق", "Equipo", "단체", "Equipa", "Takım", "Équipe", "製作組");
        }

        /// <summary>
        /// On the first enable this runs before Start, so setting dropDown.value cannot yet reach
        /// LanguageSelect. On later enables the listener fires only when the saved index differs
        /// from the dropdown's value.
        /// </summary>
        void OnEnable()
        {
            gameTextInfo.language = (Language)UserData.instance.LanageIndex;
            dropDown.value = UserData.instance.LanageIndex;
        }

        void ShowTeamTime()
        {
            uiTeam = MenuManager.Root.Popup<UITeam>(pfTeam, true);
        }

        /// <summary>
        /// The dropdown index is cast straight to Language, so the dropdown's option order must
        /// match the enum order; the choice is saved and the game text reinitialized.
        /// </summary>
        void LanguageSelect(int value)
        {
            UserData.instance.LanageIndex = value;
            gameTextInfo.language = (Language)UserData.instance.LanageIndex;
            GameResInfo.instance.InitText(gameTextInfo.language);
            UserData.instance.SaveAsync();
        }

        /// <summary>
        /// Static, so the toggle state survives the menu being closed and reopened; it starts at 1
        /// (sound on) and flips between 0 and 1 on each click.
        /// </summary>
        static int defaultVolume = 1;
        void AudioSwitch()
        {
            if (defaultVolume == 0)
            {
                defaultVolume = 1;
            }
            else
            {
                defaultVolume = 0;
            }

            AudioListener.volume = defaultVolume;

            if (AudioListener.volume == 1)
            {
                audioSwitchText.text = GameResInfo.instance.TextLanguage(audioSwitchText, "开", "On", "開", "Offen", "Включить", "Partenza", "فتح", "Abrir", "열다", "Iniciar", "Aç", "Ouvrir", "開");
            }

            else
            {
                audioSwitchText.text = GameResInfo.instance.TextLanguage(audioSwitchText, "关", "Off", "関", "Lossen", "Выключить", "Fermata", "اغلاق", "Cerrar", "닫다", "Parar", "Kapat", "Fermer", "關");
            }
        }

        void BackOff()
        {
            Close();
        }

        /// <summary>
        /// The test buttons are shown or hidden together.
        /// </summary>
        void ShowTestButton(bool show)
        {
            btnCreateNewUser.gameObject.SetActive(show);
            btnUnlockAllLevel.gameObject.SetActive(show);
            btnUnlockAllSkin.gameObject.SetActive(show);
            btnUnlockAllSkill.gameObject.SetActive(show);
            btnCheat.gameObject.SetActive(show);
        }
    }
}
