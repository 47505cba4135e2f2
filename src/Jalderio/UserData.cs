/*
 * Holds the player's saved profile and serializes it with JsonUtility to one JSON file per user ID
 * through PersistTask. Init loads that file, or creates and saves a new profile when loading
 * yields nothing. It then builds lookups that JsonUtility does not store: the level dictionary,
 * the per-world boss key counts and the unlocked skin dictionary. Energy stays between zero and
 * maxEnergy, CheckEnergyAutoReward refills one point per five elapsed minutes, and the ad counters
 * reset once per calendar day.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Jalderio
{
    [Serializable]
    public class UserData
    {
    	public static UserData instance;

    	public const string DEFAULT_USER = "DefaultUser";

    	public const int DEFAULT_SKIN = 0;
    	public const int DEFAULT_SKILL_UES = 0;
    	public const int DEFAULT_SKILL_EXPAND = 1;

    	public const int DEFAULT_ENERGY = 8;
    	public const int ENERGY_AutoReward = 2;
    	/// <summary>
    	/// This is five minutes in seconds; CheckEnergyAutoReward grants one energy for each full
    	/// interval.
    	/// </summary>
    	public const int ENERGY_AutoRewardSec = 60 * 5;

    	public string version;
    	public int LanageIndex;//多语言

    	public bool infiniteLife;

    	public float gold;

    	public int energy;
    	public bool infiniteEnergy;
    	public long lastEnergyRewardSec;

    	public int skin;
    	public int playerCurrentSkill;

    	public List<int> unlockedSkin;
    	public List<int> unlockedSkill;

    	public List<LevelData> levelDatas;
    	/// <summary>
    	/// JsonUtility does not serialize dictionaries, so this one and unlockedSkinDic are rebuilt
    	/// by InitCache after each load.
    	/// </summary>
    	public Dictionary<string, LevelData> levelDataDic;

    	/// <summary>
    	/// This array is private and not serialized; it has four world slots and is recomputed by
    	/// UpdatePickedBossKey.
    	/// </summary>
    	private int[] pickedBossKeyCounts;

    	public Dictionary<int, PlayerSkinData> unlockedSkinDic;
		//******************************ADS
		public bool guideOnly = true;
    	/// <summary>
    	/// A count of whole days taken from local DateTime ticks; CheckADSIndexAutoReward compares
    	/// it with today.
    	/// </summary>
    	public int recordDay = (int)(System.DateTime.Now.Ticks / TimeSpan.TicksPerDay);

		public bool firstGame = true;

		public string userID = DEFAULT_USER;
    	public int playerReviveChance = 1;


		public int goldADSIndex = 10;


        public int maxEnergy = DEFAULT_ENERGY;
		public int energyADSIndex = 10;


       /// <summary>
       /// These arrays are indexed by worldIndex, so they only hold worlds 0 to 2.
       /// </summary>
       public int[] levelCompleteCount = new int[3];

    	public float[] levelTotalCompleteTime = new float[3];

    	public static void Init()
    	{
    		instance = Load();
    		instance.InitCache();

    		GameResInfo.instance.language = (Language)instance.LanageIndex;
    	}

    	void InitCache()
    	{
    		levelDataDic = levelDatas.ToDictionary(l=>l.id);
    		UpdatePickedBossKey();

			unlockedSkinDic = new Dictionary<int, PlayerSkinData>();
			unlockedSkin.ForEach (id => {
				// Dictionary.Add throws if an id appears twice in unlockedSkin.
				unlockedSkinDic.Add (id, GameResInfo.instance.playerSkinDataDic [id]);
			});
		}

    	//Cheats
    	public void Cheat()
    	{
    		gold = 10000;
    		SetEnergy(maxEnergy);

    		UnlockAllLevel();
    		UnlockAllSkill();

    		infiniteEnergy = true;
    		infiniteLife = true;
    		// Unlike Gold, Cheat writes the changes to disk.
    		SaveAsync();
    	}

    	public void Gold()
    	{
    		gold = 10000;
    		SetEnergy(maxEnergy);
    	}

		public void UnlockPlayerSkin (int id)
		{
			if (!unlockedSkin.Contains (id))
			{
				unlockedSkin.Add (id);
				// The list stays sorted and the dictionary stays in step with it; an id that is
				// already unlocked changes nothing.
				unlockedSkin.Sort ();
				unlockedSkinDic.Add(id, GameResInfo.instance.playerSkinDataDic[id]);
			}

		}

		public bool IsSkinUnlocked (int id)
		{
			return unlockedSkinDic.ContainsKey (id);
		}

    	public LevelData GetLevelData(string levelName)
    	{
    		LevelData data = null;
    		levelDataDic.TryGetValue(levelName, out data);
    		// A level missing from the save is created and registered in both collections, so the
    		// result is never null and the new entry is saved with the rest.
    		if(data == null)
    		{
    			data = new LevelData();
    			data.id = levelName;
    			levelDatas.Add(data);
    			levelDataDic.Add(levelName, data);
    		}
    		return data;
    	}

    	public void SetTotalTime(int worldIndex)
    	{
    		// Clears the total, then sums completeTime over this world's challenge levels; levels
    		// with no data get an empty entry through GetLevelData.
    		levelTotalCompleteTime[worldIndex] = 0;//清空该世界总时间
    		var infos=GameResInfo.instance.levelInfos;
    		for (int i = 0; i< infos.Count; i++)
    		{
    			if(worldIndex == infos[i].worldIndex && infos[i].isChallenge)
    			{
    				levelTotalCompleteTime[worldIndex] += GetLevelData(infos[i].id).completeTime;
    			}
    		}
    	}

    	public float GetTotalTime(int worldIndex)
    	{

    		return levelTotalCompleteTime[worldIndex];
    	}

    	public string ConversionTime(LevelData levelData)
    	{
    		// Fractions are dropped: 75.9 seconds becomes 1'15".
    		TimeSpan ts = new TimeSpan(0, 0, (int)levelData.completeTime);
		        return ts.Minutes + "'" + ts.Seconds + "\"";
    	}

    	public string ConversionTime(float totalTime)
    	{
    		TimeSpan ts = new TimeSpan(0, 0, (int)totalTime);
		        return ts.Minutes + "'" + ts.Seconds + "\"";
    	}

    	public string ConversionWorldTotalTime(float totalTime)
    	{
    		TimeSpan ts = new TimeSpan(0, 0, (int)totalTime);
    		// For example, 3725 seconds gives 1H  2'  5" with the spacing built here.
    		return ts.Hours + "H " + " " + ts.Minutes + "'" + "  " + ts.Seconds + "\"";
    	}

    	/// <summary>
    	/// 解锁所有关卡
    	/// </summary>
    	public void UnlockAllLevel()
    	{
    		for(int i=0;i<levelDatas.Count;i++)
    		{
    			levelDatas[i].complete = 1;
    			levelDatas[i].unlock = true;
    			var info = GameResInfo.instance.GetLevelInfo(levelDatas[i].id);
    			if(info != null)
    				levelCompleteCount[info.worldIndex] = GameResInfo.instance.levelCounts[info.worldIndex];
    		}
    	}

    	/// <summary>
    	/// 解锁所有皮肤
    	/// </summary>
    	public void UnlockAllSkin()
    	{
    		for(int i=0;i<GameResInfo.instance.playerSkinData.Count;i++)
    		{
    			UnlockPlayerSkin(i);
    		}
    	}

    	/// <summary>
    	/// 解锁所有技能
    	/// </summary>
    	public void UnlockAllSkill()
    	{
    		for(int i=0;i<GameResInfo.instance.playerSkillInfo.Count;i++)
    		{
    			if(!unlockedSkill.Contains(i))
    				unlockedSkill.Add(i);
    		}
    	}

		public bool HasEnergy (int amount)
		{
			return infiniteEnergy ? true : this.energy >= amount;
		}

		public bool UseEnergy (int amount)
		{
			// With infinite energy this reports success without deducting anything; a shortfall
			// returns false and leaves energy unchanged.
			if (infiniteEnergy)
			{
				return true;
			}
			if (HasEnergy (amount))
			{
				SetEnergy (this.energy - amount);
			}
			else
			{
				return false;
			}
			return true;
		}

		public void SetEnergy (int energy)
		{
			// With maxEnergy at 8, setting 10 stores 8 and setting -1 stores 0.
			this.energy = Mathf.Clamp (energy, 0, maxEnergy);
		}

		public void CheckEnergyAutoReward ()
		{
			var elapsed  = GameBasic.TimeUtil.CurrentTimeSec - this.lastEnergyRewardSec;
			// Integer division on the long difference: 700 seconds elapsed gives 2 points, and
			// lastEnergyRewardSec moves ahead by 600, so the remaining 100 seconds count toward
			// the next point. The timestamp moves ahead even when the clamp at maxEnergy discards
			// the points.
			var times = elapsed / ENERGY_AutoRewardSec;
			if (times > 0)
			{
				SetEnergy (this.energy + (int)times);
				this.lastEnergyRewardSec = this.lastEnergyRewardSec + times * ENERGY_AutoRewardSec;
			}
		}
		public void CheckADSIndexAutoReward ()
		{
			var current = (int)(System.DateTime.Now.Ticks / TimeSpan.TicksPerDay);
			Debug.Log ("GetCurrentDay:" + current);
			// On the first check of a new day, both ad counters go back to 10 and the profile is
			// saved.
			if (recordDay != current)
			{
				goldADSIndex = 10;
				energyADSIndex = 10;
				recordDay = current;
				SaveAsync ();
			}
		}

    	public void UpdatePickedBossKey()
    	{
    		pickedBossKeyCounts = new int[4];

    		// Adds each challenge level's PickedKeyCount to its world's slot; call this again
    		// after keys change, because PickedBossKeyCount only reads this cache.
    		this.levelDatas.ForEach(ld => 
    		{
    			var info = GameResInfo.instance.GetLevelInfo(ld.id);
    			if(info != null && info.isChallenge)
    			{
    				this.pickedBossKeyCounts[info.worldIndex] += ld.PickedKeyCount;
    			}
    		});
    	}

    	public int PickedBossKeyCount(int worldIndex)
    	{
    		return pickedBossKeyCounts[worldIndex];
    	}

    	//Methods
    	public PersistTask SaveAsync()
    	{
    		var t = CreateSaveTask(this);
    		// Submit hands the write to PersistTask and returns the task; Save below runs the same
    		// task with Execute instead.
    		t.Submit();
    		return t;
    	}

    	public void Save()
    	{
    		var t = CreateSaveTask(this);
    		t.Execute();
    	}

    	public static UserData Load(string userID = DEFAULT_USER)
    	{
    		UserData userData = null;
    		// Any exception from reading or parsing is caught, and userData stays null.
    		try
    		{
    			var t  = CreateLoadTask(userID);
    			t.Execute();
    			userData = JsonUtility.FromJson<UserData>(t.data);
    		}
    		catch
    		{
    			Debug.Log(string.Format("{0}: Error occur while loading UserData", typeof(UserData)));
    			// The unreadable save is kept beside the new one, so its progress is not written over.
    			System.IO.File.Copy(GetSavePath(userID), GetSavePath(userID) + ".bak", true);
    		}

    		// A new profile keeps the default userID from its field initializer, so it is saved
    		// under the default file whatever userID was asked for.
    		if(userData == null)
    		{
    			Debug.Log(string.Format("{0}: Create new UserData", typeof(UserData)));
    			userData = CreateNewUser();
    			userData.SaveAsync();
    		}
    		return userData;
    	}


    	//Task
    	public static PersistTask CreateLoadTask(string userID = DEFAULT_USER)
    	{
    		return new PersistTask(PersistTask.Type.Read, GetSavePath(userID));
    	}

    	public static PersistTask CreateSaveTask(UserData userData)
    	{
    		// The JSON is built here, so changes made after the task is created are not part of
    		// this write.
    		var json = JsonUtility.ToJson(userData, true);
    		return new PersistTask(PersistTask.Type.Write, GetSavePath(userData.userID), json);
    	}

    	public static PersistTask DeleteUserData(string userID = DEFAULT_USER)
    	{
    		return new PersistTask(PersistTask.Type.Delete, GetSavePath(userID));
    	}

    	//Utility
    	public static string GetSavePath(string userID = DEFAULT_USER)
    	{
    		// For example, the default user is stored as DefaultUser.json in GamePersist's save
    		// location.
    		string file = userID + ".json";
    		return GamePersist.GetSavePath(file);
    	}

    	public PlayerSkinData SkinProductidASData(string _Productid)
    	{
    		// A linear search that returns the first skin with this product id, or null if none
    		// matches.
    		for (int i = 0; i < GameResInfo.instance.playerSkinData.Count; i++) {
    			if (GameResInfo.instance.playerSkinData [i].IAPproductid == _Productid)
    				return GameResInfo.instance.playerSkinData [i];
    		}
    		return null;
    	}

    	public ProductData ProductidASData(string _Productid)
    	{
    		for (int i = 0; i < GameResInfo.instance.productData.Count; i++) {
    			if (GameResInfo.instance.productData [i].IAPproductid == _Productid)
    				return GameResInfo.instance.productData [i];
    		}
    		return null;
    	}

    	public static UserData CreateNewUser()
    	{
    		UserData user = new UserData();

    		var info = GameResInfo.instance;

    		user.version = info.version;
    		// A new user starts with 200 gold, full default energy and the refill clock set to the
    		// current time.
    		user.gold = 200;
    		user.energy = DEFAULT_ENERGY;
    		user.lastEnergyRewardSec = GameBasic.TimeUtil.CurrentTimeSec;

    		user.skin = DEFAULT_SKIN;
    		user.unlockedSkin = new List<int>();
    		user.unlockedSkin.Add(DEFAULT_SKIN);

    		user.unlockedSkill = new List<int>();
    		user.unlockedSkill.Add (DEFAULT_SKILL_UES);
    		user.unlockedSkill.Add (DEFAULT_SKILL_EXPAND);
    		
    		user.levelDatas = new List<LevelData>(info.levelInfos.Count);
    		for(int i=0; i<info.levelInfos.Count; i++)
    		{
    			LevelData data = new LevelData();
    			data.id = info.levelInfos[i].id;
    			user.levelDatas.Add(data);
    		}

    		// Only the first level starts unlocked, so at least one level definition must exist.
    		user.levelDatas[0].unlock = true;

    		return user;
    	}
    }
}
