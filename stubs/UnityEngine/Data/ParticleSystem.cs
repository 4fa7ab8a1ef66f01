// Stand-in for UnityEngine.ParticleSystem: no particles are simulated; emission is held as data.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}
}
