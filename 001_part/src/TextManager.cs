/*
 * Describes a bitmap font laid out as a grid of cells in a texture. letters gives the character
 * order of the cells, and factors gives each character's width as a '|'-separated fraction of a
 * full cell. MakeUVRects splits the factors, or uses 1.0 for every letter when useFullWidth is
 * set, and then builds one rect and UV quad per grid cell, row by row. Lookups map a character to
 * its index in letters and use that index for both the width factor and the quad.
 */
using System;
using UnityEngine;
using Boo.Lang;


[System.Serializable]
public class TextManager : QuadManager
{
	private Rect[] uvRects;
	private float[] widthPer;
	public string letters;
	public string spaceWidth;
	public string factors;
	private string[] numbers;
	public bool useFullWidth;
	
	public TextManager()
	{
		letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!@%?+=',.";
		spaceWidth = "n";
		factors = "0.8|0.7|0.66|0.7|0.68|0.66|0.62|0.7|0.4|0.55|0.68|0.66|0.75|0.7|0.85|0.66|0.82|0.66|0.64|0.64|0.72|0.74|0.95|0.66|0.66|0.72|0.8|0.7|0.66|0.7|0.68|0.66|0.62|0.7|0.4|0.55|0.68|0.66|0.75|0.7|0.85|0.66|0.82|0.66|0.64|0.64|0.72|0.74|0.95|0.66|0.66|0.72|0.74|0.48|0.72|0.7|0.68|0.72|0.7|0.68|0.7|0.7|0.4|1|1|1|0.66|0.66|1|1|1";
	}
	
	public override void Awake ()
	{
		// If the space character is not in letters, spaces take the width of the first letter.
		var id = letters.IndexOf(""+spaceWidth);
		if(id < 0) spaceWidth = ""+letters[0];
	}
	
	public override void Start ()
	{
		base.Start ();
	}
	
	public override void unMakeRects ()
	{
		madeRects = false;
	}
	
	public override void MakeUVRects ()
	{
		int length = letters.Length;
		if(!useFullWidth)
			numbers = factors.Split("|"[0]);
		else
		{
			numbers = new string[length];
			for(int i = 0; i < length; i++)
			{
				numbers[i] = "1.0";
			}
		}
		
		// Arrays are sized to the larger of the letter count and the grid size. Cells beyond the
		// letters still get quads, while letter indices beyond the grid stay null.
		uvRects = new Rect[Mathf.Max(length, rows*cols)];
		uvQuads = new UVQuad[Mathf.Max(length, rows*cols)];
		widthPer = new float[length];
		
		int ct = 0;
		int xx = 0;
		int yy = 0;
		for(int i = 0; i < rows; i++)
		{
			for(int j = 0; j < cols; j++)
			{
				// For example, with 32-pixel cells, column 2 of row 1 starts at (64, 32). The
				// coordinates are truncated to whole pixels.
				xx = (int) (j * letterWidth);
				yy = (int) (i * letterHeight);
				uvRects[ct] = new Rect(xx, yy, letterWidth, letterHeight);
				uvQuads[ct] = new UVQuad();
				uvQuads[ct].updateQuadFromRect(uvRects[ct], textureSize);
				ct ++;
			}
		}
		madeRects = true;
	}
	
	public override float letterSpace (int id)
	{
		// id must index into numbers, which MakeUVRects fills. The invariant culture keeps '.' as
		// the decimal separator whatever the device locale.
		var factor = float.Parse(numbers[id], System.Globalization.CultureInfo.InvariantCulture);
		return letterWidth * factor;
	}
	
	public override float getSpacePercent ()
	{
		return getLetterPercent(spaceWidth);
	}
	
	public override float getLetterPercent (string str)
	{
		forceUVRects();
		// An empty string throws here, and a character not in letters gives a width of 0.
		var id = letters.IndexOf(str[0]);
		if(id > -1)
		{
			return float.Parse(numbers[id], System.Globalization.CultureInfo.InvariantCulture);
		}
		return 0f;
	}
	
	public override float[] getRectUV (int id)
	{
		var uv= new float[4];
		var rect  = uvRects[id];
		uv[0] = rect.x;
		uv[1] = rect.y;
		uv[2] = rect.width;
		uv[3] = rect.height;
		return uv;
	}
	
	public override int[] getUVArray (string str)
	{
		var length = str.Length;
		var retVal = new int[length];
		for(int i = 0; i < length; i++)
		{
			// Characters not in letters map to -1, which isValid rejects.
			var id = letters.IndexOf(str[i]);
			retVal[i] = id;
		}
		return retVal;
	}
	
	
	
	public override UVQuad getLetterQuad (string str)
	{
		var length = str.Length;
		var retVal = null as UVQuad;
		// Only the first character is looked up, and an unknown character returns null.
		var id = letters.IndexOf(str[0]);
		if(id > -1)
		{			
			retVal = uvQuads[id];
		}
		return retVal;
	}
	
	public override UVQuad[] getLetterQuads (string str)
	{
		var length = str.Length;
		var retVal = new UVQuad[length];
		for(int i = 0; i < length; i++)
		{
			// An unknown character leaves a null entry at its position.
			var id = letters.IndexOf(str[i]);
			if(id > -1)
				retVal[i] = uvQuads[id];
		}
		return retVal;
	}
	
	
	
	public override UVQuad getQuad (int id)
	{
		forceUVRects();
		return uvQuads[id];
	}
	
	public override bool isValid (int i)
	{
		return i >= 0 && i<letters.Length;
	}
}
