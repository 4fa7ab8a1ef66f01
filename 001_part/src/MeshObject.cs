using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mesh of one quad per glyph of displayString, cut from the cells of quadManager. The sizes of
/// the glyphs come from the subclass.
/// </summary>
[System.Serializable]
public abstract class MeshObject : MonoBehaviour
{
	public QuadManager quadManager;
	
	protected string displayString = string.Empty;
	protected Mesh mesh;
	protected MeshFilter meshFilter;
	protected bool isInited;
	
	public virtual void init ()
	{
		meshFilter = GetComponent<MeshFilter>();
		if(meshFilter == null)
			meshFilter = gameObject.AddComponent<MeshFilter>();
		mesh = new Mesh();
		meshFilter.mesh = mesh;
		isInited = true;
	}
	
	public virtual void DestroyObjects ()
	{
		Destroy(mesh);
	}
	
	/// <summary>
	/// Lays the glyphs out left to right from x = 0 with their baseline at y = 0. Each glyph's
	/// cell is shifted so the glyph starts where the one before it ended; a character with no
	/// glyph adds a space.
	/// </summary>
	public virtual void populateMesh ()
	{
		quadManager.forceUVRects();
		UVQuad[] quads = quadManager.getLetterQuads(displayString);
		var vertices = new List<Vector3>();
		var uv = new List<Vector2>();
		var triangles = new List<int>();
		float x = 0f;
		for(int i = 0; i < quads.Length; i++)
		{
			string l = displayString.Substring(i, 1);
			if(quads[i] == null)
			{
				x += getSpaceWidth();
				continue;
			}
			float left = x + getLetterShift(l);
			float right = left + quadManager.getDisplayWidth();
			float top = getHeight(l);
			int v = vertices.Count;
			vertices.Add(new Vector3(left, top, 0f));
			vertices.Add(new Vector3(right, top, 0f));
			vertices.Add(new Vector3(left, 0f, 0f));
			vertices.Add(new Vector3(right, 0f, 0f));
			uv.Add(quads[i].A);
			uv.Add(quads[i].B);
			uv.Add(quads[i].C);
			uv.Add(quads[i].D);
			// Triangles A-B-D and A-D-C.
			triangles.AddRange(new int[] { v, v + 1, v + 3, v, v + 3, v + 2 });
			x += getWidth(l);
		}
		mesh.Clear();
		mesh.vertices = vertices.ToArray();
		mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateBounds();
	}
	
	public abstract float getSpaceWidth ();
	public abstract float getLetterShift (string l);
	public abstract float getWidth (string l);
	public abstract float getHeight (string l);
}
