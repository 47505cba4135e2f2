/*
 * Holds a serializable snapshot of a transform's position, rotation and scale.
 */
using System;
using UnityEngine;

namespace GameBasic
{
	[System.Serializable]
	public class TransformData
	{
		public Vector3 postion = Vector3.zero;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 scale = Vector3.one;

		public TransformData ()
		{
		}

		public TransformData(Transform tr)
		{
			Set (tr);
		}

		public void Set(Transform tr)
		{
			// Position and rotation are world-space, but scale is taken from localScale.
			postion = tr.position;
			rotation = tr.rotation;
			scale = tr.localScale;
		}
	}
}
