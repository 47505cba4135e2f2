// Stand-in for the Unity engine's Camera: an orthographic camera looking along +z, unrotated, on a
// 1920 x 1080 screen. Nothing is drawn; it converts between world, viewport and screen points.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> all = new List<Camera>();

		public float orthographicSize = 5f;

		public Camera()
		{
			all.Add(this);
		}

		/// <summary>The first enabled camera, on an active object, tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c == null);
				foreach (var c in all)
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float d = position.z - c.z;
			float h = orthographicSize;
			float vx = (position.x - c.x) / (2 * h * aspect) + 0.5f;
			float vy = (position.y - c.y) / (2 * h) + 0.5f;
			return new Vector3(vx * Screen.width, vy * Screen.height, d);
		}
	}
}
