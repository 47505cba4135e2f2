/*
 * Gathers each direct child that has an A2GroundMover and gives it a back-reference to this
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalderio
{
public class A2GroundMoverManager : MonoBehaviour {

	List<A2GroundMover> tiles;

	void Awake()
	{
		tiles = new List<A2GroundMover> (transform.childCount);
		for (int i = 0; i < transform.childCount; i++) {
			var tile = transform.GetChild (i).GetComponent<A2GroundMover> ();

			if(tile!=null)
			{
				tiles.Add(tile);
				tile.manager = this;
			}

		}

	}


}
}
