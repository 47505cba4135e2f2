/*
 * Returns a type's component from its mapped prefabs entry, or null when unmapped; GetSkillId
 * lowers world indexes by one, mapping world 0 to -1.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Jalderio {

	public class PlayerSkillRes : MonoBehaviour
	{	
		const int MAGIC_BUBBLE = 0;

		public List<GameObject> prefabs;

		public T Get<T> () where T : MonoBehaviour
		{	
			int modelId = -1;
			if (typeof(T) == typeof(MagicBubble)) { 
				modelId = MAGIC_BUBBLE;
			}

			if (modelId != -1) {
				return prefabs [modelId].GetComponent<T> ();
			}
			return null;
		}

		public static int GetSkillId(int worldIndex){
			if (worldIndex == 0) {
				return -1;
			}
			return worldIndex - 1;
		}
	}
}
