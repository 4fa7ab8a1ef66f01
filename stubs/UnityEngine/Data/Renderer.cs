// Stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer: nothing is drawn; they
// hold their materials (the `material` getter makes this renderer's own copy of the shared one, as
// in Unity), their on/off state and world bounds taken from the mesh beside them.
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal bool enabledFlag = true;
		internal Material[] shared = new Material[0];
		public bool castShadows = true;
		public bool receiveShadows = true;

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		/// <summary>
		/// Visible whenever the renderer is enabled and its object active, with no camera test;
		/// Unity's isVisible is true only when some camera actually renders the object.
		/// </summary>
		public bool isVisible { get { return enabledFlag && gameObject.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { if (shared.Length == 0) sharedMaterials = new[] { value }; else shared[0] = value; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
		public Material material
		{
			get { return shared.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get { return Enumerable.Range(0, shared.Length).Select(Instance).ToArray(); }
			set { sharedMaterials = value; }
		}
		Material Instance(int i)
		{
			if (shared[i] != null && shared[i].instanceOwner != (object)this)
			{
				Material copy = shared[i].Copy();
				copy.name = shared[i].name + " (Instance)";
				copy.instanceOwner = this;
				shared[i] = copy;
			}
			return shared[i];
		}

		internal virtual Mesh BoundsMesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }
		public Bounds bounds
		{
			get
			{
				Mesh m = BoundsMesh;
				if (m == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = m.bounds;
				Vector3 c = local.center, e = local.extents;
				var world = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					world.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		internal override Mesh BoundsMesh { get { return sharedMesh; } }
	}
}
