/*
 * Runs a moving platform from a switch. TurnSwitch puts on a one-time trigger; the tree then
 * shakes the platform, waits startDelay and sets running. A second branch holds the platform at
 * its start while the player is dead with no diamonds picked and dieendReset is on. Single mode
 * uses a one-way path, and Double a custom path whose target follows the switch.
 */
using Jalderio;
using UnityEngine;
using SimplePlatformer;
using System;
using GameBasic;
using BehaviorTree;

namespace Jalderio
{
public class A2PlatformCtrl : MovePlatformCtrl {

	public enum DirectionType
	{
		Single,Double
	}
	public DirectionType directionType = DirectionType.Single;
	[Range(0,5)]
	public float startDelay = 1f;
	public Shake shake;

	private CountTrigger shakeTrigger = CountTrigger.CreateOneTime (false);
	private bool switchOn;
	private Vector3 startPos;
	public bool dieendReset;

	BhvBase root = BhvBase.Root();

	protected override void Start()
	{
		base.Start ();

		if (directionType == DirectionType.Single)
			platform.mover.type = SimplePathMover.Type.OneWay;
		else
			platform.mover.type = SimplePathMover.Type.Custom;

		startPos = platform.transform.position;

		// The shake branch starts only when the trigger is on; StartShake cancels the trigger, so
		// each switch shakes once.
		root.Add (BhvBase.Sequence (BhvStartShake (), BhvStartMoveDelay ()));
		root.Add (BhvBase.Sequence (BhvPlatformReSet()));
	}

	public override void Update()
	{
		base.Update ();
		shake.Update ();
		root.Update ();
	}

	private BhvBase BhvStartShake()
	{
		var bhv = new Bhv ("Start Shake");
		bhv.startCondition = shakeTrigger.IsTriigerOn;
		bhv.stopCondition = ()=>!shake.IsRunning();
		bhv.OnStart (StartShake);
		return bhv;
	}

	private BhvBase BhvStartMoveDelay()
	{
		var bhv = new Bhv ("Start Move");
		bhv.OnStart(()=>{
			bhv.Duration (startDelay);
		});
		bhv.OnStop(()=>{
			if(directionType == DirectionType.Single)
				running = switchOn;
			else
			{
				running = true;
				// In Double mode the switch picks the path target: on goes to 1, off goes to 2.
				platform.mover.SetTarget(switchOn?1:2);
			}
		});
		return bhv;
	}

	private BhvBase BhvPlatformReSet()
	{
		var bhv = new Bhv ("Platform ReSet");
		bhv.startCondition = IsPlatformReSet;
		// For three seconds the audio is stopped and every act tick pins the platform to startPos;
		// the audio restarts when the branch stops.
		bhv.OnStart (()=>{
			bhv.Duration (3);
			if(platform.audioSource!=null)
			{
				platform.audioSource.Stop();
			}
		});

		bhv.OnAct (()=>{
			platform.transform.position = startPos;
		});

		bhv.OnStop (()=>{
			if(platform.audioSource!=null)
			{
				platform.audioSource.Play();
				
			}
		});

		return bhv;
	}


	public void TurnSwitch(bool on)
	{
		switchOn = on;

		if(directionType == DirectionType.Single)
		{
			// A Single platform shakes only when switched on, idle and not already at the last
			// path point; every other case just halts it.
			if (switchOn&&!running&&!platform.mover.IsLast())
				shakeTrigger.PutOn ();
			else 
				running = false;
		}
		else
		{
			running = false;
			shakeTrigger.PutOn();
		}
	}

	private void StartShake()
	{
		shakeTrigger.Cancel ();
		Transform shakeTarget = null;
		GameObjectView objView = platform.gameObject.GetComponent<GameObjectView>();
		// Shakes the view root when it has children, otherwise only the sprite.
		if (objView.root.childCount > 0)
		{
			shakeTarget = objView.root.transform;
		}
		else
		{
			shakeTarget = objView.sprite.transform;
		}
		
		shake.Start (shakeTarget);
	}

	private bool IsPlatformReSet()
	{
		return GameMain.instance.player.IsDead()&&GameMain.instance.player.diamondPicked.Count==0&&dieendReset;
	}

}
}
