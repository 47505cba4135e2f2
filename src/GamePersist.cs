/*
 * Builds a save file's path inside the app's persistent data folder.
 */
using UnityEngine;

/// <summary>
/// 持久化数据（存档）的存放位置
/// </summary>
public static class GamePersist
{
	public static string GetSavePath(string file)
	{
		return Application.persistentDataPath + "/" + file;
	}
}
