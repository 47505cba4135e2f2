/*
 * Confirms quitting the game: the quit button calls GameMain.Quit and the back button closes the
 * prompt.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalderio;

namespace Jalderio.UI
{
    public class UIQuitGame : GameBasic.UI.Menu
    {
        public Button btn_Quit;
        public Button btn_Back;
        public Text txt_QuitInfo;
        public Text yesText;
        public Text noText;


        void Start()
        {
            btn_Quit.onClick.AddListener(GameMain.Quit);
            btn_Back.onClick.AddListener(Close);
        }
        void OnEnable()
        {
			// The texts are set in OnEnable rather than Start, so they are rebuilt from
			// TextLanguage every time the prompt is shown; the listeners are added only once, in
			// Start.
			txt_QuitInfo.text = GameResInfo.instance.TextLanguage(txt_QuitInfo,"是否离开幻境","Quit the Game?","ゲームを脱退する?", "Zurücktreten?", "Выход из игры?", "Abbandonare il gioco?", "الخروج من اللعبة", "Salir del juego?", "오락에서 나오다?", "Terminar o jogo?", "Oyundan çık?", "Quitter le jeu?", "是否離開幻境");
			yesText.text = GameResInfo.instance.TextLanguage(yesText,"离开","Yes","はい", "Ja", "Да", "Si", "نعم", "Sí", "올타", "Sim", "Evet", "Oui", "離開");
			noText.text = GameResInfo.instance.TextLanguage(noText,"否","No","いいえ", "Nein", "Нет", "No", "لا", "No", "아니면", "Não", "Hayır", "Non", "否");

        }
    }
}
