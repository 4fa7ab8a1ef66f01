/*
 * After the first frame ends, sets the assigned rigidbody's center of mass to this transform's
 * local position; nothing happens when rb is unassigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class fjForceCenterOfMass : MonoBehaviour {
	public Rigidbody rb;
	public IEnumerator Start () {
		yield return new WaitForEndOfFrame();
		if(rb)
			rb.centerOfMass = transform.localPosition;
		
	}

	public virtual void Main () {
	}
}
