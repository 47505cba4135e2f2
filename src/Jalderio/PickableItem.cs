/*
 * A collectible item whose ownership is changed through SetOwner. An IPickingHandler may refuse
 * each change and reacts to it (the default one hides the view while the item is owned). The
 * previous owner is told to drop the item, pick listeners are called when a new owner takes it,
 * and the 2D trigger is off while the item is owned.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Jalderio;
using GameBasic;

namespace Jalderio
{
[RequireComponent(typeof(GameObjectView))]
public class PickableItem : MonoBehaviour
{
	public const string RES_BOSSKEY_PREFAB_PATH = "PF_BossKey_A";
	
	public enum Type
	{
		Diamond,
		Key,
		FireKindling,
	}
	public Type type;
	[HideInInspector]
	public GameObjectView view;
	[HideInInspector]
	public GameObjectAudio audioCtrl;

	Collider2D trigger;
	
	IPickableOwener owner;
	public IPickingHandler pickingHandler = DefaultPickHandler.instance;

	List<Action<PickableItem>> onPickLisners = new List<Action<PickableItem>>();

    #region property
    public bool owned
	{
		get
		{
			return owner != null;
		}
	}
	public int index { get; set;}
	#endregion

	void Awake()
	{
		view = GetComponent<GameObjectView>();
		trigger = GetComponent<Collider2D>();
		audioCtrl = GetComponent<GameObjectAudio>();
	}

	void Start()
	{
		if(audioCtrl != null)
		{
			// A spatialBlend of 0 makes the collect sound fully 2D, so its volume does not depend
			// on distance.
			audioCtrl.root.GetComponent<AudioSource>().spatialBlend = 0;//2d
		}
	}

    #region 对外开放的方法
    // 设置当前所有者，默认通知拥有者
    //如果存在旧拥有者，首先通知拥有者切换，然后将自己设置为当前拥有者
    public bool SetOwner(IPickableOwener owner, bool informOwner = true)
	{
	  // Setting the same owner again changes nothing and returns false.
	  if(this.owner == owner)
		 return false;
	  if(pickingHandler.OnOwnerChange(this, owner))
		{
			var old = this.owner;
			this.owner = owner;
			// This is skipped when informOwner is false, as CheckPoint.Load does while it rebuilds
			// the player's key list itself.
			if(informOwner && old != null && old != owner)
			{
				old.Drop(this);
			}
			
			if(owned)
			{
				onPickLisners.ForEach(CollectInform);
			}
			// Turning the trigger off while the item is owned stops it being picked up a second
			// time.
			trigger.enabled = !owned;
		}
		
		// Returns true when the handler accepted the change, and false when it refused and the old
		// owner stays.
		return this.owner == owner;
	}

    public IPickableOwener GetOwener()
    {

        return owner;
    }

    public bool HasOwener ()
    {

        return owner != null;
    }


	public void SetViewPrefabBossKey(Level level)
	{
		// The world index is appended to the prefab name; world 2 gives PF_BossKey_A2.
		view.ChangeArmature(RES_BOSSKEY_PREFAB_PATH + level.info.worldIndex);
	}

	void CollectInform(Action<PickableItem> a)
	{
		a(this);
	}

	public void AddOnPickListener(Action<PickableItem> listener)
	{
		if(!onPickLisners.Contains(listener))
			onPickLisners.Add(listener);
	}

	public void RemoveOnPickListener(Action<PickableItem> listener)
	{
		onPickLisners.Remove(listener);
	}

	public void PlayCollectAudio()
	{
		if(audioCtrl != null)
		{
			audioCtrl.PlayOneShot(0);
		}
	}
	#endregion

	public class DefaultPickHandler : IPickingHandler
	{
		#region IPickingHandler implementation
		public static DefaultPickHandler instance = new DefaultPickHandler();

		public bool OnOwnerChange(PickableItem item, IPickableOwener owener)
		{
			item.view.SetVisible(owener == null);
			return true;
		}
		#endregion
	}
}
}
