/*
 * Checks UserData's rules on a fresh save from GameDataStart.Boot: spending and refilling energy,
 * unlocking every level, counting boss keys per world, and summing and formatting world times.
 */
using System.Linq;
using GameBasic;
using Jalderio;
using Xunit;

public class UserDataRuleTests
{
    [Fact]
    public void EnergyUseAndRefill()
    {
        GameDataStart.Boot();
        var user = UserData.instance;
        // A fresh user has 8 energy: using 3 leaves 5, and a use of 6 fails without spending
        // anything.
        Assert.True(user.UseEnergy(3));
        Assert.False(user.UseEnergy(6));
        Assert.Equal(5, user.energy);

        user.energy = 1;
        // The stamp is five full intervals plus 10 s ago, so energy 1 gains 5 and the stamp moves
        // on by exactly five intervals; the 10 s carry into the next refill.
        long start = TimeUtil.CurrentTimeSec - 5 * UserData.ENERGY_AutoRewardSec - 10;
        user.lastEnergyRewardSec = start;
        user.CheckEnergyAutoReward();
        Assert.Equal(6, user.energy);
        Assert.Equal(start + 5 * UserData.ENERGY_AutoRewardSec, user.lastEnergyRewardSec);
        user.lastEnergyRewardSec = start;
        // A second refill of 5 on top of 6 would overshoot, so energy stops at maxEnergy.
        user.CheckEnergyAutoReward();
        Assert.Equal(user.maxEnergy, user.energy);

        user.infiniteEnergy = true;
        Assert.True(user.UseEnergy(100));
        Assert.Equal(user.maxEnergy, user.energy);
    }

    [Fact]
    public void UnlockAllLevelFillsWorldCounts()
    {
        GameDataStart.Boot();
        var user = UserData.instance;
        user.GetLevelData("A0-2");                       // a level the infos no longer hold
        user.UnlockAllLevel();
        Assert.All(user.levelDatas, d => Assert.True(d.unlock && d.IsComplete()));
        // The stray A0-2 entry must not add to any world's count.
        Assert.Equal(GameResInfo.instance.levelCounts, user.levelCompleteCount);
    }

    [Fact]
    public void BossKeysCountOnlyChallengeLevels()
    {
        GameDataStart.Boot();
        var user = UserData.instance;
        var res = GameResInfo.instance;
        var c1 = res.GetLevelInfo("A1-1challenge");
        user.GetLevelData(c1.id).PickKey(0, c1);
        user.GetLevelData(c1.id).PickKey(1, c1); // capped at the level's bossKeyCount (1)
        var c2 = res.GetLevelInfo("A1-2challenge");
        user.GetLevelData(c2.id).PickKey(0, c2);
        user.GetLevelData(c2.id).PickKey(1, c2);
        user.GetLevelData("A1-1").pickedKeysMask = 3;
        user.UpdatePickedBossKey();
        // World 1 counts 1 key from A1-1challenge and 2 from A1-2challenge; the mask on the normal
        // level A1-1 is ignored.
        Assert.Equal(3, user.PickedBossKeyCount(1));
        Assert.Equal(0, user.PickedBossKeyCount(2));

        var data = new LevelData();
        var three = new LevelInfo { bossKeyCount = 3 };
        data.PickKey(0, three);
        data.PickKey(2, three);
        data.UnPickKey(0);
        // Keys are kept per index, so dropping key 0 leaves key 2 picked.
        Assert.Equal(1, data.PickedKeyCount);
        Assert.False(data.IsKeyPicked(0));
        Assert.True(data.IsKeyPicked(2));
    }

    [Fact]
    public void WorldTotalTimeAndFormats()
    {
        GameDataStart.Boot();
        var user = UserData.instance;
        user.GetLevelData("A1-1").completeTime = 1000;
        user.GetLevelData("A1-1challenge").completeTime = 100;
        user.GetLevelData("A1-2challenge").completeTime = 25.5f;
        user.GetLevelData("A2-1challenge").completeTime = 7;
        user.levelDatas.Reverse();                       // a save in another order
        user.SetTotalTime(1);
        // Only world 1's challenge times add up, 100 + 25.5. A1-1's 1000 and world 2's 7 are left
        // out.
        Assert.Equal(125.5f, user.GetTotalTime(1));
        // 125.5 s shows as 2 minutes 5 seconds, with the half second dropped; 3725 s is 1 h 2 min
        // 5 s.
        Assert.Equal("2'5\"", user.ConversionTime(user.GetTotalTime(1)));
        Assert.Equal("1H  2'  5\"", user.ConversionWorldTotalTime(3725));
    }
}
