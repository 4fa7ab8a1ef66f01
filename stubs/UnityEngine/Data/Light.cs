// Stand-in for UnityEngine.Light: light settings held as data (nothing is lit).
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}
}
