/*
 * Runs a one-time tutorial pause when the player first reaches this trigger while UserData's
 * guideOnly flag is set. Entering starts two unscaled timers, pauses the game and plays the mobile
 * jump-button animation. Update ends the pause after 2 seconds, clears and saves the flag so the
 * guide does not repeat, and stops the jump animation after 3 seconds.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class TipsGuide : MonoBehaviour
{
    public const string CLONE_GAMEPLAYMENU_NAME = "UI_GPMenu(Clone)";
    public const string CLONE_MOBLIE_NAME = "UI_Mobile";

    [Header("Component Reference")]
    public GameBasic.TriggerChecker playerChecker;
    private GameBasic.TriggerEventHandler playerCheckerHandler;

    GameBasic.TimeCounter time = new GameBasic.TimeCounter();
    GameBasic.TimeCounter animPlayTime = new GameBasic.TimeCounter();

    // Use this for initialization
    void Start()
    {
        playerCheckerHandler = playerChecker.CheckTag("Player");
        playerCheckerHandler.callback = (cld, e) =>
        {
            if (e == GameBasic.TriggerEvent.Enter)
            {
                // Once guideOnly has been cleared and saved, entering the trigger does nothing.
                if (Jalderio.UserData.instance.guideOnly)
                {
                    time.target = 2f;
                    // Both timers use the unscaled timer, so their progress does not depend on the
                    // game's time scale.
                    time.timer = GameBasic.TimeFunc.unscaledTimer;
                    time.Start();

                    animPlayTime.target = 3f;
                    animPlayTime.timer = GameBasic.TimeFunc.unscaledTimer;
                    animPlayTime.Start();

                    GameMain.instance.Paused = true;


                    if (Jalderio.UI.UIMobile.instance != null)
                        Jalderio.UI.UIMobile.instance.PlayJumpBtnAnim();

                }

            }
        };

    }


    // Update is called once per frame
    void Update()
    {
        // Stops advancing once guideOnly is false, so only the first pause is counted.
        if (Jalderio.UserData.instance.guideOnly && time.HasTarget() && !time.ReachTarget())
        {
            time.Update();
            if (time.ReachTarget())
            {
                Jalderio.UserData.instance.guideOnly = false;
                // Saved before the game resumes, so the cleared flag persists and later sessions
                // skip the guide.
                Jalderio.UserData.instance.SaveAsync();
                GameMain.instance.Paused = false;
            }
        }

        // Not tied to guideOnly, so the animation timer keeps running after the pause ends and
        // stops the jump animation one second later.
        if (animPlayTime.HasTarget() && !animPlayTime.ReachTarget())
        {
            animPlayTime.Update();
            if (animPlayTime.ReachTarget())
            {
                if (Jalderio.UI.UIMobile.instance != null)
                    Jalderio.UI.UIMobile.instance.StopJumpAnim();
            }
        }
    }
}
