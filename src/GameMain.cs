using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using GameBasic;
using Jalderio;

/// <summary>
/// The game's start: the one object of the start scene. It keeps itself across scene loads.
/// </summary>
public class GameMain : MonoBehaviour
{
	public static GameMain instance;

	public const string START_SCENE = "StartScene";

	/// <summary>
	/// Actions registered at load time; they run after each scene load, once the level's placement
	/// objects are indexed.
	/// </summary>
	public static List<System.Action> initActions = new List<System.Action>();
	public static PlatformType platform = PlatformType.PC;

	public bool _IsJapanJalderio;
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

		GameResInfo.Init();
		UserData.Init();
	}

	public static void Quit()
	{
		Application.Quit();
	}

	public static bool IsStartScene()
	{
		return SceneManager.GetActiveScene().name == START_SCENE;
	}
}
