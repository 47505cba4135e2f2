using UnityEngine;

/// <summary>
/// 游戏配置
/// </summary>
public static class GameConfig
{
	/// <summary>
	/// 应用配置文件（如输入配置）所在的文件夹
	/// </summary>
	public static string AppConfigPath
	{
		get { return Application.persistentDataPath; }
	}
}
