/*
 * Boots game data without a scene and checks the save file's recovery, the level-naming and
 * progression rules, parsing of CSV tables with localized text, and level reward gold. Each test
 * that needs GameResInfo or UserData calls GameDataStart.Boot first. The CSV tests also parse
 * inline text through CvsData.
 */
using System;
using System.Globalization;
using System.IO;
using GameBasic;
using GameBasic.IO;
using Jalderio;
using UnityEngine;
using Xunit;

public class GameDataTests
{
    [Fact]
    public void DamagedSaveMakesNewUser()
    {
        // Boot returns the path of the save file. A full save is written first, then replaced with
        // cut-off JSON.
        string save = GameDataStart.Boot();
        UserData.instance.gold = 999;
        UserData.instance.Save();
        File.WriteAllText(save, "{\"gold\": 5, \"levelDatas\": [");
        UserData.Init();
        PoolingTask.WaitAll();
        // The damaged save gives a new user with 200 gold, both in memory and when loaded again,
        // while the damaged text is copied to a .bak file beside it.
        Assert.Equal(200f, UserData.instance.gold);
        Assert.Equal(200f, UserData.Load().gold);
        Assert.Equal("{\"gold\": 5, \"levelDatas\": [", File.ReadAllText(save + ".bak"));   // kept, not written over
    }

    [Fact]
    public void LevelRules()
    {
        GameDataStart.Boot();
        var res = GameResInfo.instance;
        Assert.Equal("A2-3", GameResInfo.ToLevelName(2, 3));
        Assert.Equal("A1-1", res.GetNextLevelInfo(res.GetLevelInfo("A0-1")).id); // world 0 has no boss
        Assert.Null(res.GetNextLevelInfo(res.GetLevelInfo("A1-2")));              // world 1 ends with its boss
        Assert.Equal("A2-1", res.GetNextLevelInfo(res.GetBossLevelInfo(1)).id);
        Assert.Equal(2, res.GetLevelInfoChallenge("A1-2").bossKeyCount);
        Assert.True(res.GetLevelInfoReward("A1-2").isReward);
        Assert.False(res.HasRewardLevel("A1-1"));
        Assert.True(GameResInfo.IsChallengeLevel("A1-2Challenge"));
        Assert.Equal(3, res.GetBossKeyCount(1));
        // ParseSceneName gives world, level and a flag. A boss scene has no level number (-1), and
        // both the challenge and reward suffixes set the flag to 1. A name with no dash throws
        // IndexOutOfRangeException.
        Assert.Equal(new[] { 2, 3, -1 }, GameResInfo.ParseSceneName("A2-3"));
        Assert.Equal(new[] { 1, -1, -1 }, GameResInfo.ParseSceneName("A1-Boss"));
        Assert.Equal(new[] { 1, 2, 1 }, GameResInfo.ParseSceneName("A1-2challenge"));
        Assert.Equal(new[] { 2, 12, 1 }, GameResInfo.ParseSceneName("A2-12challenge"));
        Assert.Equal(new[] { 1, 2, 1 }, GameResInfo.ParseSceneName("A1-2reward"));
        Assert.Throws<IndexOutOfRangeException>(() => GameResInfo.ParseSceneName("A2"));
    }

    [Fact]
    public void CsvTableParsedAndLocalized()
    {
        // The header row names the fields, and the trailing line break adds no third row.
        var rows = new CvsData("id,name,money\r\n3,Kindling,2.5\r\n7,Bubble,0\r\n").Parse<PlayerSkinDataTxt>().datas;
        Assert.Equal(2, rows.Count);
        Assert.Equal(7, rows[1].id);
        Assert.Equal("Kindling", rows[0].name);
        Assert.Equal(2.5f, rows[0].money);

        GameDataStart.Boot();
        var res = GameResInfo.instance;
        res.InitText(Language.English_US); // a new user's LanageIndex 0 set the language to Chinese_ZH without reloading
        Assert.Equal("Magic Bubble", res.playerSkillInfoDic[2].localization.name);
        Assert.Equal("Born 1", res.levelInfoDic["A0-1"].localization.name);
        res.InitText(Language.Chinese_ZH);
        Assert.Equal("魔法泡泡", res.playerSkillInfoDic[2].localization.name);
        Assert.Equal(18f, res.productDataDic[2].localization.money);
        Assert.Equal("漂浮 1 挑战", res.levelInfoDic["A1-1challenge"].localization.name);
    }

    [Fact]
    public void CsvFractionsReadTheSameWhereTheCultureWritesACommaDecimal()
    {
        var culture = CultureInfo.CurrentCulture;
        // Under de-DE the decimal separator is a comma, yet "2.5" still parses as 2.5. The finally
        // block restores the culture so later tests keep theirs.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(2.5f, new CvsData("id,name,money\r\n3,Kindling,2.5\r\n").Parse<PlayerSkinDataTxt>().datas[0].money);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void LevelRewardGoldForFirstAndRepeatClears()
    {
        GameDataStart.Boot();
        // Each tuple is (level id, gold for the first clear, gold for a repeat clear). complete 1
        // is the first clear and 2 a repeat; for A1-Boss that is 800 and then 50.
        foreach (var (id, first, again) in new[] { ("A1-1", 30f, 20f), ("A1-1challenge", 50f, 20f), ("A1-Boss", 800f, 50f), ("A1-2reward", 800f, 20f) })
        {
            var level = new Level { info = GameResInfo.instance.GetLevelInfo(id), data = UserData.instance.GetLevelData(id) };
            level.data.complete = 1;
            Assert.Equal(first, LevelReward.CalcRewardGold(level));
            level.data.complete = 2;
            Assert.Equal(again, LevelReward.CalcRewardGold(level));
        }
    }
}
