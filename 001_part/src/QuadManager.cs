using System;
using UnityEngine;

/// <summary>
/// A texture cut into a grid of rows x cols cells of letterWidth x letterHeight pixels, each cell
/// shown in a mesh as a quad of displayWidth x displayHeight units.
/// </summary>
[System.Serializable]
public abstract class QuadManager : MonoBehaviour
{
	public int rows;
	public int cols;
	public float letterWidth;
	public float letterHeight;
	public Vector2 textureSize;
	public float displayWidth = 1f;
	public float displayHeight = 1f;
	
	protected UVQuad[] uvQuads;
	protected bool madeRects;
	
	public virtual void Awake ()
	{
	}
	
	public virtual void Start ()
	{
		forceUVRects();
	}
	
	/// <summary>
	/// Cuts the grid on first use.
	/// </summary>
	public virtual void forceUVRects ()
	{
		if(!madeRects)
			MakeUVRects();
	}
	
	public virtual float getDisplayWidth ()
	{
		return displayWidth;
	}
	
	public virtual float getDisplayHeight ()
	{
		return displayHeight;
	}
	
	public abstract void unMakeRects ();
	public abstract void MakeUVRects ();
	public abstract float letterSpace (int id);
	public abstract float getSpacePercent ();
	public abstract float getLetterPercent (string str);
	public abstract float[] getRectUV (int id);
	public abstract int[] getUVArray (string str);
	public abstract UVQuad getLetterQuad (string str);
	public abstract UVQuad[] getLetterQuads (string str);
	public abstract UVQuad getQuad (int id);
	public abstract bool isValid (int i);
}
