/*
 * Loads the PlayerPF prefab from Resources and places a clone at this object's origin. It then
 * plays "run" on the armature found in the clone's direct children. Nothing happens when the
 * prefab is missing.
 */
using UnityEngine;
using DragonBones;

public class LoadResourceTest : MonoBehaviour
{
	public static string DB_ARMATURE = string.Empty;

	// Use this for initialization
	void Start ()
	{
		/**
		 * 资源加载需要存放在项目的Resources文件夹下
		 */


		GameObject prefabPlayer = Resources.Load<GameObject>("PlayerPF");
		if (prefabPlayer != null)
		{
			GameObject clone = GameObject.Instantiate(prefabPlayer);
			clone.transform.parent = transform;
			clone.transform.localPosition = Vector3.zero;

            UnityArmatureComponent unityArmatureComponent = clone.GetComponentInDirectChildren<UnityArmatureComponent>();
			SimpleAnim.Play(unityArmatureComponent, "run", 0.2f);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
