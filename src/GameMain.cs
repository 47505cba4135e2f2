using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using GameBasic;
using Jalderio;
using Jalderio.UI;

/// <summary>
/// The game's start: the one object of the start scene. It loads the game data and keeps itself
/// across scene loads; on each scene load it indexes the placement objects and runs initActions.
/// </summary>
public class GameMain : MonoBehaviour
{
	public static GameMain instance;

	public const string START_SCENE = "StartScene";
	public const string PL_PREFIX = "PL_";
	/// <summary>How far outside the camera area a position may go before it has left the world.</summary>
	public const float BOARD_MARGIN = 10;
	/// <summary>
	/// The standing objects, created from their prefabs at the start and kept across scene loads.
	/// AudioManager comes before UIMain: the loading menu plays its sound when the canvas creates it.
	/// </summary>
	public static string[] PF_STANDING = { "AudioManager", "LevelManager", "InputMain", "UnityToJavaClass", "IAPStore", "EventSystem", "UIMain", "MonitorAndroidEsc" };
	public const string PF_BUY_MASK = "UI_BuyMask";

	/// <summary>
	/// Actions registered at load time; they run after each scene load, once the level's placement
	/// objects are indexed.
	/// </summary>
	public static List<System.Action> initActions = new List<System.Action>();
	public static PlatformType platform = PlatformType.PC;

	public bool _IsJapanJalderio;
	public Player player;
	public CamControl camCtrl;
	public WeatherThunder weatherThunder;
	/// <summary>The parent of the objects created at run time in the scene; a new one each scene.</summary>
	public GameObject worldRoot;
	/// <summary>The scene's placement objects (PL_*) by name.</summary>
	public Dictionary<string, GameObject> plObjectsDIC = new Dictionary<string, GameObject>();

	/// <summary>Pausing stops scaled time.</summary>
	public bool Paused
	{
		get { return Time.timeScale == 0; }
		set { Time.timeScale = value ? 0 : 1; }
	}

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		// InputMain picks the Mobile input configuration on a phone.
		platform = Application.isMobilePlatform ? PlatformType.MOBILE : PlatformType.PC;

		GameResInfo.Init();
		UserData.Init();

		foreach (string pf in PF_STANDING)
		{
			GameObject go = Instantiate(Resources.Load<GameObject>(pf));
			go.name = pf;
			DontDestroyOnLoad(go);
		}
		// Nothing else starts the buy mask or the FPS display that the loading menu writes to.
		Instantiate(Resources.Load<UIBuyMask>(PF_BUY_MASK), transform).StartMask();
		UIMain.instance.ShowFPS(false);

		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		InitScene();
		initActions.ForEach(a => a());
	}

	void InitScene()
	{
		plObjectsDIC.Clear();
		foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
		{
			IndexPlacements(root.transform);
		}
		worldRoot = new GameObject("WorldRoot");
		Camera cam = Camera.main;
		camCtrl = cam != null ? cam.GetComponent<CamControl>() : null;
	}

	void IndexPlacements(Transform t)
	{
		if (t.name.StartsWith(PL_PREFIX))
		{
			plObjectsDIC[t.name] = t.gameObject;
		}
		foreach (Transform child in t)
		{
			IndexPlacements(child);
		}
	}

	/// <summary>
	/// Back to the start: every menu is closed and the first one opened again.
	/// </summary>
	public void Restart()
	{
		Paused = false;
		UIMain.instance.Restart();
	}

	public static void Quit()
	{
		Application.Quit();
	}

	public static bool IsStartScene()
	{
		return SceneManager.GetActiveScene().name == START_SCENE;
	}

	/// <summary>
	/// Stops the music when asked, on the way back to the menus (the caller loads the scene).
	/// </summary>
	public static void LoadBackGroundScene(bool stopMusic)
	{
		if (stopMusic && AudioManager.instance != null)
		{
			AudioManager.instance.StopBGM();
		}
	}

	/// <summary>
	/// A position has left the world when it is further than BOARD_MARGIN outside the camera area
	/// at the sides or below it.
	/// </summary>
	public static bool IsExeedMaxBoard(Vector3 position)
	{
		if (instance == null || instance.camCtrl == null || instance.camCtrl.area.width == 0)
		{
			return false;
		}
		Rect area = instance.camCtrl.area;
		return position.x < area.xMin - BOARD_MARGIN || position.x > area.xMax + BOARD_MARGIN
			|| position.y < area.yMin - BOARD_MARGIN;
	}
}
