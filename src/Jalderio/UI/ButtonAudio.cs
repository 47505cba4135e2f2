/*
 * Plays a configured UI sound when its button is clicked; the first instance to start is kept in
 * instence, and PlayBtnAudio always plays that instance's sound, whichever object it is called on.
 */
using UnityEngine;
using UnityEngine.UI;

using GameBasic.UI;
using UnityEngine.SceneManagement;


namespace Jalderio.UI
{
    public class ButtonAudio : GameBasic.UI.ButtonEventHandler
    {
        public AudioManager.UIAudio uiAudio;
        public static ButtonAudio instence;

        void Start()
        {
            if(instence == null)
                instence = this;
        }

        protected override void OnClick()
        {
            AudioManager.instance.PlayUIAudio(uiAudio);
        }

        public void PlayBtnAudio()
        {            
            AudioManager.instance.PlayUIAudio(instence.uiAudio);
        }
    }
}
