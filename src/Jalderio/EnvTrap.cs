/*
 * Sets up a hazard's bullets at Start. It gathers them from this object and its children, adds a
 * Bullet component if there are none, then gives each one the target tags and damage mode.
 */
using UnityEngine;

namespace Jalderio
{
	public class EnvTrap : BulletMaster 
	{
		public static string[] DEFAULT_TARGETS = new string[]{GameTag.Player, GameTag.Monster, "MobMoltenTree"};

		public string[] targets = DEFAULT_TARGETS;
		public Bullet.DamageCalc damageType = Bullet.DamageCalc.Force;
		
		void Start()
		{
			AttachBullets(transform);
			AttachChildrenBullets();

			if(bullets.Count == 0)
			{
				// automatically add a bullet script
				gameObject.AddComponent<Bullet>();
				AttachBullets(transform);
			}


			// Null or empty targets from the inspector fall back to the defaults.
			if(targets == null || targets.Length == 0)
			{
				targets = DEFAULT_TARGETS;
			}
			SetBulletTargets(targets);

			bullets.ForEach(b => 
			{
				b.noneHitPointTarget = true;
				b.damageCalc = damageType;
			});
		}
	}
}
