/*
 * Starts each test from GameStart.Returning with a chosen amount of gold, enters the main menu and
 * clicks through the character, shop, skill and video menus. Screen captures one UI dump as text
 * for Contains checks. Saved stops the player and parses DefaultUser.json, so it comes last in a
 * test. Paid purchases and rewarded ads go through only after PhonePlatform.TestPayNextPayment or
 * TestRewardNextAd; without them the click changes nothing.
 */
using System.IO;
using GameBasic.UI;
using Jalderio;
using Jalderio.UI;
using UnityEngine;
using Xunit;

/// <summary>The shop, skill and video menus opened from the main menu and clicked as the player does.</summary>
public class ShopTests
{
	/// <summary>
	/// Shared by the player and Screen, which clears it before each dump.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	// The main menu of an English save whose first level is done, with that much gold.
	ConsolePlayer MainMenu(float gold)
	{
		var player = GameStart.Returning(output, gold);
		// 10 frames after Btn_Enter let the main menu finish opening.
		Run(player, "click Btn_Enter", "step 10");
		return player;
	}

	static void Run(ConsolePlayer player, params string[] commands)
	{
		foreach (string command in commands) player.Run(command);
	}

	string Screen(ConsolePlayer player)
	{
		// Cleared first so the returned text holds only this dump.
		output.GetStringBuilder().Clear();
		player.Run("screen");
		return output.ToString();
	}

	static UserData Saved(ConsolePlayer player)
	{
		player.Stop();
		// JsonUtility reads the file into a new UserData for the assertions.
		return JsonUtility.FromJson<UserData>(File.ReadAllText(Path.Combine(Engine.DataFolder, "DefaultUser.json")));
	}


	[Fact]
	public void SkinsAreBoughtWithGoldPutInUseAndPaidOnlyWhenThePaymentIs()
	{
		var player = MainMenu(2000);
		Run(player, "click Btn_Char", "step 4", "click Card_5/Btn_Buy", "step");
		string screen = Screen(player);
		Assert.Contains("Text [Text] \"You Got It\\n<Skin 5>\"", screen);
		// Card_5 costs 1500: 2000 - 1500 = 500.
		Assert.Contains("Gold [Text] \"500\"", screen);
		// Clicking Buy on a card already owned puts it in use.
		Run(player, "click Btn_Continue", "step", "click Card_5/Btn_Buy", "step");
		// The splits keep only the text between Card_5 and Card_6.
		Assert.Contains("Btn_Buy [Button] \"InUse\"", Screen(player).Split("Card_5")[1].Split("Card_6")[0]);

		Run(player, "click Card_9/Btn_Buy", "step");
		// Card_9 costs 2700, more than the 500 left.
		Assert.Contains("\"Well,money isn't enough\"", Screen(player));
		Run(player, "click Btn_Continue", "step", "click Card_15/Btn_Buy", "step");
		// Compared with == because Unity's equality treats a destroyed mask as null; without an
		// approved payment no mask remains and the skin stays locked.
		Assert.True(UIBuyMask.instance._UIBuyMask == null);
		Assert.False(UserData.instance.IsSkinUnlocked(15));
		Assert.Equal("UI_ShopMenu", MenuManager.Root.Top().name);

		PhonePlatform.TestPayNextPayment();
		Run(player, "click Card_15/Btn_Buy", "step");
		Assert.Contains("\"You Got It\\n<Skin 15>\\n Skin\"", Screen(player));
		UserData saved = Saved(player);
		// Skin 15 was bought, but 5 remains the skin in use.
		Assert.Equal(new[] { 0, 5, 15 }, saved.unlockedSkin);
		Assert.Equal(5, saved.skin);
		Assert.Equal(500, saved.gold);
	}

	[Fact]
	public void SkinBonusesRaiseMaxEnergyAndReviveChances()
	{
		var player = MainMenu(100000);
		Run(player, "click Btn_Char", "step 4");
		foreach (int id in new[] { 1, 5, 6, 7, 9, 10, 11, 12 })
			Run(player, "click Card_" + id + "/Btn_Buy", "step", "click Btn_Continue", "step");
		UserData saved = Saved(player);
		// Each card's price, subtracted in the order bought.
		Assert.Equal(100000 - 300 - 1500 - 1800 - 2100 - 2700 - 3000 - 3300 - 3600, saved.gold);
		Assert.Equal(UserData.DEFAULT_ENERGY + 1 + 1 + 2 + 2 + 4, saved.maxEnergy);
		Assert.Equal(1 + 1 + 3, saved.playerReviveChance);
	}

	[Fact]
	public void ProductsGoToThePaymentAndOwnedInfiniteOnesAreSoldOut()
	{
		var player = MainMenu(200);
		Run(player, "click Btn_Shop", "step 4");
		for (int i = 0; i < 4; i++)
		{
			Run(player, "click Goods_" + i + "/Btn_Buy", "step");
			Assert.True(UIBuyMask.instance._UIBuyMask == null);
		}
		// Four unpaid product clicks leave gold at 200 and both infinite flags off.
		Assert.Equal(200, UserData.instance.gold);
		Assert.False(UserData.instance.infiniteEnergy || UserData.instance.infiniteLife);

		PhonePlatform.TestPayNextPayment();
		Run(player, "click Goods_1/Btn_Buy", "step");
		PhonePlatform.TestPayNextPayment();
		Run(player, "click Goods_2/Btn_Buy", "step", "click Btn_Off", "step", "click Btn_Shop", "step 4");
		string goods = Screen(player);
		// Only Goods_2 shows Sell Out after the menu is reopened.
		Assert.Contains("Btn_Buy [Button] \"Sell Out\" (off)", goods.Split("Goods_2")[1]);
		Assert.DoesNotContain("Sell Out", goods.Split("Goods_2")[0] + goods.Split("Goods_3")[1]);
		UserData saved = Saved(player);
		// Gold rose from 200 to 5800 after the two paid products.
		Assert.Equal(5800, saved.gold);
		Assert.True(saved.infiniteEnergy);
		Assert.False(saved.infiniteLife);
	}

	[Fact]
	public void SkillsShowTheUnlockConditionOfLockedOnesOnly()
	{
		var player = MainMenu(200);
		Run(player, "click Btn_Skill", "step 4");
		string screen = Screen(player);
		Assert.Contains("SkillInfoItem0 [Image]", screen);
		Assert.Contains("Text_Introduce [Text] \"Pick up and use items\"", screen);
		Assert.Contains("Text_Introduce [Text] \"Look around the level\"", screen);
		Assert.Contains("Text_Introduce [Text] \"Ride bubbles through the air\\n<color=#FF2222FF>Beat the boss of world 1</color>\"", screen);
		Assert.Contains("Text_Introduce [Text] \"Light the fire pillars\\n<color=#FF2222FF>Beat the boss of world 2</color>\"", screen);
		Run(player, "click Btn_Off", "step");
		Assert.Equal("UI_MainMenu", MenuManager.Root.Top().name);
	}

	[Fact]
	public void VideoAdsGiveNothingUnlessWatched()
	{
		var player = MainMenu(200);
		Run(player, "click Btn_Ads", "step 2", "click Btn_GetGold", "step", "click Btn_GetEnergy", "step");
		Assert.True(UIBuyMask.instance._UIBuyMask == null);
		// Unrewarded ad clicks leave the video menu open with gold and energy unchanged.
		Assert.Equal("UI_VideoMenu", MenuManager.Root.Top().name);
		string screen = Screen(player);
		Assert.Contains("Gold [Text] \"200\"", screen);
		Assert.Contains("Energy [Text] \"8/8\"", screen);

		PhonePlatform.TestRewardNextAd();
		Run(player, "click Btn_GetGold", "step");
		PhonePlatform.TestRewardNextAd();
		Run(player, "click Btn_GetEnergy", "step");
		UserData saved = Saved(player);
		// Each watched ad adds its reward: gold goes from 200 to 230 and energy from 8 to 10.
		Assert.Equal(230, saved.gold);
		Assert.Equal(10, saved.energy);
	}
}
