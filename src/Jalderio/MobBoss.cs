/*
 * Registers the boss as the current level's gate keeper when it starts.
 */
using GameBasic;
using UnityEngine;

namespace Jalderio
{
	public class MobBoss : Creature
	{
		protected override void Start()
		{
			base.Start();
			LevelManager.instance.CurrentLevel.ctrl.gateKeeper = this;
		}
	}
}
