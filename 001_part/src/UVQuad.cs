using System;
using UnityEngine;

/// <summary>
/// The four texture coordinates of one quad: A and B along the top edge, C and D along the bottom
/// edge, so A and D are opposite corners.
/// </summary>
[System.Serializable]
public class UVQuad
{
	public Vector2 A;
	public Vector2 B;
	public Vector2 C;
	public Vector2 D;
	
	public virtual void updateQuadFromUV (object x, object y, object w, object h)
	{
		float u = Convert.ToSingle(x);
		float v = Convert.ToSingle(y);
		float u2 = u + Convert.ToSingle(w);
		float v2 = v + Convert.ToSingle(h);
		A = new Vector2(u, v2);
		B = new Vector2(u2, v2);
		C = new Vector2(u, v);
		D = new Vector2(u2, v);
	}
	
	/// <summary>
	/// rect is in texture pixels counted from the top-left corner, as the cells of a font grid are
	/// numbered; texture coordinates run from the bottom-left corner.
	/// </summary>
	public virtual void updateQuadFromRect (Rect rect, Vector2 textureSize)
	{
		updateQuadFromUV(rect.x / textureSize.x, 1f - (rect.y + rect.height) / textureSize.y, rect.width / textureSize.x, rect.height / textureSize.y);
	}
}
