/*
 * Lets the player drag this object's parent sideways with the mouse. A click starts a coroutine
 * that, each frame, adds horizontal mouse movement times horizontalSpeed to the parent's x and
 * clamps it to minX..maxX. It stops when the left button is released or the object is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fjDragSprites : MonoBehaviour 
{
	public bool isDragging;
	public float horizontalSpeed = 1f;
	public float maxX;
	public float minX;

	// Use this for initialization
	void Start () {
		
	}
	
	void OnMouseDown() {
		StartCoroutine( StartDrag( ) );
	}

	void OnDisable( ){
		isDragging = false;
	}

	public virtual void SetLimits( float _minX, float _maxX, float width ){

		// Also resizes the handle: x scale becomes width, y scale 0.5.
		transform.localScale = new Vector3( width, .5f, transform.localScale.z );
		maxX = _maxX;
		minX = _minX;
	}

	public virtual IEnumerator StartDrag(){
		isDragging = true;
		while (isDragging) {
			float xDragMovement = horizontalSpeed * Input.GetAxis ("Mouse X");
			float xpos = transform.parent.position.x + xDragMovement;
			xpos = Mathf.Clamp( xpos, minX, maxX );
			transform.parent.position = new Vector3( xpos, transform.parent.position.y, transform.parent.position.z ); 
			if ( ! Input.GetMouseButton(0)) 
				isDragging = false;
			yield return null;
		}
	}
}
