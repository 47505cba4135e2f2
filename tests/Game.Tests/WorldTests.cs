/*
 * Drives the main menu, world select and world maps from save files written before start. Save
 * builds a DefaultUser.json in English with A0-1 done, and Now adds energy and a refill stamp some
 * seconds back. EnterMainMenu writes the save to a fresh data folder, starts the player and clicks
 * Enter. Run then sends commands and returns only what they printed, so screens can be searched.
 */
using System;
using System.IO;
using GameBasic;
using Jalderio;
using Jalderio.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The main menu, the world select and the world maps, reached as the player reaches them from a save.</summary>
public class WorldTests
{
	readonly StringWriter output = new StringWriter();
	ConsolePlayer player;

	// A save in English with A0-1 done (so Enter opens the main menu), plus the given fields and levels.
	static string Save(string fields, string levels)
	{
		// fields must be one or more JSON members without a leading comma; levels must be zero or
		// more entries, each starting with a comma.
		return "{\"version\":\"1.0\",\"LanageIndex\":1,\"firstGame\":false,\"gold\":350,\"unlockedSkin\":[0],\"unlockedSkill\":[0,1],"
			+ fields + ",\"levelDatas\":[{\"id\":\"A0-1\",\"unlock\":true,\"complete\":1}" + levels + "]}";
	}

	static string Now(int energy, long secondsAgo = 0)
	{
		// The stamp is taken from the clock now, so secondsAgo sets how many refills are due when
		// the save loads.
		return "\"energy\":" + energy + ",\"lastEnergyRewardSec\":" + (TimeUtil.CurrentTimeSec - secondsAgo);
	}

	// Starts the player on the save and clicks Enter on the welcome screen.
	void EnterMainMenu(string save)
	{
		Engine.Reset();
		Engine.DataFolder = Path.Combine(Path.GetTempPath(), "worlds-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Engine.DataFolder);
		File.WriteAllText(Path.Combine(Engine.DataFolder, "DefaultUser.json"), save);
		player = new ConsolePlayer(output);
		player.Start();
		Run("step 3", "click Btn_Enter", "step 60");
	}

	// Runs the commands; returns what they printed.
	string Run(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string c in commands) player.Run(c);
		return output.ToString();
	}

	void OpenWorldMap()
	{
		Run("choose Scroll 1", "click WorldItem_1", "step 2");
	}

	[Fact]
	public void MainMenuShowsGoldAndRefilledEnergyAndBackReturnsToWelcome()
	{
		// 3 energy plus two refills due after 2 intervals and 50 s gives 5 of 8.
		EnterMainMenu(Save(Now(3, 2 * UserData.ENERGY_AutoRewardSec + 50), ""));
		string screen = Run("screen");
		Assert.Contains("Gold [Text] \"350\"", screen);
		Assert.Contains("Energy [Text] \"5/8\"", screen);
		UserData.instance.lastEnergyRewardSec -= UserData.ENERGY_AutoRewardSec;   // five minutes on
		// One frame is enough for the shown energy to follow the moved stamp.
		Assert.Contains("Energy [Text] \"6/8\"", Run("step", "screen"));

		screen = Run("click Btn_Back", "step 30", "screen");
		Assert.DoesNotContain("Gold", screen);
		Assert.Contains("Btn_Enter [Button] \"Enter\"", screen);
		Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void MainMenuShowsInfiniteEnergy()
	{
		EnterMainMenu(Save(Now(0) + ",\"infiniteEnergy\":true", ""));
		Assert.Contains("Energy [Text] \"∞\"", Run("screen"));
	}

	[Fact]
	public void WorldSelectShowsThePageAndOpensTheNextWorldOnceItsBossIsDone()
	{
		// The counts and times come from the save. 125 s of world time shows as 0H 2' 5", and the
		// one key picked on A1-1challenge shows as 1/3.
		EnterMainMenu(Save(Now(5) + ",\"levelCompleteCount\":[2,5,0],\"levelTotalCompleteTime\":[0,125,0]",
			",{\"id\":\"A1-1\",\"unlock\":true,\"complete\":1},{\"id\":\"A1-1challenge\",\"unlock\":true,\"complete\":1,\"pickedKeysMask\":1}"
			+ ",{\"id\":\"A1-Boss\",\"unlock\":true,\"complete\":1}"));
		string screen = Run("choose Scroll 1", "step", "screen");
		Assert.Contains("WorldName [Text] \"Floating World\"", screen);
		Assert.Contains("Percentage [Text] \"100%\"", screen);
		Assert.Contains("KeyCount [Text] \"1/3\"", screen);
		Assert.Contains("TotalTime [Text] \"0H  2'  5\"\"", screen);

		// Once A1-Boss is complete, the world 2 item is clickable, with nothing after its name.
		// Removing \r lets the line end match on any platform.
		Assert.Contains("WorldItem_2 [Button]\n", Run("choose Scroll 2", "step", "screen").Replace("\r", ""));

		screen = Run("choose Scroll 1", "click WorldItem_1", "step 2", "screen");
		Assert.Contains("Btn_A1-1 [Button]", screen);
		Assert.Contains("Btn_A1-Boss [Button]", screen);
	}

	[Fact]
	public void WorldSelectKeepsTheNextWorldLockedAndWorldZeroLoadsTheFirstLevel()
	{
		EnterMainMenu(Save(Now(5), ""));
		// Without the boss done, world 2 stays off.
		Assert.Contains("WorldItem_2 [Button] (off)", Run("choose Scroll 2", "step", "screen"));

		Run("choose Scroll 0", "click WorldItem_0", "step 200");
		Assert.Equal("A0-1", SceneManager.GetActiveScene().name);
		// World 0 goes straight to A0-1 and spends no energy.
		Assert.Equal(5, UserData.instance.energy);
	}

	[Fact]
	public void WorldMapShowsLevelStatesAndEntersALevelWithoutChallengeForOneEnergy()
	{
		EnterMainMenu(Save(Now(2), ",{\"id\":\"A1-1\",\"unlock\":true,\"complete\":1}"
			+ ",{\"id\":\"A1-1challenge\",\"unlock\":true,\"complete\":1,\"pickedKeysMask\":1},{\"id\":\"A1-Boss\",\"unlock\":true}"));
		OpenWorldMap();
		// A completed level shows the On sprite. A1-2, which has no save entry, shows Lock and
		// can't be clicked.
		Assert.Equal("UI_Map_Coordinates_On", MainSprite("Btn_A1-1"));
		Assert.Equal("UI_Map_Coordinates_Lock", MainSprite("Btn_A1-2"));
		Assert.Contains("Btn_A1-2 [Button] (off)", Run("screen"));

		Run("click Btn_A1-Boss");
		// Entering a level without a challenge spends one energy at once, before its scene loads.
		Assert.Equal(1, UserData.instance.energy);
		Run("step 200");
		Assert.Equal("A1-Boss", SceneManager.GetActiveScene().name);
	}

	static string MainSprite(string button)
	{
		return GameObject.Find(button).GetComponent<UIClickableItem>().mainImage.sprite.name;
	}

	[Fact]
	public void DifficultyPopupOffersTheChallengeOnlyAfterTheNormalLevelIsDone()
	{
		EnterMainMenu(Save(Now(2), ",{\"id\":\"A1-1\",\"unlock\":true,\"complete\":1},{\"id\":\"A1-2\",\"unlock\":true}"));
		OpenWorldMap();
		string screen = Run("click Btn_A1-2", "step", "screen");
		Assert.Contains("LevelName [Text] \"Piaofu 2\"", screen);
		// The challenge stays off until the normal level is complete, and clicking it anyway
		// prints an error.
		Assert.Contains("Btn_Challenge [Button] \"Challeng\" (off)", screen);
		Assert.Contains("error: Btn_Challenge can't be clicked", Run("click Btn_Challenge"));

		Assert.Contains("Btn_Challenge [Button] \"Challeng\"\n", Run("click Btn_A1-1", "step", "screen").Replace("\r", ""));
		Run("click Btn_Challenge");
		// Entering the challenge also costs one energy.
		Assert.Equal(1, UserData.instance.energy);
		Run("step 200");
		Assert.Equal("A1-1challenge", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void WithoutEnergyTheNoEnergyTipsOpenAndContinueClosesThem()
	{
		EnterMainMenu(Save(Now(0), ",{\"id\":\"A1-Boss\",\"unlock\":true}"));
		OpenWorldMap();
		// With 0 energy the level does not load, and the tips appear instead.
		string screen = Run("click Btn_A1-Boss", "step", "screen");
		Assert.Contains("Info [Text] \"Insufficient Energy\"", screen);
		Assert.Contains("Btn_Continue [Button] \"Continue\"", screen);

		Assert.DoesNotContain("Insufficient Energy", Run("click Btn_Continue", "step", "screen"));
		Assert.Equal("BackGround", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void RewardLevelAsksForAVideoWhichIsRefusedAndSpendsNothing()
	{
		EnterMainMenu(Save(Now(2), ",{\"id\":\"A1-1\",\"unlock\":true,\"complete\":1},{\"id\":\"A1-2\",\"unlock\":true}"));
		OpenWorldMap();
		// The reward video is refused, so the mask closes and neither the energy nor the scene
		// changes.
		Run("click Btn_A1-2reward", "step 200");
		Assert.True(UIBuyMask.instance._UIBuyMask == null);
		Assert.Equal(2, UserData.instance.energy);
		Assert.Equal("BackGround", SceneManager.GetActiveScene().name);
	}
}
