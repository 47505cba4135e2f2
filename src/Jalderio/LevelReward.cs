/*
 * Works out a level's gold reward from its boss, challenge and reward flags and from whether this
 * is the first completion. The base amount is picked first; boss and reward checks then override
 * it, and the reward check runs last.
 */
using UnityEngine;

namespace Jalderio
{
	public struct LevelReward
	{
		public const float GoldReward_FT = 30; // First Time
		public const float GoldReward_C_FT = 50; // First Time

		public const float GoldReward = 20;
		public const float GoldReward_C = 20;

		public const float RewardLevelGold_FT = 800;
		public const float RewardLevelGold = 20;
		
		public const float BossLevelGold_FT = 800;

		public float gold;

		public static float CalcRewardGold(Level level)
		{
			var isBoss = level.info.isBoss;
			var isChallenge = level.info.isChallenge;
			// LevelCtrl.Complete increments complete before the reward is calculated, so 1 means
			// the first clear.
			bool isFirstTime = level.data.complete == 1;

			bool isReward = GameResInfo.instance.IsRewardLevel(level.info.id);

			float gold = 0f;

			Debug.Log("IsFirstTime:" + isFirstTime + "\nIsBoss:" + isBoss + "\nIsReward:" + isReward);

			// A first normal clear gives 30 and a first challenge clear 50; repeats give 20 either
			// way.
			if (isFirstTime)
			{
				gold = !isChallenge ? GoldReward_FT : GoldReward_C_FT;
			}
			else
			{
				gold = !isChallenge ? GoldReward : GoldReward_C;
			}

			// A boss overrides this with a literal 800 on the first clear, 50 afterwards.
			if ( isBoss )
			{
				if (isFirstTime)
				{
					gold = 800;
				}
				else
				{
					gold = GoldReward_C_FT;
				}
			}

			// Runs last, so a reward level that is also a boss gets 800 first time and 20 after.
			if ( isReward )
			{
				if (isFirstTime)
				{
					gold = 800;
				}
				else
				{
					gold = GoldReward;
				}
			}
				

			return gold;
		}

		public static LevelReward CalcReward(Level level)
		{
			return new LevelReward
			{
				gold = CalcRewardGold(level),
			};
		}
	}
}
