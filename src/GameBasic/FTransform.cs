/*
 * Exposes position, rotation and size through swappable functions. These default to constant
 * values and, after Set, read a live Transform each time a property is read.
 */
using System;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// 通过函数来指向一个Transform的某些属性
	/// </summary>
	public class FTransform
	{
		Transform transform;
		public Func<Vector3> fPosition = ConstValue.ZERO;
		public Func<Quaternion> fRotation = ConstValue.IDENTITY;
		public Func<Vector3> fSize = ConstValue.ONE;

		public FTransform ()
		{
		}

		public FTransform (Transform transform)
		{
			Set (transform);
		}

		public Vector3 position { get { return fPosition(); } }

		public Quaternion rotation { get { return fRotation(); } }

		/// <summary>
		/// Size reads localScale, while position and rotation are world-space values.
		/// </summary>
		public Vector3 size{ get { return fSize(); } }

		public void Set (Transform transform)
		{

			// A null transform keeps the transform and functions from before, so the old values
			// are still returned.
			if (transform != null) {
				this.transform = transform;
				fPosition = GetTransformPos;
				fRotation = GetTransformRotate;
				fSize = GetTransformScale;
			}
		}

		public void Set (FTransform transform)
		{
			
			this.transform = transform.transform;
			// Delegates copied from an instance that used Set(Transform) stay bound to that
			// instance and read its transform field, so later changes there show through here.
			this.fPosition = transform.fPosition;
			this.fRotation = transform.fRotation;
			this.fSize = transform.fSize;
		}

		public void Reset ()
		{
			// Returns all three properties to their constants, so nothing is read from a Transform
			// afterwards.
			transform = null;
			fPosition = ConstValue.ZERO;
			fRotation = ConstValue.IDENTITY;
			fSize = ConstValue.ONE;
		}

		Vector3 GetTransformPos ()
		{
			return transform.position;
		}

		Quaternion GetTransformRotate ()
		{
			return transform.rotation;
		}

		Vector3 GetTransformScale ()
		{
			return transform.localScale;
		}
	}
}
