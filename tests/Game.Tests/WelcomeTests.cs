/*
 * Plays the welcome screen through ConsolePlayer commands and checks the printed screen, the menu
 * stack and the saved DefaultUser.json. A test starts with GameStart.Boot for a first start, or
 * with GameStart.Returning for a save whose first level is done. Save stops the player to read the
 * file, so a test that goes on afterwards must call Restart, which boots again in the same data
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using GameBasic.UI;
using Jalderio;
using Jalderio.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The start, the welcome menu, the language list, settings and quitting, played as the player plays them.</summary>
public class WelcomeTests
{
	readonly StringWriter output = new StringWriter();

	ConsolePlayer Restart(bool reachable = false) { return GameStart.Restart(output, reachable); }

	string Screen(ConsolePlayer player)
	{
		// Clearing first makes the result hold only this screen's text.
		output.GetStringBuilder().Clear();
		player.Run("screen");
		return output.ToString();
	}

	string Save(ConsolePlayer player)
	{
		player.Stop();
		return File.ReadAllText(Path.Combine(Engine.DataFolder, "DefaultUser.json"));
	}

	ConsolePlayer BootWithA01Done() { return GameStart.Returning(output); }

	[Fact]
	public void FirstStartShowsWelcomeWithLanguageListOpen()
	{
		var player = GameStart.Boot(output);
		player.Run("step 3");
		string screen = Screen(player);
		Assert.Contains("Btn_Enter [Button] \"Enter\"", screen);
		Assert.Contains("Item_3 [Button] \"Deutsch\"", screen);
		Assert.IsType<UIWelcomeMenu>(MenuManager.Root.Top());

		// The first start already saves firstGame as false, so the language list opens only once.
		Assert.Contains("\"firstGame\": false", Save(player));
		player = Restart();
		player.Run("step 3");
		Assert.DoesNotContain("Item_3", Screen(player));
	}

	[Fact]
	public void DeutschFromTheListIsSavedAndKeptOnTheNextStart()
	{
		var player = GameStart.Boot(output);
		player.Run("step 3");
		// Item 3 of the language list is Deutsch; it is saved as LanageIndex 3 and read back as
		// Language.Germany_Ger.
		player.Run("choose Scroller 3");
		player.Run("step");
		player.Run("click Btn_Back");
		player.Run("step");
		Assert.Contains("\"LanageIndex\": 3", Save(player));
		Assert.True(UISelectLang.instance == null);

		player = Restart();
		Assert.Equal(Language.Germany_Ger, GameResInfo.instance.language);
		player.Run("step 2");
		player.Run("key X");
		player.Run("step 2");
		Assert.Contains("Txt_QuitInfo [Text] \"Zurücktreten?\"", Screen(player));
	}

	[Fact]
	public void DeutschFromTheSettingsDropdownIsSaved()
	{
		var player = BootWithA01Done();
		player.Run("click Btn_Enter");
		player.Run("step 2");
		player.Run("click Btn_Settings");
		player.Run("step 2");
		player.Run("choose Dropdown_Language 3");
		player.Run("step");
		Assert.Contains("Txt_Setting [Text] \"Einstellen\"", Screen(player));
		Assert.Contains("\"LanageIndex\": 3", Save(player));
	}

	[Fact]
	public void EnterWithFirstLevelDoneOpensMainMenuAndLoadsBackGround()
	{
		var player = BootWithA01Done();
		player.Run("click Btn_Enter");
		// The main menu is on top right after the click. The loading cover stays up until the
		// BackGround scene has loaded and is gone within 70 more frames.
		Assert.Equal("UI_MainMenu", MenuManager.Root.Top().name);
		Assert.True(UIMain.instance.loadingMenu.gameObject.activeSelf);
		Assert.Equal(AudioManager.Audio_UI_StartGame, AudioManager.instance.uiAudioClips[(int)AudioManager.UIAudio.StartGame].name);
		player.Run("step 3");
		Assert.Equal("BackGround", SceneManager.GetActiveScene().name);
		player.Run("step 70");
		Assert.False(UIMain.instance.loadingMenu.gameObject.activeSelf);
		Assert.NotNull(UIMain.instance.mainCanvas);
	}

	[Fact]
	public void EnterOnFirstStartLoadsTheFirstLevel()
	{
		var player = GameStart.Boot(output);
		player.Run("step 3");
		// Back closes the language list that the first start opens, so that Enter can be clicked.
		player.Run("click Btn_Back");
		player.Run("step");
		player.Run("click Btn_Enter");
		player.Run("step 3");
		// With no level done, Enter loads the first level listed in GameResInfo instead of the
		// main menu.
		Assert.Equal(GameResInfo.instance.levelInfos[0].id, SceneManager.GetActiveScene().name);
		Assert.Equal(GameResInfo.instance.levelInfos[0].localization.name, UIMain.instance.loadingMenu.loadingText.text);
	}

	[Fact]
	public void SettingsSwitchSoundAndOpenAndCloseTheTeam()
	{
		var player = BootWithA01Done();
		player.Run("click Btn_Enter");
		player.Run("step 2");
		player.Run("click Btn_Settings");
		player.Run("step 2");
		for (int i = 0; i < 2; i++)
		{
			float before = AudioListener.volume;
			player.Run("click Btn_AudioSwitch");
			// Each click sets the volume to 1 minus its old value, and the label shows On at 1 and
			// Off otherwise.
			Assert.Equal(1 - before, AudioListener.volume);
			Assert.Contains(AudioListener.volume == 1 ? "Btn_AudioSwitch [Button] \"On\"" : "Btn_AudioSwitch [Button] \"Off\"", Screen(player));
		}
		player.Run("click Btn_Team");
		player.Run("step 2");
		Assert.IsType<UITeam>(MenuManager.Root.Top());
		player.Run("click Btn_Back");
		player.Run("step");
		Assert.IsType<UIGameSettingMenu>(MenuManager.Root.Top());
	}

	[Fact]
	public void XOpensTheQuitPopupWhoseNoClosesAndYesEnds()
	{
		var player = BootWithA01Done();
		player.Run("key X");
		player.Run("step 2");
		Assert.IsType<UIQuitGame>(MenuManager.Root.Top());
		player.Run("click Btn_No");
		player.Run("step");
		Assert.IsType<UIWelcomeMenu>(MenuManager.Root.Top());
		player.Run("key X");
		player.Run("step 2");
		// Run returns false once the game has ended.
		Assert.False(player.Run("click Btn_Yes"));
	}

	[Fact]
	public void WelcomeQuitAsksTheExitDialogAndEnds()
	{
		var player = BootWithA01Done();
		Assert.False(player.Run("click Btn_Quit"));
	}

	[Fact]
	public void StoreRegistersProductsAndSkinsOnlyWhenTheNetworkIsReachable()
	{
		// m_Controller is private, so reflection reads it. A default boot leaves it null because
		// the network is not reachable.
		var field = typeof(IAPStore).GetField("m_Controller", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		GameStart.Boot(output);
		Assert.Null(field.GetValue(IAPStore.instance));

		Restart(reachable: true);
		int paid = 0;
		IAPStore.processPurchase = () => paid++;
		var skin = GameResInfo.instance.playerSkinData.First(s => s.money > 0);
		foreach (string id in new[] { GameResInfo.instance.productData[0].IAPproductid, skin.IAPproductid })
		{
			// Each purchase needs its own TestPayNextPurchase; both the first product and a paid
			// skin reach processPurchase.
			UnityPurchasing.TestPayNextPurchase();
			IAPStore.instance.OnPurchaseClicked(id);
		}
		Assert.Equal(2, paid);
		// processPurchase is static and would otherwise outlive this test.
		IAPStore.processPurchase = null;
	}
}
