/*
 * Tells the player that energy is too low. Start sets the localized button and message texts and
 * wires the continue button to close the menu.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Jalderio.UI
{
    public class UINoEnergyTips : GameBasic.UI.Menu
    {
    public Button btncontinue;
    public Text btnText;
    public Text textInfo;
    
        private void Start()
        {
            btncontinue.onClick.AddListener(ClickDispatch);
            
            // The texts are set once in Start, so they keep the language active when the tip first
            // runs.
            btnText.text = GameResInfo.instance.TextLanguage(btnText,"继续","Continue","継続", "Weiter", "Продолжать", "Continua", "الاستمرار", "Continuar", "계속단락", "Continuar", "Devam et", "Continuer", "繼續");
            textInfo.text = GameResInfo.instance.TextLanguage(textInfo,"能量不足","Insufficient Energy","エネルギ不足", "Energie unzulänglich", "Недостаток энергии", "Energia Insufficiente", "الطاقة غير كافية", "Energía Insuficiente", "에너지 부족", "Energia Insuficiente", "Enerji yetersiz", "Énergie insuffisante", "能量不足");
    }
    private void ClickDispatch()
    {
        Close();
    }
}
}
