/*
 * Shows the difficulty choice for a level. The caller passes in the normal and challenge levels
 * through SetLevel, and Start then fills the name, boss key image, time and key count from them.
 * The time and key line appears only when a challenge level was given and the normal level is
 * complete; otherwise the incomplete label is shown. The two buttons forward clicks to the
 * onNormalClick and onChallengeClick callbacks, and ShowNormal and ShowChallenge switch each
 * button's state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameBasic;
using GameBasic.UI;

namespace Jalderio.UI
{
    public class UILevelDifficulty : Menu
    {
        // UI 按鈕資源
        public const string RES_BTNCHALLENGE_IMAGE_ON = "UI_Button_Difficult_Normal";
        // UI 按鈕資源 (Disable)
        public const string RES_BTNCHALLENGE_IMAGE_OFF = "UI_Button_Unavailable";

        [Header("Object Reference")]
        public Button btnNormal;
        public Text btnNormal_text;
        public Button btnChallenge;
        public Text btnChalleng_text;

        [Header("Text")]
        public Text textLevelName;
        public Text textInfo;
        public Text textInComplete;

        public Image bossKeyImage;
        public Image timeImage;

        // 事件 : 點選開始正常難度
        public Action onNormalClick;
        // 事件 : 點選開始挑戰難度
        public Action onChallengeClick;

        private Level nlevel = null;
        private Level clevel = null;
        private Level level = null;

        protected override void Awake()
        {
            base.Awake();
			
            // The lambdas read the callback fields at click time, so callbacks assigned after
            // Awake still fire, and Call skips any that are unassigned.
            btnNormal.onClick.AddListener(() => Call(onNormalClick));
            btnChallenge.onClick.AddListener(() => Call(onChallengeClick));
        }

        /// <summary>
        /// Start runs once, so SetLevel must be called before this menu's first frame; later
        /// SetLevel calls do not refresh the texts.
        /// </summary>
        private void Start()
        {
			GameResInfo.instance.LocalizeImpl ();

			// Each label passes its Text and one string per language to TextLanguage and takes the
			// returned string.
			btnNormal_text.text = GameResInfo.instance.TextLanguage(btnNormal_text,"普通","Simple","シンプル", "Einfach", "Простой", "Semplice", "السهل", "Simple", "간단히", "Simples", "Basit", "Simple", "普通");
			btnChalleng_text.text = GameResInfo.instance.TextLanguage(btnChalleng_text,"困难","Challeng","難しい", "Der Kampf", "Вызов", "Sfida", "التحدي", "Desafío", "도전", "Desafio", "Meydan Oku", "Défi", "挑戰");
			textInComplete.text = GameResInfo.instance.TextLanguage(textInComplete,"未完成","InComplete","未完成の", "Nicht Abgeschlossen", "незаконченный", "Non completato", "لم تكتمل", "Sin terminar", "미완성", "Não terminou", "Tamamlanmadı", "Inachevé", "未完成");
			string timeText = "--' --";


            // The challenge level wins when present, so time and keys come from it, while the name
            // below is still taken from nlevel.
            if (clevel != null)
                level = clevel;
            else
                level = nlevel;

            timeText = UserData.instance.ConversionTime(level.data);
            // A completeTime of zero shows the placeholder instead of a converted time.
            if (level.data.completeTime == 0)
				timeText = "--' --";
            //顯示Level名稱
            this.bossKeyImage.sprite = Resources.Load<Sprite>("ImageBossKey/UI_Map_BossKey_A" + level.info.worldIndex);
			textLevelName.text = nlevel.info.localization.name;
           
            // A null clevel alone sends the menu to the incomplete branch, even when the normal
            // level is complete.
            if (clevel != null &&
                nlevel.data.IsComplete())
            {
                textInfo.enabled = true;
                textInComplete.enabled = false;
                string valueBK = "-/-";
                //顯示Boss Key
                int gotBK = 0;
                int numBK = 0;
                // pickedKeysMask holds the count of picked keys (see LevelData), shown beside
                // bossKeyCount: two of three keys read "2/3".
                gotBK = level.data.pickedKeysMask;
                numBK = level.info.bossKeyCount;
                valueBK = string.Format("{0}/{1}" , gotBK, numBK);

                // Time goes on the first line and the key ratio on the second, for example "--'
                // --" above "1/3" for a level with no recorded time.
                textInfo.text = string.Format("{0}\n{1}", timeText, valueBK);
                bossKeyImage.enabled = true;
                timeImage.enabled = true;
            }
            else
            {
                textInfo.enabled = false;
                textInComplete.enabled = true;

                bossKeyImage.enabled = false;
                timeImage.enabled = false;
                // When no challenge level exists for this id, a completed normal level replaces
                // the incomplete label with the completed translation; every other case keeps the
                // incomplete text.
                if (!GameResInfo.instance.HasChallengeLevel(nlevel.info.id)) 
                    if (nlevel.data.IsComplete())
					    textInComplete.text = GameResInfo.instance.TextLanguage(textInComplete,"已完成","IsComplete","完成した", "Abgeschlossen", "завершить", "Completato", "الانتهاء من", "Se ha completado", "완료", "Concluído", "Tamamlanan", "Terminé", "已完成");
            }
        }

        // 執行 arg : 事件 action
        private void Call(Action act)
        {
            if (act != null)
            {
                act();
            }
        }

        // 顯示/隱藏 arg : 按鈕 btn ; 顯示/隱藏 show
        public void ShowButton(Button btn, bool show)
        {
            btn.gameObject.SetActive(show);
        }

        // 設置關卡
        public void SetLevel(Level nlevel, Level clevel)
        {
            this.nlevel = nlevel;
            this.clevel = clevel;
        }

        // 顯示普通難度按鈕
        public void ShowNormal(bool show)
        {
            ShowButton(btnNormal, show);
        }

        // 顯示挑戰難度按鈕
        public void ShowChallenge(bool show)
        {
            // Unlike ShowNormal, the button stays visible; false swaps in the unavailable sprite
            // and blocks clicks.
            if (show)
                btnChallenge.image.sprite = Resources.Load<Sprite>(RES_BTNCHALLENGE_IMAGE_ON);
            else
                btnChallenge.image.sprite = Resources.Load<Sprite>(RES_BTNCHALLENGE_IMAGE_OFF);

            btnChallenge.interactable = show;
        }
    }
}
