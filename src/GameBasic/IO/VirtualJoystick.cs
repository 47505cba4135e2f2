using UnityEngine;
using TeamUtility.IO;

namespace GameBasic.IO
{
	/// <summary>
	/// An on-screen stick for the input manager's Mobile configuration: a drag that starts on its
	/// rectangle sets the two axes by the distance from the press, a full value at radius pixels.
	/// Releasing or hiding it sets them back to zero.
	/// </summary>
	public class VirtualJoystick : MonoBehaviour
	{
		public string horizontalAxis = "Horizontal";
		public string verticalAxis = "Vertical";
		public float radius = 100;

		bool dragging;
		Vector2 origin;

		void Update()
		{
			Vector2 pointer = Input.mousePosition;
			if (!dragging && Input.GetMouseButtonDown (0) && IsOver (pointer))
			{
				dragging = true;
				origin = pointer;
			}
			if (!dragging)
				return;
			if (!Input.GetMouseButton (0))
			{
				Release ();
				return;
			}
			Vector2 offset = (pointer - origin) * (1f / radius);
			if (offset.magnitude > 1)
				offset = offset.normalized;
			InputManager.SetRemoteAxisValue (horizontalAxis, offset.x);
			InputManager.SetRemoteAxisValue (verticalAxis, offset.y);
		}

		void OnDisable()
		{
			if (dragging)
				Release ();
		}

		void Release()
		{
			dragging = false;
			InputManager.SetRemoteAxisValue (horizontalAxis, 0);
			InputManager.SetRemoteAxisValue (verticalAxis, 0);
		}

		// The screen-space canvas puts the stick's position in screen pixels.
		bool IsOver(Vector2 pointer)
		{
			RectTransform rt = transform as RectTransform;
			if (rt == null)
				return false;
			Rect r = rt.rect;
			Vector2 p = pointer - (Vector2)transform.position;
			return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax;
		}
	}
}
