/*
 * Loads and holds the game's runtime configuration in one static instance: level definitions come
 * from a JSON resource, while skins, skills, products, tips and story text come from CSV
 * resources. Init runs the required sequence. First Load, then InitDic indexes each table by id,
 * then the selected language is read from the GameTextInfo asset, then LocalizeImpl attaches the
 * matching per-language CSV rows to each entry. Level helpers build and parse names of the form
 * "A{world}-{level}", with Boss, challenge and reward variants, and look them up in the level
 * dictionary. TextLanguage picks one of thirteen caller-supplied strings by the current language
 * and can also switch a Text's font.
 */
using System;
using System.Collections.Generic;
using GameBasic.IO;
using GameBasic.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// 游戏运行时的配置信息
/// 主要包括游戏关卡编辑信息
/// </summary>
[Serializable]
public class GameResInfo
{
    /// <summary>
    /// Set only by Init; TextLanguage reads the language from this static instance rather than from
    /// this, so Init must have run first.
    /// </summary>
    public static GameResInfo instance;
    /// <summary>
    /// Chooses the CSV suffix in LocalizeImpl and the string returned by TextLanguage; change it
    /// through InitText so that localized rows are reloaded.
    /// </summary>
    public Language language { get; set; }

    #region 各种语言切换缀词
    public const string LANG_CH = "_Ch";
    public const string LANG_EN = "_En";
    public const string LANG_JP = "_Jp";
    public const string LANG_GER = "_Ger";
    public const string LANG_RUS = "_Rus";
    public const string LANG_ITA = "_Ita";
    public const string LANG_ARB = "_Arb";
    public const string LANG_ESP = "_Esp";
    public const string LANG_KOR = "_Kor";
    public const string LANG_PRT = "_Prt";
    public const string LANG_TUR = "_Tur";
    public const string LANG_FRA = "_Fra";
    public const string LANG_HK = "_Hk";
    /// <summary>
    /// Same order as the array GetLanguageSuffix indexes by the Language value.
    /// </summary>
    public static string[] LANG_SUFFIX = new string[]{LANG_CH,LANG_EN,LANG_JP,LANG_GER,LANG_RUS,LANG_ITA,LANG_ARB,LANG_ESP,
        LANG_KOR,LANG_PRT,LANG_TUR,LANG_FRA,LANG_HK };
    #endregion
    /// <summary>
    /// Display names in the same order as LANG_SUFFIX, so entry i names the language whose suffix
    /// is LANG_SUFFIX[i]; it can reference the constants declared below because they are
    /// compile-time constants.
    /// </summary>
    public static string[] LANG_STRARRAY = new string[] { CH, EN, JP, GER, RUS, ITA, ARB, ESP, KOR, PRT, TUR, FRA, HK };
    public const string CH = "简体中文";
    public const string EN = "English";
    public const string JP = "日本語";
    public const string GER = "Deutsch";
    public const string RUS = "Pусский";
    public const string ITA = "In Italiano";
    public const string ARB = "عربية\u200E لغة";
    public const string ESP = "español";
    public const string KOR = "한국어";
    public const string PRT = "Português";
    public const string TUR = "Türkçe";
    public const string FRA = "Français";
    public const string HK = "繁體中文";

    public string version;

    public JSONObject _JavaRetunrJson;

    //关卡
    public List<Jalderio.LevelInfo> levelInfos;

    /// <summary>
    /// Project folder path, giving for example &lt;dataPath&gt;/Resources/GameResInfo.json for
    /// RES_PATH; Load itself reads through Resources.Load by name, without the extension.
    /// </summary>
    public static string RES_ROOT_PATH = Application.dataPath + "/Resources";
    public static string RES_NAME = "GameResInfo";
    public static string RES_GAME_TEXT = "GameTextInfo";
    public static string RES_PATH = RES_ROOT_PATH + "/" + RES_NAME + ".json";

    public static string RES_NAME_SKIN_INFO = "PlayerSkinData";
    public static string RES_NAME_LEVEL_INFO = "LevelInfo";
    public static string RES_NAME_SKILL_INFO = "PlayerSkillInfo";
    public static string RES_NAME_PRODUCT_DATA = "ProductData";
    public static string RES_NAME_TIPS_DATA = "GameTipsData";
    public static string RES_NAME_SOTRY_DATA = "StoryLineData";

    /// <summary>
    /// 角色皮肤配置文件路径 相对'Asset'
    /// </summary>
    public static string PATH_PlayerSkin = Application.dataPath + "/Artwork/001Creature/001Player";
    /// <summary>
    /// 游戏关卡里用到的所有世界名称
    /// </summary>
    public static string[] worldNames = new string[] { "Born", "Piaofu", "Fire", "PolarIce" };

	/// <summary>
	/// 关卡场景.unity文件,所在路径,<para>在项目中的位置</para>
	/// </summary>
	public static string PATH_LevelScene = Application.dataPath + "/Scene";
    /// <summary>
    /// Built from the lists by InitDic; JsonUtility does not serialize properties, so these and the
    /// CSV lists are filled in code after JSON parsing.
    /// </summary>
    public Dictionary<string, Jalderio.LevelInfo> levelInfoDic { get; private set; }
    public List<Jalderio.PlayerSkinData> playerSkinData { get; private set; }
    public Dictionary<int, Jalderio.PlayerSkinData> playerSkinDataDic { get; private set; }
    public List<Jalderio.PlayerSkillInfo> playerSkillInfo { get; private set; }
    public Dictionary<int, Jalderio.PlayerSkillInfo> playerSkillInfoDic { get; private set; }

    public List<Jalderio.ProductData> productData { get; private set; }
    public Dictionary<int, Jalderio.ProductData> productDataDic { get; private set; }
    public List<Jalderio.TextContentData> gameTipsData { get; private set; }
    public Dictionary<int, Jalderio.TextContentData> gameTipsDataDic { get; private set; }
    public List<Jalderio.TextContentData> storyLineData { get; private set; }
    public Dictionary<int, Jalderio.TextContentData> storyLineDataDic { get; private set; }

    /// <summary>
    /// 挑战模式后缀
    /// </summary>
    public static string CHALLENGE_LEVEL_SUFFIX = "challenge";

    /// <summary>
    /// 奖励关卡后缀
    /// </summary>
    public static string REWARD_LEVEL_SUFFIX = "reward";

    /// <summary>
    /// Read from the JSON resource; GetBossKeyCount indexes bossKeyCounts directly by world index.
    /// </summary>
    public int[] bossKeyCounts;
    public int[] levelCounts;

    /// <summary>
    /// 加载并初始化资源信息
    /// </summary>
    public static void Init()
    {
        // Order matters: InitDic needs the lists Load fills, and LocalizeImpl needs both the
        // dictionaries and the language set on the next line.
        instance = Load();
        instance.InitDic();
        // If the GameTextInfo resource is missing, Resources.Load returns null and reading
        // .language throws.
        instance.language = Resources.Load<GameTextInfo>(RES_GAME_TEXT).language;
        instance.LocalizeImpl();
    }

    private void InitDic()
    {
		// Each id must be unique within its table: ToDictionary throws on a duplicate key and on a
		// null list.
		levelInfoDic = levelInfos.ToDictionary(l => l.id);
        playerSkinDataDic = playerSkinData.ToDictionary(skin => skin.id);
        playerSkillInfoDic = playerSkillInfo.ToDictionary(l => l.id);
        productDataDic = productData.ToDictionary(goods => goods.id);
        gameTipsDataDic = gameTipsData.ToDictionary(l => l.id);
        storyLineDataDic = storyLineData.ToDictionary(l => l.id);
    }

	public Jalderio.LevelInfo GetLevelInfo(string levelName)
    {
		Jalderio.LevelInfo levelInfo = null;
        // TryGetValue leaves null when the name is absent, so unknown levels return null instead
        // of throwing.
        levelInfoDic.TryGetValue(levelName, out levelInfo);
        return levelInfo;
    }

	public Jalderio.LevelInfo GetLevelInfo(int worldIndex, int levelIndex)
    {
        // Negative indexes return null without a lookup; otherwise, for example, (2, 5) looks up
        // "A2-5".
        if (worldIndex < 0 || levelIndex < 0) return null;
        return GetLevelInfo(ToLevelName(worldIndex, levelIndex));
    }

	public Jalderio.LevelInfo GetNextLevelInfo(Jalderio.LevelInfo levelInfo)
    {
		Jalderio.LevelInfo nextLevelInfo = null;
        // A boss ends its world, so the next level is the first of the next world, for example
        // A2-Boss leads to A3-1, or null if that level is absent.
        if (levelInfo.isBoss)
            nextLevelInfo = GetLevelInfo(levelInfo.worldIndex + 1, 1);
        else if (levelInfo.index >= 0)
        {
            // Regular levels advance within the world, for example A2-5 to A2-6. If that level is
            // missing and the world has no A{world}-Boss entry, play moves to A3-1. If a boss
            // entry exists the result stays null, and negative indexes also give null.
            nextLevelInfo = GetLevelInfo(levelInfo.worldIndex, levelInfo.index + 1);
            if (nextLevelInfo == null && !levelInfoDic.ContainsKey(ToBossLevelName(levelInfo.worldIndex)))//if level don't contain boss, goto next world
                nextLevelInfo = GetLevelInfo(levelInfo.worldIndex + 1, 1);
        }
        return nextLevelInfo;
    }

	public Jalderio.LevelInfo GetLevelInfoChallenge(string levelName)
    {
        return GetLevelInfo(ToChallengeLevel(levelName));
    }

	public Jalderio.LevelInfo GetLevelInfoReward(string levelName)
    {
        return GetLevelInfo(ToRewardLevel(levelName));
    }

	public Jalderio.LevelInfo GetBossLevelInfo(int worldIndex)
    {
        return GetLevelInfo(ToBossLevelName(worldIndex));
    }

    public bool HasChallengeLevel(string levelName)
    {
        // Checks the dictionary for the suffixed name, for example "A1-3" becomes "A1-3challenge".
        return levelInfoDic.ContainsKey(ToChallengeLevel(levelName));
    }

    public bool HasRewardLevel(string levelName)
    {
        return levelInfoDic.ContainsKey(ToRewardLevel(levelName));
    }

    public bool IsRewardLevel(string levelName)
    {
        // Matches only lowercase "reward", the form ToRewardLevel appends.
        return levelName.Contains("reward");
    }

    /// <summary>
    /// 获得某个关卡的boss门解开需要的钥匙数
    /// </summary>
    public int GetBossKeyCount(int worldIndex)
    {
        // worldIndex must be a valid index into bossKeyCounts, otherwise the array access throws
        // IndexOutOfRangeException.
        return bossKeyCounts[worldIndex];
    }

    /// <summary>
    /// 根据世界和关卡索引产生关卡名
    /// </summary>
    public static string ToLevelName(int worldIndex, int levelIndex)
    {
        // For example (1, 3) gives "A1-3"; ParseSceneName splits such names back into numbers.
        return "A" + worldIndex + "-" + levelIndex;
    }

    /// <summary>
    /// boss关卡
    /// </summary>
    public static string ToBossLevelName(int worldIndex)
    {
        return "A" + worldIndex + "-Boss";
    }

    /// <summary>
    /// 产生挑战模式关卡名
    /// </summary>
    public static string ToChallengeLevel(string levelName)
    {
        return levelName + CHALLENGE_LEVEL_SUFFIX;
    }

    /// <summary>
    /// 产生奖励模式关卡名
    /// </summary>
    public static string ToRewardLevel(string levelName)
    {
        return levelName + REWARD_LEVEL_SUFFIX;
    }

    /// <summary>
    /// 是否挑战模式关卡
    /// </summary>
    public static bool IsChallengeLevel(string levelName)
    {
        // Lowercasing lets mixed-case names such as "A1-3Challenge" match as well.
        return levelName.ToLower().Contains(CHALLENGE_LEVEL_SUFFIX);
    }

    public static bool IsBossLevel(string name) {
        // Case-insensitive, so "A1-Boss" counts, as does any name containing "boss" anywhere.
        return name.ToLower().Contains("boss");
    }

    public static bool IsTestLevel(string name) {
        return name.EndsWith("Test");
    }

    /// <summary>
    /// 导出资源信息文件
    /// </summary>
    public static GameResInfo Load()
    {
        TextAsset textAsset = Resources.Load<TextAsset>(RES_NAME);
        // JsonUtility fills only serialized fields such as version, levelInfos and the two count
        // arrays; the CSV tables are attached below.
        GameResInfo info = JsonUtility.FromJson<GameResInfo>(textAsset.text);

        textAsset = Resources.Load<TextAsset>(RES_NAME_SKIN_INFO);
        // Each CSV table is parsed into a list; a missing resource leaves textAsset null, so the
        // .text access throws.
        info.playerSkinData = new CvsData(textAsset.text).Parse<Jalderio.PlayerSkinData>().datas;
        // Logs the first skin's pfName, which requires the skin table to have at least one row.
        Debug.Log(new CvsData(textAsset.text).Parse<Jalderio.PlayerSkinData>().datas[0].pfName);

        textAsset = Resources.Load<TextAsset>(RES_NAME_SKILL_INFO);
        info.playerSkillInfo = new CvsData(textAsset.text).Parse<Jalderio.PlayerSkillInfo>().datas;

        textAsset = Resources.Load<TextAsset>(RES_NAME_PRODUCT_DATA);
        info.productData = new CvsData(textAsset.text).Parse<Jalderio.ProductData>().datas;

        textAsset = Resources.Load<TextAsset>(RES_NAME_TIPS_DATA);
        info.gameTipsData = new CvsData(textAsset.text).Parse<Jalderio.TextContentData>().datas;

        textAsset = Resources.Load<TextAsset>(RES_NAME_SOTRY_DATA);
        info.storyLineData = new CvsData(textAsset.text).Parse<Jalderio.TextContentData>().datas;

        return info;
    }

    /// <summary>
    /// 保存资源信息文件
    /// </summary>
    /// <param name="path"></param>
    /// <param name="prettyPrint">是否以易于阅读的格式输出json</param>
    public void Save(string path, bool prettyPrint = false)
    {
        // Only serialized fields are written, so the CSV tables and dictionaries are not saved;
        // the PersistTask creates any missing folder and overwrites the file.
        string json = JsonUtility.ToJson(this, prettyPrint);
        PersistTask task = new PersistTask(PersistTask.Type.Write, path, json);
        task.Execute();
    }

    /// <summary>
    /// 分解关卡名
    /// </summary>
    /// <returns></returns>
    public static int[] ParseSceneName(string name)
    {
        // Result layout is [world, level, variant flag]. Level -1 means a Boss name and -2 a name
        // whose level part starts with T. The flag becomes 1 for suffixed names.
        int[] levelId = { -1, -1, -1};
        string[] arr = name.Split('-');
        
        // Drops the leading letter, for example "A10" gives 10; a name without '-' leaves arr with
        // one element, so arr[1] throws.
        levelId[0] = int.Parse(arr[0].Substring(1));

        if (arr[1][0] == 'B')
            levelId[1] = -1;
        else if (arr[1][0] == 'T')
            levelId[1] = -2;
        else
        {
            // A level part longer than two characters carries a suffix, so only one or two leading
            // digits are kept and the flag is set. For example "A1-12challenge" gives [1, 12, 1]
            // and "A1-3reward" gives [1, 3, 1], while "A2-5" stays [2, 5, -1].
            if(arr[1].Length > 2)
            {
                arr[1] = arr[1].Substring(0, char.IsDigit(arr[1][1]) ? 2 : 1);
                levelId[2] = 1;
            }
            levelId[1] = int.Parse(arr[1]);
        }

        return levelId;
    }

	public void InitText(Language language)
	{
		// Reloads localized rows only when the language actually changes; passing the current
		// language does nothing.
		if (this.language != language) {
			this.language = language;
			LocalizeImpl ();
		}
	}

	public string TextLanguage( Text text , string CN = "中文",string EN = "English",string JP = "日本語",
		string GER = "Deutsch",string RUS = "Pусский",string ITA = "In Italiano",
		string ARB = "عربية\u200E لغة",string ESP = "español",string KOR = "한국어",
		string PRT = "Português",string TUR = "Türkçe",string FRA = "Français",
		string HK = "繁體中文")
	{
        //修改text字体
		if(text != null)
		{

			// Chinese (Simplified), Japanese and Korean load the "Font_Ch_Jp" font; every other
			// language loads "Font_Latin".
			if (instance.language == Language.Chinese_ZH
				|| instance.language == Language.Japanese_JP
				|| instance.language == Language.Korean_Kor)
			{
				text.font = UnityEngine.Resources.Load<Font> ("Font_Ch_Jp");
			}
			else
			{
				text.font = UnityEngine.Resources.Load<Font> ("Font_Latin");
			}
		}

		// Delegates to the string-only overload so that both share one selection.
		return TextLanguage( CN , EN , JP , GER , RUS , ITA , ARB , ESP , KOR , PRT , TUR , FRA , HK );
	
	}
	
	public string TextLanguage( string CN = "中文",string EN = "English",string JP = "日本語",
		string GER = "Deutsch",string RUS = "Pусский",string ITA = "In Italiano",
		string ARB = "عربية\u200E لغة",string ESP = "español",string KOR = "한국어",
		string PRT = "Português",string TUR = "Türkçe",string FRA = "Français",
		string HK = "繁體中文")
	{
		string Result = string.Empty;
		// Reads the static instance's language; a value not listed in the cases returns
		// string.Empty.
		switch(instance.language)
		{
		case Language.Chinese_ZH:
			Result = CN;
			break;
		case Language.English_US:
			Result = EN;
			break;
		case Language.Japanese_JP:
			Result = JP;
			break;
		case Language.Germany_Ger:
			Result = GER;
			break;
		case Language.Russian_Rus:
			Result = RUS;
			break;
		case Language.Italien_Ita:
			Result =  ITA;
			break;
		case Language.Arabic_Arb:
			Result = ARB;
			break;
		case Language.Spain_Esp:
			Result = ESP;
			break;
		case Language.Korean_Kor:
			Result = KOR;
			break;
		case Language.Portuguese_Prt:
			Result = PRT;
			break;
		case Language.Turkish_Tur:
			Result = TUR;
			break;
		case Language.France_Fra:
			Result = FRA;
			break;
		case Language.Chinese_Hk:
			Result = HK;
			break;
			
		}
		return Result;
		
	}


    public void LocalizeImpl()
    {
		//playerSkin SetText
		SetLocalization<int, Jalderio.PlayerSkinData, Jalderio.PlayerSkinDataTxt>(RES_NAME_SKIN_INFO, playerSkinDataDic);
		//playerSkill SetText
		SetLocalization<int, Jalderio.PlayerSkillInfo, Jalderio.PlayerSkillInfoTxt>(RES_NAME_SKILL_INFO, playerSkillInfoDic);
		//product SetText
		SetLocalization<int, Jalderio.ProductData, Jalderio.ProductDataTxt>(RES_NAME_PRODUCT_DATA, productDataDic);
		//storyLineData SetText
		SetLocalization<int, Jalderio.TextContentData, Jalderio.TextContentDataTxt>(RES_NAME_SOTRY_DATA, storyLineDataDic);
		//gameTipsData
		SetLocalization<int, Jalderio.TextContentData, Jalderio.TextContentDataTxt>(RES_NAME_TIPS_DATA, gameTipsDataDic);
		// Level entries are keyed by level name, so this call uses string keys.
		SetLocalization<string, Jalderio.LevelInfo,Jalderio.LevelInfoTxt>(RES_NAME_LEVEL_INFO, levelInfoDic);
    }

	/// <summary>
	/// 设置本地化内容
	/// </summary>
	void SetLocalization<K, V, L>(string path, Dictionary<K, V> dic) where V : Jalderio.LocalizableEntity<K, L> where L: Jalderio.AbstractEntity<K>
	{
		// Each translated row is attached to the entry with the same id. A row whose id is absent
		// from dic throws KeyNotFoundException, and entries without a row keep their previous
		// localization.
		LoadLocalizationRes<L> (language, path).ForEach (l => dic [l.id].localization = l);
	}

	/// <summary>
	/// 加载本地化内容
	/// </summary>
	/// <returns></returns>
	static List<T> LoadLocalizationRes<T>(Language language,string path)
	{
		// For example, path "PlayerSkinData" with the English suffix loads the resource
		// "PlayerSkinData_En".
		TextAsset textAsset = Resources.Load<TextAsset>(path + GetLanguageSuffix( language ));
		return new CvsData(textAsset.text).Parse<T>().datas;
	}

    /// <summary>
    /// 获取语言缀词
    /// </summary>
    /// <returns></returns>
    static string GetLanguageSuffix(Language language)
    {
        string[] languageSuffix = {LANG_CH, LANG_EN,
                                   LANG_JP, LANG_GER, LANG_RUS, LANG_ITA,
                                   LANG_ARB, LANG_ESP, LANG_KOR, LANG_PRT,
                                   LANG_TUR, LANG_FRA, LANG_HK };

        // Indexed by the enum's integer value, so the Language enum order must match this array,
        // Chinese first and Traditional Chinese last; a value outside 0 to 12 throws.
        return languageSuffix[(int)language];
    }

}
