using UnityEngine;

namespace SimplePlatformer
{
	/// <summary>
	/// Runs its platform along the path while running is true and holds it still otherwise.
	/// </summary>
	public class MovePlatformCtrl : MonoBehaviour
	{
		public MovePlatform platform;
		public bool running;

		protected virtual void Start()
		{
			// Without a reference set, the platform is looked for on this object and below.
			if (platform == null)
				platform = GetComponentInChildren<MovePlatform>();
		}

		public virtual void Update()
		{
			platform.Move(running);
		}
	}
}
