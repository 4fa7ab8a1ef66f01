/*
 * Supplies glyph metrics from a TextManager to the base mesh object; init takes that manager from
 * resourceGameObject when none is set yet. Widths are the letter's width factor times the display
 * width. getLetterShift moves a glyph left by half its unused width, so a factor of 0.6 on a
 * 10-unit cell gives -2.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TextModel : MeshObject
{
	public GameObject resourceGameObject;
	
	public TextModel ()
	{
	}
	
	public override void init ()
	{
		base.init ();		
		if(quadManager == null)
		{
			var rname = resourceGameObject.name;
			quadManager = resourceGameObject.GetComponent(typeof(TextManager)) as TextManager;
		}
	}
	
	public override void DestroyObjects ()
	{
		base.DestroyObjects ();
	}
	

	
	public override float getSpaceWidth ()
	{
		var per = quadManager.getSpacePercent();
		return per * quadManager.getDisplayWidth();
	}
	
	public override void populateMesh ()
	{
		base.populateMesh ();
	}
	
	public override float getLetterShift (string l)
	{
		var per = quadManager.getLetterPercent(l);
		var w = quadManager.getDisplayWidth();
		return -(1f - per) * w * 0.5f;
	}
	
	public override float getWidth (string l)
	{
		var per = quadManager.getLetterPercent(l);
		return per * quadManager.getDisplayWidth();
	}
	
	public override float getHeight (string l)
	{
		return quadManager.getDisplayHeight();
	}
}
