/*
 * Groups a level's static info, saved data, reward and controller; its name is the info's id.
 */
using UnityEngine;
using Jalderio;

namespace Jalderio
{
public class Level
{
	public LevelInfo info;
	public LevelData data;
	public LevelReward reward;
	public LevelCtrl ctrl;

	public string name
	{
		get
		{
			return info.id;
		}
	}
}
}
