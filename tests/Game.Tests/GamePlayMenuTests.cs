/*
 * Plays level A1-1's menus and skills through a console player started from the welcome screen.
 * The constructor boots a fresh player for each test, marks A0-1 complete and unlocks A1-1. Run
 * fails on any "error:" in the shared output. Enter clicks through to the level and waits for it,
 * and each test then steps, clicks and reads the printed screen or the live UI objects.
 */
using System;
using System.IO;
using Jalderio;
using Jalderio.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The in-level menus and skills on level A1-1 (tests/Game.Tests/Data/Scenes), entered from the world map; tips bought on A0-1.</summary>
public class GamePlayMenuTests
{
    readonly StringWriter output = new StringWriter();
    readonly ConsolePlayer player;

    public GamePlayMenuTests()
    {
        player = LevelStart.Boot(output);
        UserData.instance.GetLevelData("A0-1").complete = 1;
        UserData.instance.GetLevelData("A1-1").unlock = true;
    }

    Player Hero { get { return GameMain.instance.player; } }
    UIGamePlayMenu Menu { get { return UIGamePlayMenu.instance; } }

    void Run(string commands)
    {
        LevelStart.Run(player, commands);
        // The output builds up across calls, so an error printed earlier fails every later Run in
        // the test.
        Assert.DoesNotContain("error:", output.ToString());
    }

    // The welcome menu, world 1's page and map, A1-1 in its normal mode, as the player clicks them.
    void Enter()
    {
        Run("click Btn_Enter;step 60;choose Scroll 1;step 30;click WorldItem_1;step 30;click Btn_A1-1;step 30;click Btn_Normal");
        // The clicks only start the load, so WaitForLevel blocks until A1-1 is loaded before
        // stepping on.
        LevelStart.WaitForLevel(player, "A1-1");
        Run("step 5");
    }

    [Fact]
    public void EnteringShowsGemsReviveChancesAndKeyIconsForOneEnergy()
    {
        int energy = UserData.instance.energy;
        Enter();
        Run("step 30;screen");
        // Entering costs one energy. The screen dump shows 0 of 2 gems, one revive and a first
        // boss key icon in the unpicked colour.
        Assert.Equal(energy - 1, UserData.instance.energy);
        string shown = output.ToString();
        Assert.Contains("Txt_Gem [Text] \"0/2\"", shown);
        Assert.Contains("Txt_ReviveChance [Text] \"× 1\"", shown);
        Assert.Contains("Img_BossKey_0 [Image]", shown);
        Assert.Equal(Menu.unpickedBosskeyColor, GameObject.Find("Img_BossKey_0").GetComponent<Image>().color);
    }

    [Fact]
    public void PauseMenuResumesReplaysForOneEnergyAndGoesToTheMainMenu()
    {
        Enter();
        Run("click Btn_Option;step 2");
        Assert.True(GameMain.instance.Paused && Menu.opPanel.activeInHierarchy);
        Run("click Btn_Resume;step 2");
        Assert.False(GameMain.instance.Paused || Menu.opPanel.activeInHierarchy);
        int energy = UserData.instance.energy;
        LevelCtrl first = LevelCtrl.instance;
        // Replay costs one energy and replaces the level controller. The old one compares equal to
        // null once destroyed, and the game is not left paused.
        Run("click Btn_Option;click OptionPanel/Btn_Replay;step 60");
        Assert.Equal(energy - 1, UserData.instance.energy);
        Assert.True(first == null && LevelCtrl.instance != null && !GameMain.instance.Paused);
        Run("click Btn_Option;click OptionPanel/Btn_MainMenu;step 60;scene;screen");
        Assert.Contains("BackGround", output.ToString());
        Assert.Contains("Btn_A1-1 [Button]", output.ToString());
        // Going to the main menu shows the world map again and destroys this menu.
        Assert.True(Menu == null);
    }

    [Fact]
    public void TipsAreFreeOnA11AndShowTheTipsBooks()
    {
        Enter();
        Assert.False(TextContentManager.Tipsinstance.gameObject.activeSelf);
        Run("click Btn_Tips;step 2");
        Assert.True(GameMain.instance.Paused);
        Run("click Btn_Continue;step 2");
        Assert.True(TextContentManager.Tipsinstance.gameObject.activeSelf);
        Assert.True(GameObject.Find("PL_GameTipsManager/Book_0/TextItem_0").activeInHierarchy);
        // The tips stay free here: gold is unchanged at 200, and both the tips button and the
        // pause are cleared.
        Assert.Equal(200, UserData.instance.gold);
        Assert.False(Menu.dtBtn.gameObject.activeSelf || GameMain.instance.Paused);
    }

    [Fact]
    public void TipsOnA01CostHundredGoldAndCannotBeBoughtWithLess()
    {
        UserData.instance.gold = 99;
        LevelStart.Enter(player, "A0-1");
        Run("click Btn_Tips;step 2");
        // With 99 gold the continue button is disabled and nothing is bought. With 150, continuing
        // pays 100, leaves 50 and shows two tip books.
        Assert.False(Menu.dtContinueBtn.enabled);
        Assert.Equal(99, UserData.instance.gold);
        Assert.False(TextContentManager.Tipsinstance.gameObject.activeSelf);
        UserData.instance.gold = 150;
        Run("step 2;click Btn_Continue;step 2");
        Assert.Equal(50, UserData.instance.gold);
        Assert.True(GameObject.Find("PL_GameTipsManager/Book_0/TextItem_0").activeInHierarchy);
        Assert.True(GameObject.Find("PL_GameTipsManager/Book_1/TextItem_1").activeInHierarchy);
        Assert.False(Menu.dtBtn.gameObject.activeSelf || GameMain.instance.Paused);
    }

    [Fact]
    public void StoryBookOpensWhenThePlayerWalksUp()
    {
        Enter();
        SpriteRenderer book = TextContentManager.storyInstance.GetComponentInChildren<TextContent>().book;
        Assert.Equal("UI_Story_Close", book.sprite.name);
        // Walking left for 12 steps reaches the book, which switches to its open sprite.
        Run("axis Horizontal -1;step 12;axis Horizontal 0;step 5");
        Assert.True(Hero.IsAlive());
        Assert.Equal("UI_Story_Open", book.sprite.name);
    }

    [Fact]
    public void JumpTutorialPausesOnceForTwoSecondsAndNeverAgain()
    {
        Enter();
        Run("axis Horizontal 1");
        // Steps one at a time, up to 200, until the tutorial pauses the game past x 9.
        for (int i = 0; i < 200 && !GameMain.instance.Paused; i++)
            Run("step 1");
        Assert.True(GameMain.instance.Paused && Hero.transform.position.x > 9);
        Run("axis Horizontal 0;step 115");
        // The game is still paused after 115 steps and free again after 10 more, with guideOnly
        // cleared. Walking back over the spot does not pause again.
        Assert.True(GameMain.instance.Paused);
        Run("step 10");
        Assert.False(GameMain.instance.Paused || UserData.instance.guideOnly);
        Run("axis Horizontal -1;step 30;axis Horizontal 1;step 40");
        Assert.False(GameMain.instance.Paused);
        // Stopping the player writes the user file.
        player.Stop();
        Assert.Contains("\"guideOnly\": false", File.ReadAllText(Path.Combine(Engine.DataFolder, "DefaultUser.json")));
    }

    [Fact]
    public void SkillWheelOnMobileSelectsAndSavesTheViewSkillWhichScrollsTheCamera()
    {
        InputMain.instance.SetInputType(InputMain.Type.Mobile);
        Enter();
        // On mobile the wheel selects skill 1, which is stored in UserData and the wheel closes.
        Run("toggle Toggle_Skill on;step 1;click SkillBtn 1;step 1");
        Assert.Equal(1, Hero.currentSkill);
        Assert.Equal(1, UserData.instance.playerCurrentSkill);
        Assert.False(Menu.uiSelector.toggleBtn.isOn);
        Run("click SkillButton;step 70");
        // Using the skill widens the camera's orthographic size to 11 within 70 steps.
        Assert.Equal(11f, GameMain.instance.camCtrl.mainCamera.orthographicSize);
        player.Stop();
        Assert.Contains("\"playerCurrentSkill\": 1", File.ReadAllText(Path.Combine(Engine.DataFolder, "DefaultUser.json")));
    }

    [Fact]
    public void MagicBubbleSkillPutsABubbleRoundThePlayer()
    {
        InputMain.instance.SetInputType(InputMain.Type.Mobile);
        UserData.instance.unlockedSkill.Add(Player.SKILL_MagicBubble);
        Enter();
        // The bubble becomes a child of the passenger and sits at the passenger's position.
        Run("toggle Toggle_Skill on;step 1;click SkillBtn 2;click SkillButton;step 2");
        MagicBubble bubble = Hero.passenger.GetBubble();
        Assert.NotNull(bubble);
        Assert.Same(Hero.passenger.transform, bubble.transform.parent);
        Assert.Equal(Hero.passenger.transform.position, bubble.transform.position);
    }

    [Fact]
    public void CompletePanelCountsUpTimeAndGoldPaidByTheMainMenuButton()
    {
        Enter();
        foreach (string gem in new[] { "Gem_0", "Gem_1" })
        {
            // Moves the hero onto each gem in turn, and later to the gate, to finish the level.
            Hero.transform.position = GameObject.Find(gem).transform.position;
            Run("step 2");
        }
        Run("step 150");
        Hero.transform.position = LevelCtrl.instance.gate.transform.position;
        Run("step 70");
        Level level = LevelManager.instance.levels["A1-1"];
        float reward = level.reward.gold;
        Assert.True(Menu.lcPanel.activeInHierarchy && reward > 0);
        Run("step 30");
        // Substring(3) skips the " × " prefix. Halfway through, the count is strictly between 0
        // and the full reward.
        Assert.InRange(float.Parse(Menu.lcLevelRewardTxt.text.Substring(3)), 1, reward - 1);
        Run("step 90");
        // Once the count ends, the text shows the whole reward in "####" format.
        Assert.Equal(" × " + reward.ToString("####"), Menu.lcLevelRewardTxt.text);
        // The time counts up to the time since the level loaded, shown when the count ended.
        float now = Time.timeSinceLevelLoad;
        Assert.Contains(Menu.lcCompleteTxt.text, new[] { Menu.UpdateConversionTime(now), Menu.UpdateConversionTime(now - 0.5f) });
        float gold = UserData.instance.gold;
        Run("click CompletePanel/Btn_MainMenu;step 30");
        // The reward is only added to the user's gold by the panel's main menu button.
        Assert.Equal(gold + reward, UserData.instance.gold);
    }
}
