/*
 * Follows its subject through Trace and shows only the ball matching the player's current skill.
 * Start sets the first visible ball. Update recomputes the index each frame, toggles the balls
 * only when it changes, then ticks the trace and the behavior tree.
 */
using UnityEngine;
using GameBasic;
using BehaviorTree;


namespace Jalderio
{
	public class PetTraceBall : MonoBehaviour
	{
		BhvBase root = BhvBase.Root();
		public GameObjectView view { get; private set; }

		public static Vector3 collectItemPos = new Vector3(0f, 0f, 0.01f);
		public Trace trace;
		public GameObject[] ballObject;
		int skillIndex;
		int skillCurrentIndex;
		void Awake(){
			// Trace follows this object when no subject is set.
			if (trace.subject == null)
				trace.subject =transform;
			view = GetComponent<GameObjectView> ();
		}

		void Start()
		{
			BuildBehaviorTree ();
			// The index is the stored skill minus one, floored at 0: skill 3 gives 2, while skills
			// 0 and 1 both give 0.
			skillCurrentIndex = UserData.instance.playerCurrentSkill - 1 >= 0 ?
												UserData.instance.playerCurrentSkill - 1 : 0;
			for (int i = 0; i < ballObject.Length; i++) {
				if (i == skillCurrentIndex) {
					ballObject [i].gameObject.SetActive (true);
				} else {
					ballObject [i].gameObject.SetActive (false);
				}
			}
		}
		void Update()
		{
			skillIndex = UserData.instance.playerCurrentSkill - 1 >= 0 ?
												UserData.instance.playerCurrentSkill - 1 : 0;
			// SetActive runs only on change, not every frame.
			if (skillIndex != skillCurrentIndex) {
				for (int i = 0; i < ballObject.Length; i++) {
					if (i == skillIndex) {
						ballObject [i].gameObject.SetActive (true);
					} else {
						ballObject [i].gameObject.SetActive (false);
					}
				}
				skillCurrentIndex = skillIndex;
			}



			trace.Update ();
			root.Update ();
		}

		void BuildBehaviorTree()
		{
		}

		public void PutOnKindling()
		{
		}
	}
}
