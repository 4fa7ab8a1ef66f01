/*
 * Keeps interface elements pinned to the screen edges as the aspect ratio changes, using four
 * corner anchors set in the scene plus derived edge-midpoint anchors. Awake creates the bottom,
 * left and right midpoints, and Start records the corners' starting world positions and their edge
 * centres before the first layout. updatePropotions spreads the corners horizontally about those
 * centres by the ratio of the screen's aspect to a 320x480 or 480x320 reference, and shrinks the
 * anchors when that ratio is below 1. Elements register through addInterfaceGameObject and become
 * children of an anchor, so they move and scale with it, and Update reruns the layout only when
 * the screen size changes.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ScaleToFitInterface : MonoBehaviour
{	
	public Transform topLeft;
	public Transform topRight;
	public Transform bottomLeft;
	public Transform bottomRight;
	public Transform centerLoc;
	/// <summary>
	/// These are the edge-midpoint anchors. Left, right and bottom are created in Awake if missing,
	/// while top is created only when an element first asks for it.
	/// </summary>
	private Transform leftCenter;
	private Transform rightCenter;
	private Transform topCenter;
	private Transform bottomCenter;
	
	
	/// <summary>
	/// This is the screen size of the last layout done by Update. Both values start at zero, so the
	/// first Update with a nonzero screen lays out again.
	/// </summary>
	private float lastWidth;
	private float lastHeight;
	/// <summary>
	/// These are the corners' world positions from Start. Every layout is computed from them rather
	/// than from the current positions, so repeated layouts do not compound.
	/// </summary>
	private Vector3 topLeftStartLoc;
	private Vector3 topRightStartLoc;
	private Vector3 bottomLeftStartLoc;
	private Vector3 bottomRightStartLoc;
	
	/// <summary>
	/// centerTop and centerBottom are the pivots about which the top and bottom corners are spread.
	/// </summary>
	private Vector3 centerTop;
	private Vector3 centerBottom;
	private Vector3 centerLeft;
	private Vector3 centerRight;
	private Vector3 centerPos;
	
	/// <summary>
	/// This is set by the first updatePropotions call, and it decides whether
	/// addInterfaceGameObject must redo the layout around the new child.
	/// </summary>
	private bool hasBeenStarted;
	public fjScaleDisplayMode displayMode;
	
	public ScaleToFitInterface ()
	{
		displayMode = fjScaleDisplayMode.PORTRAIT;
	}
	
	/// <summary>
	/// All four corners must be assigned, because the midpoints are placed between them. Each
	/// created anchor is parented to this object.
	/// </summary>
	public virtual void Awake ()
	{
		GameObject go = null;
		if(!bottomCenter)
		{
			go = new GameObject("BottomCenter");
			bottomCenter = go.transform;
			bottomCenter.position = bottomRight.position + (-bottomRight.position + bottomLeft.position)/2;
			bottomCenter.parent = transform;
		}
		
		if(!leftCenter)
		{
			go = new GameObject("LeftCenter");
			leftCenter = go.transform;
			leftCenter.position = topLeft.position + (-topLeft.position + bottomLeft.position)/2;
			leftCenter.parent = transform;
		}
		
		if(!rightCenter)
		{
			go = new GameObject("RightCenter");
			rightCenter = go.transform;
			rightCenter.position = topRight.position + (-topRight.position + bottomRight.position)/2;
			rightCenter.parent = transform;
		}
	}
	
	/// <summary>
	/// This must run before any layout, because updatePropotions reads the start locations and
	/// centres recorded here.
	/// </summary>
	public virtual void Start ()
	{
		topLeftStartLoc = topLeft.position;
		topRightStartLoc = topRight.position;
		bottomLeftStartLoc = bottomLeft.position;
		bottomRightStartLoc = bottomRight.position;
		
		GameObject go = null;
		Collider coll = null;
		
		// Corner colliders become triggers, so other bodies pass through them instead of being
		// blocked.
		go = topLeft.gameObject;
		coll = go.GetComponent(typeof(Collider)) as Collider;
		if(coll != null)
			coll.isTrigger = true;
		
		go = topRight.gameObject;
		coll = go.GetComponent(typeof(Collider)) as Collider;
		if(coll != null)
			coll.isTrigger = true;
		
		go = bottomLeft.gameObject;
		coll = go.GetComponent(typeof(Collider)) as Collider;
		if(coll != null)
			coll.isTrigger = true;
		
		go = bottomRight.gameObject;
		coll = go.GetComponent(typeof(Collider)) as Collider;
		if(coll != null)
			coll.isTrigger = true;
		
		centerTop = topLeftStartLoc + (-topLeftStartLoc + topRightStartLoc)*0.5f;
		centerBottom = bottomLeftStartLoc + (-bottomLeftStartLoc + bottomRightStartLoc)*0.5f;
		
		centerLeft = topLeftStartLoc + (-topLeftStartLoc + bottomLeftStartLoc)*0.5f;
		centerRight = topRightStartLoc + (-topRightStartLoc + bottomRightStartLoc)*0.5f;
		
		var width = Screen.width*1f;
		var height = Screen.height*1f;
		// This is the first layout, done immediately for the current screen, and it also marks the
		// interface as started.
		updatePropotions(width, height);
	}
	
	
	public virtual void createLocation (fjScaleAlignment scaleAlignment)
	{
	}
	
	/// <summary>
	/// An alignment that matches no case leaves parent null. Before the first layout the element
	/// then stays where it is, and after it the element is detached to the scene root.
	/// </summary>
	public virtual void addInterfaceGameObject (Transform myTransform, fjScaleAlignment scaleAlignment)
	{
		
		Transform parent = null;
		GameObject go = null;
		switch(scaleAlignment)
		{
			case fjScaleAlignment.TOPLEFT:		parent = topLeft;
												break;
			case fjScaleAlignment.TOPRIGHT: 	 	parent = topRight;
												break;
			case fjScaleAlignment.CENTER:  	 	parent = centerLoc;
												break;
			case fjScaleAlignment.LEFTCENTER:  	
				// A missing midpoint is created on demand, halfway between the current positions
				// of its two corners.
				if(!leftCenter)
				{
					go = new GameObject("LeftCenter");
					leftCenter = go.transform;
					leftCenter.position = topLeft.position + (-topLeft.position + bottomLeft.position)/2;
					leftCenter.parent = transform;
				}
				parent = leftCenter;
				break;
			case fjScaleAlignment.RIGHTCENTER:  	
				if(!rightCenter)
				{
					go = new GameObject("RightCenter");
					rightCenter = go.transform;
					rightCenter.position = topRight.position + (-topRight.position + bottomRight.position)/2;
					rightCenter.parent = transform;
				}
				parent = rightCenter;
				break;
			case fjScaleAlignment.BOTTOMLEFT:  	parent = bottomLeft;
												break;
			case fjScaleAlignment.BOTTOMRIGHT:    parent = bottomRight;
												break;
			case fjScaleAlignment.TOPCENTER:  	
				if(!topCenter)
				{
					go = new GameObject("TopCenter");
					topCenter = go.transform;
					topCenter.position = topRight.position + (-topRight.position + topLeft.position)/2;
					topCenter.parent = transform;
				}
				parent = topCenter;
				break;
			case fjScaleAlignment.BOTTOMCENTER:
				if(!bottomCenter)
				{
					go = new GameObject("BottomCenter");
					bottomCenter = go.transform;
					bottomCenter.position = bottomRight.position + (-bottomRight.position + bottomLeft.position)/2;
					bottomCenter.parent = transform;
				}
				parent = bottomCenter;
				break; 
		}
		
		// Before the first layout, the element is simply parented. After that, the anchors are
		// laid out for the reference size of the display mode first (320x480 or 480x320), the
		// element is parented, and the current screen size is then reapplied so the element moves
		// with its anchor.
		if(!hasBeenStarted)
		{
			if(parent)
			myTransform.parent = parent;
		}
		else
		{
			if(displayMode == fjScaleDisplayMode.PORTRAIT)
				updatePropotions(320, 480);
			else
				updatePropotions(480, 320);
			myTransform.parent = parent;
			var width = Screen.width*1f;
			var height = Screen.height*1f;
			updatePropotions(width, height);
		}
	}
	
	public virtual void Update ()
	{
		var width = Screen.width*1f;
		var height = Screen.height*1f;
		if(lastHeight != height || lastWidth != width)
		{
			updatePropotions(width, height);
			lastHeight = height;
			lastWidth = width;
		}
	}
	
	public virtual void updatePropotions (float w, float h)
	{
		hasBeenStarted = true;
		// The initial value is the portrait ratio, so any mode other than portrait or landscape
		// keeps it. For example, in portrait a 640x480 screen gives (640/480)/(320/480) =
		// 1.333/0.667 = 2, so each corner's offset from its edge centre doubles. A 320x480 screen
		// gives 1 and leaves the corners at their start positions.
		var propotion = (w/h)/(320/480f);
		if(displayMode == fjScaleDisplayMode.PORTRAIT )
			propotion  = (w/h)/(320/480f);
		else if(displayMode == fjScaleDisplayMode.LANDSCAPE)
			propotion  = (w/h)/(480/320f);
		float scale;
		
		Vector3 pos = topLeft.position;
		// Only x is moved; y and z keep their current values, so vertical placement stays as set
		// in the scene.
		pos.x = centerTop.x + (-centerTop.x + topLeftStartLoc.x)*propotion;
		topLeft.position = pos;
		pos = topRight.position;
		pos.x = centerTop.x + (-centerTop.x + topRightStartLoc.x)*propotion;
		topRight.position = pos;
		pos = bottomLeft.position;
		pos.x = centerBottom.x + (-centerBottom.x + bottomLeftStartLoc.x)*propotion;
		bottomLeft.position = pos;
		pos = bottomRight.position;
		pos.x = centerBottom.x + (-centerBottom.x + bottomRightStartLoc.x)*propotion;
		bottomRight.position = pos;
		
		
		// The scale is the proportion capped at 1, so a proportion of 0.5 halves the anchors and
		// their children, while wider screens never enlarge them.
		scale = propotion <= 1 ? propotion : 1;
		bottomLeft.localScale = new Vector3(scale, scale, scale);
		bottomRight.localScale = new Vector3(scale, scale, scale);
		topLeft.localScale = new Vector3(scale, scale, scale);
		topRight.localScale = new Vector3(scale, scale, scale);
		
		
		// The midpoints are recomputed from the moved corners and scaled like them, which carries
		// their children along.
		if(leftCenter)
		{
			leftCenter.localScale = new Vector3(scale, scale, scale);
			leftCenter.position = topLeft.position + (-topLeft.position + bottomLeft.position)*0.5f;
		}
		
		if(rightCenter)
		{
			rightCenter.localScale = new Vector3(scale, scale, scale);
			rightCenter.position = topRight.position + (-topRight.position + bottomRight.position)*0.5f;
		}
		
		if(topCenter)
		{
			topCenter.localScale = new Vector3(scale, scale, scale);
			topCenter.position = topRight.position + (-topRight.position + topLeft.position)*0.5f;
		}
		
		if(bottomCenter)
		{
			bottomCenter.localScale = new Vector3(scale, scale, scale);
			bottomCenter.position = bottomRight.position + (-bottomRight.position + bottomLeft.position)*0.5f;
		}
			
		// centerLoc is scaled but never moved.
		if(centerLoc)
			centerLoc.localScale = new Vector3(scale, scale, scale);
		
	}
}
