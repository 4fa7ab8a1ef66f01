/*
 * Keeps interface elements pinned to the edges of a camera's view as its aspect ratio changes,
 * working in local space and against a configurable reference resolution. Awake creates the
 * bottom, left and right midpoint anchors and seeds the last size with the reference, and Start
 * records the corners' starting local positions and edge centres without running a layout.
 * updatePropotions spreads the corners horizontally by the ratio of the camera's aspect to the
 * reference aspect, and shrinks anchors below a ratio of 1. Update relays out whenever the
 * camera's pixel size changes, and addInterfaceGameObject parents elements to anchors.
 */
using System;
using UnityEngine;

[System.Serializable]
public class fjScaleToFitInterface : MonoBehaviour
{	
	public Transform topLeft;
	public Transform topRight;
	public Transform bottomLeft;
	public Transform bottomRight;
	public Transform centerLoc;
	private Transform leftCenter;
	private Transform rightCenter;
	private Transform topCenter;
	private Transform bottomCenter;
	
	
	private float lastWidth;
	private float lastHeight;
	private Vector3 topLeftStartLoc;
	private Vector3 topRightStartLoc;
	private Vector3 bottomLeftStartLoc;
	private Vector3 bottomRightStartLoc;
	
	private Vector3 centerTop;
	private Vector3 centerBottom;
	private Vector3 centerLeft;
	private Vector3 centerRight;
	private Vector3 centerPos;
	
	private bool hasBeenStarted;
	public fjScaleDisplayMode displayMode;
	/// <summary>
	/// This is the reference resolution, 1920x1080 by default. At this aspect ratio the corners
	/// stay at their start positions.
	/// </summary>
	public float setPixelWidth;
	public float setPixelHeight;
	/// <summary>
	/// This must be assigned, because Start, Update and addInterfaceGameObject all read its pixel
	/// rect.
	/// </summary>
	public Camera cameraTracker; 
	
	public fjScaleToFitInterface ()
	{
		displayMode = fjScaleDisplayMode.PORTRAIT;
		
		setPixelWidth = 1920f;
		setPixelHeight = 1080f;
	}
	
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
		
		// Seeding with the reference size means Update runs no layout until the camera's pixel
		// rect differs from setPixelWidth by setPixelHeight, and at exactly that size the corners
		// are already in place.
		lastHeight = setPixelHeight;
		lastWidth = setPixelWidth;
	}
	
	public virtual void Start ()
	{
		// These are local positions, so the layout works in the parent's space and stays correct
		// if the whole interface is moved.
		topLeftStartLoc = topLeft.localPosition;
		topRightStartLoc = topRight.localPosition;
		bottomLeftStartLoc = bottomLeft.localPosition;
		bottomRightStartLoc = bottomRight.localPosition;
		
		GameObject go = null;
		Collider coll = null;
		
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
		
		// No layout runs in Start. The first one comes from Update once the camera size differs
		// from the reference.
		var width = cameraTracker.pixelRect.width;
		var height = cameraTracker.pixelRect.height;
	}
	
	
	public virtual void createLocation (fjScaleAlignment scaleAlignment)
	{
	}
	
	/// <summary>
	/// An alignment that matches no case leaves parent null. Before the first layout the element
	/// then keeps its place, and after it the element is detached to the scene root.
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
		
		if(!hasBeenStarted)
		{
			if(parent)
			myTransform.parent = parent;
		}
		else
		{
			// The corners are reset to the reference layout so the child is attached to its anchor
			// in unscaled form. The camera's current size is then reapplied, carrying the child
			// with its anchor.
			updatePropotions(setPixelWidth, setPixelHeight);
			myTransform.parent = parent;
			var width = cameraTracker.pixelRect.width;
			var height = cameraTracker.pixelRect.height;
			updatePropotions(width, height);
		}
	}
	
	public virtual void Update ()
	{
		var width = cameraTracker.pixelRect.width;
		var height = cameraTracker.pixelRect.height;
		// The layout is rerun only when the camera's pixel size changes.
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
		// For example, a 1440x1080 camera with the default 1920x1080 reference gives 1.333/1.778 =
		// 0.75. Each corner's horizontal offset from its edge centre then shrinks to three
		// quarters, and the anchors scale to 0.75.
		var propotion = (w/h)/(setPixelWidth/setPixelHeight);
		float scale;
		
		Vector3 pos = topLeft.localPosition;
		// Only local x changes; local y and z keep their current values.
		pos.x = centerTop.x + (-centerTop.x + topLeftStartLoc.x)*propotion;
		topLeft.localPosition = pos;
		pos = topRight.localPosition;
		pos.x = centerTop.x + (-centerTop.x + topRightStartLoc.x)*propotion;
		topRight.localPosition = pos;
		pos = bottomLeft.localPosition;
		pos.x = centerBottom.x + (-centerBottom.x + bottomLeftStartLoc.x)*propotion;
		bottomLeft.localPosition = pos;
		pos = bottomRight.localPosition;
		pos.x = centerBottom.x + (-centerBottom.x + bottomRightStartLoc.x)*propotion;
		bottomRight.localPosition = pos;
		
		
		// The scale is the proportion capped at 1, so narrower views shrink the anchors and their
		// children, while wider ones never enlarge them.
		scale = propotion <= 1 ? propotion : 1;
		bottomLeft.localScale = new Vector3(scale, scale, scale);
		bottomRight.localScale = new Vector3(scale, scale, scale);
		topLeft.localScale = new Vector3(scale, scale, scale);
		topRight.localScale = new Vector3(scale, scale, scale);
		
		
		// The midpoints are recomputed in local space from the moved corners and scaled like them.
		if(leftCenter)
		{
			leftCenter.localScale = new Vector3(scale, scale, scale);
			leftCenter.localPosition = topLeft.localPosition + (-topLeft.localPosition + bottomLeft.localPosition)*0.5f;
		}
		
		if(rightCenter)
		{
			rightCenter.localScale = new Vector3(scale, scale, scale);
			rightCenter.localPosition = topRight.localPosition + (-topRight.localPosition + bottomRight.localPosition)*0.5f;
		}
		
		if(topCenter)
		{
			topCenter.localScale = new Vector3(scale, scale, scale);
			topCenter.localPosition = topRight.localPosition + (-topRight.localPosition + topLeft.localPosition)*0.5f;
		}
		
		if(bottomCenter)
		{
			bottomCenter.localScale = new Vector3(scale, scale, scale);
			bottomCenter.localPosition = bottomRight.localPosition + (-bottomRight.localPosition + bottomLeft.localPosition)*0.5f;
		}
			
		// centerLoc is scaled but never moved.
		if(centerLoc)
			centerLoc.localScale = new Vector3(scale, scale, scale);
		
	}
}
