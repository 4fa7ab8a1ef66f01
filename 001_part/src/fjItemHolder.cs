using UnityEngine;


//This script rotates an object to a default rotation to ensure that the object faces forward when held at the front of the frog, by what ever trasform shares its positoin


[System.Serializable]
public class fjItemHolder : MonoBehaviour
{
	//direction that the frog faces when prepping to fire
	public Vector3 fwdAxis;
	
	//the transform for the hand target, an empty game object holding position
	public Transform handTarget;
	
	//the transform of the object to track
	public Transform trackTransform;
	
	public fjItemHolder() {
	// Forward defaults to local +Z.
	fwdAxis = new Vector3(0, 0, 1);
}



	public virtual void Start ()
	{

	}
	
	//fixed updates only, because this only needs to adjust rotation when items are about to be drawn as the rgidbody updates after render
	public virtual void FixedUpdate() 
	{
		// The rigidbody's rotation is copied each physics step, so trackTransform must be assigned
		// or this throws.
		rigidbody.rotation=trackTransform.rotation;
	}
}
