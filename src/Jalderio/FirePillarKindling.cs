/*
 * Makes a pickable kindling fly to the player's pet trace ball when a player takes it. The picking
 * handler starts a trace lasting flyTime, Update moves the item along it, and on arrival the item
 * is parented to the target at PetTraceBall.collectItemPos.
 */
using UnityEngine;
using Jalderio;

namespace Jalderio
{
[RequireComponent(typeof(PickableItem))]
public class FirePillarKindling : MonoBehaviour, IPickingHandler
{
	[HideInInspector]
	public PickableItem item;



	Transform traceTarget;
	Vector3 startPos;
	Vector3 endPos;
	GameBasic.TimeCounter traceTimer = new GameBasic.TimeCounter();
	float flyTime = 0.25f;

	void Awake()
	{
		item = GetComponent<PickableItem>();
		item.pickingHandler = this;
	}

	void Start()
	{
		traceTimer.SetTarget(flyTime);//时间100%
	}
	
	void Update()
	{
		if(traceTarget != null && traceTimer.HasTarget() && !traceTimer.ReachTarget())
		{
			traceTimer.Update();

			// move to the end point;
			transform.position = Vector3.Lerp(startPos, traceTarget.position, traceTimer.Completion); 

			if(traceTimer.ReachTarget())
			{
				transform.parent = traceTarget;
				item.transform.localPosition = endPos;
				traceTarget = null;
			}
		}
	}

	public void SetTraceTarget(Transform target)
	{
		traceTarget = target;
		traceTimer.Start();
		startPos = transform.position;
	}

	#region IPickingHandler implementation
    public bool OnOwnerChange(PickableItem item, IPickableOwener owner)
	{
		if(owner != null)
		{
			var player = owner as Player;
			endPos = Vector3.zero;
			if(player != null)
			{
				transform.parent = null;
				SetTraceTarget(player.petTraceBall.view.root.transform);
				endPos = PetTraceBall.collectItemPos;
			}
		}
		// Always accepts the change and, unlike the default handler, never hides the view; owners
		// that are not a Player get no flight.
		return true;
	}
	#endregion
}
}
