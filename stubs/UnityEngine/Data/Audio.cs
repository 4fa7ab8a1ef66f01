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

	public sealed class AudioListener : Behaviour { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		internal bool playing;
		internal float startedAt;

		float Now { get { return Time.unscaledTime; } }
		float Rate { get { return Mathf.Abs(pitch) > 0f ? Mathf.Abs(pitch) : 0f; } }
		float Elapsed { get { return (Now - startedAt) * Rate; } }

		void Awake() { playing = false; if (playOnAwake && clip != null) Play(); }

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null) return false;
				if (loop) return true;
				return Elapsed < clip.length;
			}
		}

		public void Play() { playing = clip != null; startedAt = Now; }
		public void Stop() { playing = false; }
		/// <summary>
		/// Empty in this stub, and both arguments are ignored: nothing is played or tracked, and
		/// isPlaying is unchanged, whereas Unity plays the clip once through this source.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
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
