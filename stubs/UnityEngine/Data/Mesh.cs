// Stand-in for UnityEngine.Mesh and MeshFilter: vertex data held as arrays (read back as copies,
// as in Unity), with real RecalculateBounds and RecalculateNormals; the MeshFilter `mesh` getter
// makes this filter's own copy of the shared mesh.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];
		public Bounds bounds;
		internal MeshFilter instanceOwner;

		public Mesh() { }
		internal Mesh(Mesh source)
		{
			name = source.name;
			verts = source.verts; norms = source.norms; uvs = source.uvs; cols = source.cols; tris = source.tris; bounds = source.bounds;
		}

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
		public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); } }
		public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
		public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
		public Color[] colors { get { return Copy(cols); } set { cols = Copy(value); } }
		/// <summary>
		/// Any index list is accepted here, with no checks; Unity rejects triangles whose count is
		/// not a multiple of three or whose indices point past the vertex count, and
		/// RecalculateNormals below skips such out-of-range triangles.
		/// </summary>
		public int[] triangles { get { return Copy(tris); } set { tris = Copy(value); } }
		public int vertexCount { get { return verts.Length; } }

		public void Clear() { verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0]; bounds = default(Bounds); }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = default(Bounds); return; }
			var b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			var sum = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				int a = tris[i], b = tris[i + 1], c = tris[i + 2];
				if (a >= verts.Length || b >= verts.Length || c >= verts.Length) continue;
				Vector3 n = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]).normalized;
				sum[a] += n; sum[b] += n; sum[c] += n;
			}
			for (int i = 0; i < sum.Length; i++) sum[i] = sum[i].normalized;
			norms = sum;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;

		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
		public Mesh mesh
		{
			get
			{
				if (shared != null && shared.instanceOwner != (object)this) shared = new Mesh(shared) { name = shared.name + " Instance", instanceOwner = this };
				return shared;
			}
			set { sharedMesh = value; }
		}
	}
}
