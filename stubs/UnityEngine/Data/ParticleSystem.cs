// Stand-in for UnityEngine.ParticleSystem: no particles are simulated; play state, emission and
// the start values are held as data, and Emit counts the particles asked for.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startSize = 1f;
		public Color startColor = Color.white;
		public bool playOnAwake = true;
		internal bool playing;
		public int particleCount { get; private set; }

		void Awake() { playing = playOnAwake; }

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Emit(int count) { particleCount += count; }
	}
}
