// Stand-in for the Unity engine's ParticleSystem. Nothing is emitted or drawn; a system only
// knows whether it plays: from Play (or from its creation when it plays on awake) until Stop, or
// until its duration has passed in scaled game time when it does not loop.

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;

		MinMaxGradient startColor;
		float startClock = Time.time;
		// Null until Play or Stop is called: then it plays as playOnAwake says.
		bool? played;

		public bool isPlaying
		{
			get { return (played ?? playOnAwake) && (loop || Time.time - startClock < duration); }
		}

		public bool isStopped
		{
			get { return !isPlaying; }
		}

		public void Play()
		{
			if (isPlaying) return;
			played = true;
			startClock = Time.time;
		}

		public void Stop()
		{
			played = false;
		}

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		/// <summary>A view on its system: writes go to the system, even through a copy.</summary>
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public MinMaxGradient startColor
			{
				get { return system.startColor; }
				set { system.startColor = value; }
			}
		}

		public struct MinMaxGradient
		{
			public Color color;

			public MinMaxGradient(Color color)
			{
				this.color = color;
			}

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient(color);
			}
		}
	}
}
