using System;
using UnityEngine;

/// <summary>
/// A line of bitmap text: DrawText replaces the text shown with str.
/// </summary>
[System.Serializable]
public class TextDisplay : TextModel
{
	public virtual void DrawText (string str)
	{
		if(!isInited)
			init();
		displayString = str;
		populateMesh();
	}
}
