/*
 * Starts the body moving left at 2 units per second and logs the name of every frame event its
 * armature animation raises.
 */
using UnityEngine;
using UnityEngine.UI;
using DragonBones;

public class DBEventTest : MonoBehaviour
{
	private UnityArmatureComponent armatureComponent;

	// Use this for initialization
	void Start ()
	{
		GetComponent<Rigidbody2D>().velocity = new Vector2(-2,0);
		armatureComponent = GetComponent<UnityArmatureComponent>();
		armatureComponent.AddDBEventListener(EventObject.FRAME_EVENT, AnimEvent);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	private void AnimEvent(string type, EventObject eventObject)
	{
		Debug.Log(eventObject.name);
	}
}
