/*
 * Plays game audio through three AudioSources: background music, sound effects and UI sounds.
 * Awake makes the newest instance the static one and indexes the inspector's UI clips by name.
 * Music is loaded by name from Resources on demand, and PlayBGM unloads the clip it replaces
 * whenever the track changes or stops. UI sounds come from the preloaded list, looked up either by
 * clip name or by UIAudio position, and the string constants name the clips for both paths.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public const string Audio_A0_BGM_ = "Audio_A0_BGM_0";
    public const string Audio_A0_EnvBird = "Audio_A0_EnvBird";
    public const string Audio_A0_EnvLake = "Audio_A0_EnvLake";
    public const string Audio_A1_BGM_0 = "Audio_A1_BGM_0";
    public const string Audio_A1_BGM_1 = "Audio_A1_BGM_1";
    public const string Audio_A1_BGM_2 = "Audio_A1_BGM_2";
    public const string Audio_A1_BossLaugh = "Audio_A1_BossLaugh";
    public const string Audio_A1_Environment = "Audio_A1_Environment";
    public const string Audio_A2_BGM_0 = "Audio_A2_BGM_0";
    public const string Audio_A2_BGM_1 = "Audio_A2_BGM_1";
    public const string Audio_A2_BossAnger = "Audio_A2_BossAnger";
    public const string Audio_A2_BossAttack = "Audio_A2_BossAttack";
    public const string Audio_A2_BossBegin = "Audio_A2_BossBegin";
    public const string Audio_A2_BossDie = "Audio_A2_BossDie";
    public const string Audio_A2_Environment = "Audio_A2_Environment";
    public const string Audio_BookClose = "Audio_BookClose";
    public const string Audio_BookOpen = "Audio_BookOpen";
    public const string Audio_BossBubbleBreak = "Audio_BossBubbleBreak";
    public const string Audio_BubbleBreak = "Audio_BubbleBreak";
    public const string Audio_BubbleGenerator = "Audio_BubbleGenerator";
    public const string Audio_CameraMove = "Audio_CameraMove";
    public const string Audio_GetBosskey = "Audio_GetBosskey";
    public const string Audio_LevelComplete = "Audio_LevelComplete";
    public const string Audio_LevelFailure = "Audio_LevelFailure";
    public const string Audio_LevelStart = "Audio_LevelStart";
    public const string Audio_MovePlatform_A = "Audio_MovePlatform_A";
    public const string Audio_MovePlatform_B = "Audio_MovePlatform_B";
    public const string Audio_PlayerJump = "Audio_PlayerJump";
    public const string Audio_PlayerStart = "Audio_PlayerStart";
    public const string Audio_SetupKindling = "Audio_SetupKindling";
    public const string Audio_UI_ButtonClick = "Audio_UI_ButtonClick";
    public const string Audio_UI_Buy = "Audio_UI_Buy";
    public const string Audio_UI_ClickWorld = "Audio_UI_ClickWorld";
    public const string Audio_UI_StartGame = "Audio_UI_StartGame";
    public const string Audio_UI_Loading = "Audio_UI_Loading";

    public static AudioManager instance;
    /// <summary>
    /// Every clip-name constant except Audio_UI_Loading.
    /// </summary>
    public static string[] AUDIOS = new string[] {
        Audio_A0_BGM_,
        Audio_A0_EnvBird,
        Audio_A0_EnvLake,
        Audio_A1_BGM_0,
        Audio_A1_BGM_1,
        Audio_A1_BGM_2,
        Audio_A1_BossLaugh,
        Audio_A1_Environment,
        Audio_A2_BGM_0,
        Audio_A2_BGM_1,
        Audio_A2_BossAnger,
        Audio_A2_BossAttack,
        Audio_A2_BossBegin,
        Audio_A2_BossDie,
        Audio_A2_Environment,
        Audio_BookClose,
        Audio_BookOpen,
        Audio_BossBubbleBreak,
        Audio_BubbleBreak,
        Audio_BubbleGenerator,
        Audio_CameraMove,
        Audio_GetBosskey,
        Audio_LevelComplete,
        Audio_LevelFailure,
        Audio_LevelStart,
        Audio_MovePlatform_A,
        Audio_MovePlatform_B,
        Audio_PlayerJump,
        Audio_PlayerStart,
        Audio_SetupKindling,
        Audio_UI_ButtonClick,
        Audio_UI_Buy,
        Audio_UI_ClickWorld,
        Audio_UI_StartGame
    };
    /// <summary>
    /// The UI clip names, listed in the same order as the UIAudio enum.
    /// </summary>
    public static string[] UI_AUDIOS = new string[] {
        Audio_UI_ButtonClick,
        Audio_UI_Buy,
        Audio_UI_ClickWorld,
        Audio_UI_StartGame,
        Audio_UI_Loading
    };

    public AudioSource asBGM;
    public AudioSource asSoundFx;
    public AudioSource asUI;
    /// <summary>
    /// Must be ordered like UIAudio, because PlayUIAudio(UIAudio) indexes it by enum value; clip
    /// names must also equal the constants for the string lookup to find them.
    /// </summary>
    public List<AudioClip> uiAudioClips;
    public Dictionary<string, AudioClip> uiAudioClipDic;

    public enum UIAudio
    {
        NormalButton,
        BuyButton,
        SelectWorld,
        StartGame,
        Loading
    }

    void Awake()
    {
        // A second AudioManager takes over from the first; Destroy is given the old component, not
        // its GameObject.
        if (instance != null && instance != this)
        {
            Destroy(instance);
        }

        instance = this;

        // Keys are asset names, so PlayUIAudio(string) finds a clip only when its name equals one
        // of the constants.
        uiAudioClipDic = uiAudioClips.ToDictionary(clip => clip.name);
    }


    public void PlayBGM(string audioName)
    {
        // Asking for the track that is already loaded keeps it playing instead of restarting it.
        if (asBGM.clip != null && asBGM.clip.name == audioName)
        {
            return;
        }

        // Detaches the old clip from the source before unloading it.
        if (asBGM.clip != null)
        {
            AudioClip ac = asBGM.clip;
            asBGM.clip = null;
            Resources.UnloadAsset(ac);
        }

        // null is the stop request that StopBGM sends.
        if (audioName == null)
        {
            asBGM.Stop();
            asBGM.clip = null;
        }
        else
        {
            // The name is a Resources path, so the clip must sit under a Resources folder with
            // that name.
            asBGM.clip = Resources.Load<AudioClip>(audioName);
            asBGM.Play();
        }
    }
    public void StopBGM()
    {
        PlayBGM(null);
    }
    public void PlaySoundFx(AudioClip clip)
    {
        asSoundFx.PlayOneShot(clip);
    }

    public void PlayUIAudio(string audioName)
    {
        // Names with no loaded UI clip are skipped silently.
        if (uiAudioClipDic.ContainsKey(audioName))
        {
            asUI.PlayOneShot(uiAudioClipDic[audioName]);
        }
    }
    public void PlayUIAudio(UIAudio uiAudio)
    {
        asUI.PlayOneShot(uiAudioClips[(int)uiAudio]);
    }
    public void PlayUIStartGame()
    {
        PlayUIAudio(Audio_UI_StartGame);
    }
    public void PlayUIButton()
    {
        PlayUIAudio(Audio_UI_ButtonClick);
    }
    public void PlayUIClickWorld()
    {
        PlayUIAudio(Audio_UI_ClickWorld);
    }
    public void PlayUIBuy()
    {
        PlayUIAudio(Audio_UI_Buy);
    }
    public void PlayUILoading()
    {
        PlayUIAudio(Audio_UI_Loading);
    }
}
