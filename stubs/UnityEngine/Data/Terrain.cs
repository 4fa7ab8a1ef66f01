// Stand-in for UnityEngine.Terrain: the terrain's draw settings and neighbours held
// as data; activeTerrain is the first active, enabled terrain.
using System.Linq;

namespace UnityEngine
{
	public sealed class Terrain : Behaviour
	{
		public float heightmapPixelError = 5f;
		public float basemapDistance = 1000f;
		public float detailObjectDistance = 80f;
		public float treeDistance = 5000f;
		// host: the neighbours SetNeighbors gave.
		public Terrain leftNeighbor { get; private set; }
		public Terrain topNeighbor { get; private set; }
		public Terrain rightNeighbor { get; private set; }
		public Terrain bottomNeighbor { get; private set; }

		public static Terrain[] activeTerrains { get { return FindObjectsOfType(typeof(Terrain)).Cast<Terrain>().Where(t => t.enabled).ToArray(); } }
		public static Terrain activeTerrain { get { return activeTerrains.FirstOrDefault(); } }

		public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom)
		{
			leftNeighbor = left; topNeighbor = top; rightNeighbor = right; bottomNeighbor = bottom;
		}
	}
}
