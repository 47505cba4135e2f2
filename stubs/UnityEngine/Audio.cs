// Stand-in for the Unity engine's audio: AudioSource, AudioClip, AudioListener. Nothing is heard;
// a source only knows what it plays and until when.

namespace UnityEngine
{
	public class AudioBehaviour : Behaviour
	{
	}

	public sealed class AudioClip : Object
	{
		/// <summary>Seconds; art is not shipped, so a placeholder clip lasts 0 s.</summary>
		public float length { get; internal set; }
	}

	public sealed class AudioListener : AudioBehaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	/// <summary>
	/// Playing lasts from Play until Stop, or until the clip's length has passed in real time
	/// (never ends when looping). One-shots count as playing for their clip's length.
	/// </summary>
	public sealed class AudioSource : AudioBehaviour
	{
		public float volume = 1f;
		public float spatialBlend;
		public bool loop;

		public AudioClip clip;
		// The clip Play started; a source whose clip was changed since has stopped.
		AudioClip playing;
		float playStart, oneShotEnd = float.NegativeInfinity;

		public bool isPlaying
		{
			get
			{
				float now = Time.unscaledTime;
				if (now < oneShotEnd) return true;
				return playing != null && playing == clip && (loop || now - playStart < clip.length);
			}
		}

		public void Play()
		{
			if (clip == null) return;
			playing = clip;
			playStart = Time.unscaledTime;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) return;
			oneShotEnd = System.Math.Max(oneShotEnd, Time.unscaledTime + clip.length);
		}

		public void Stop()
		{
			playing = null;
			oneShotEnd = float.NegativeInfinity;
		}
	}
}
