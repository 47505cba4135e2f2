/*
 * Copies the boss keys the player holds when a checkpoint is saved. On load it puts the player's
 * key list back to that copy and releases the keys picked up since.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalderio;
using System;

namespace Jalderio
{
public class CheckPoint : MonoBehaviour 
{
	public GameObjectView view;

	//存储当前已经捡取boss钥匙
	[HideInInspector]
	public List<PickableItem> bossKeys = new List<PickableItem>();
	

	void Awake()
	{
		view = GetComponent<GameObjectView>();
	}
    //存储当前检测点的boss钥匙
	public void Save()
	{
		var player = GameMain.instance.player;
		bossKeys.Clear();
		bossKeys.AddRange(player.keyPicked);
	}
    //恢复未拾取的boss钥匙
	public void Load()
	{
		var player = GameMain.instance.player;
		// Keys picked after the save come after the saved count; with 2 saved and 3 held, index 2
		// is released. informOwner is false because the list is rebuilt just below.
		for(int i = bossKeys.Count, N = player.keyPicked.Count; i<N; i++)
		{
			player.keyPicked[i].SetOwner(null, false);
		}
		player.keyPicked.Clear();
		player.keyPicked.AddRange(bossKeys);
	}


	public void ApplyDataTo(LevelData levelData, LevelInfo levelInfo)
	{
		bossKeys.ForEach(i => 
		{
			levelData.PickKey(i.index, levelInfo);
		});
	}
}
}
