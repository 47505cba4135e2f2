using UnityEngine;

namespace SimplePlatformer
{
	/// <summary>
	/// A platform on a kinematic Rigidbody2D that travels its mover's path. It moves by velocity,
	/// so a Platformer standing on it (tag "Platform") is carried along.
	/// </summary>
	public class MovePlatform : MonoBehaviour
	{
		public SimplePathMover mover = new SimplePathMover();
		public AudioSource audioSource;

		private Rigidbody2D rb2d;

		void Awake()
		{
			rb2d = GetComponent<Rigidbody2D>();
		}

		public void Move(bool run)
		{
			rb2d.velocity = mover.Velocity(transform.position, run ? Time.deltaTime : 0);
		}
	}
}
