// Stand-in for the Unity engine's legacy animation: Animation, AnimationState, AnimationClip.
// Nothing moves; the states keep their time, speed and whether they play (clips play once).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		/// <summary>Seconds; art is not shipped, so a placeholder clip lasts 0 s.</summary>
		public float length { get; internal set; }
	}

	/// <summary>
	/// One clip on an Animation. Its time runs with scaled game time times speed while it is
	/// enabled; a clip that does not repeat stops playing once its length has passed.
	/// </summary>
	public sealed class AnimationState
	{
		float baseTime, baseClock, speedValue = 1f;
		bool on;

		internal AnimationState(AnimationClip clip)
		{
			this.clip = clip;
			name = clip.name;
		}

		public AnimationClip clip { get; }
		public string name { get; }
		public float length { get { return clip.length; } }

		public float time
		{
			get { return on ? baseTime + (Time.time - baseClock) * speedValue : baseTime; }
			set { baseTime = value; baseClock = Time.time; }
		}

		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0f; }
			set { time = value * length; }
		}

		public float speed
		{
			get { return speedValue; }
			set { time = time; speedValue = value; }
		}

		public bool enabled
		{
			get { return on; }
			set { time = time; on = value; }
		}

		internal bool playing
		{
			get
			{
				if (!on) return false;
				float t = time;
				return speedValue >= 0 ? t < length : t > 0;
			}
		}
	}

	public sealed class Animation : Behaviour
	{
		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip;
		[SerializeField] AnimationClip[] clips;
		List<AnimationState> states;

		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					var all = new List<AnimationClip>();
					if (clip != null) all.Add(clip);
					if (clips != null) all.AddRange(clips);
					foreach (var c in all)
						if (c != null && Find(c.name) == null) states.Add(new AnimationState(c));
				}
				return states;
			}
		}

		AnimationState Find(string name)
		{
			foreach (var s in States)
				if (s.name == name) return s;
			return null;
		}

		/// <summary>The state of the clip of that name, or null.</summary>
		public AnimationState this[string name]
		{
			get { return Find(name); }
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		/// <summary>
		/// Stops the other clips and plays this one: from the start unless it is already playing.
		/// </summary>
		public bool Play(string animation)
		{
			var state = this[animation];
			if (state == null) return false;
			foreach (var s in States)
				if (s != state) s.enabled = false;
			if (!state.playing)
				state.time = 0;
			state.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (var s in States)
			{
				s.enabled = false;
				s.time = 0;
			}
		}
	}
}
