// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: no sound; a source is playing
// from Play until Stop or until its clip's length has passed (in real time, scaled by pitch).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float spatialBlend;
		internal bool playing, paused;
		internal float startedAt, pausedAt;
		// host: the clip last passed to PlayOneShot (one-shots do not change isPlaying here).
		public AudioClip lastOneShot { get; private set; }

		float Now { get { return Time.unscaledTime; } }
		float Rate { get { return Mathf.Abs(pitch) > 0f ? Mathf.Abs(pitch) : 0f; } }
		float Elapsed { get { return ((paused ? pausedAt : Now) - startedAt) * Rate; } }

		void Awake() { playing = paused = false; if (playOnAwake && clip != null) Play(); }

		public bool isPlaying
		{
			get
			{
				if (!playing || paused || clip == null) return false;
				if (loop) return true;
				return Elapsed < clip.length;
			}
		}
		public float time
		{
			get
			{
				if (!playing || clip == null) return 0f;
				float t = Mathf.Max(0f, Elapsed);
				return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
			}
			set { startedAt = (paused ? pausedAt : Now) - (Rate > 0f ? value / Rate : 0f); }
		}

		public void Play() { playing = clip != null; paused = false; startedAt = Now; }
		public void PlayDelayed(float delay) { Play(); startedAt = Now + Mathf.Max(0f, delay); }
		public void Stop() { playing = false; paused = false; }
		public void Pause() { if (playing && !paused) { paused = true; pausedAt = Now; } }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip != null ? clip.length : 0f);
		}
	}
}
