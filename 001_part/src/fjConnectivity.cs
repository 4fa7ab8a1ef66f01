using UnityEngine;

[System.Serializable]
public class fjConnectivity
{ 
	public bool hasConnectionPoint = false;			

	public Transform connectionPointTransform;

	public Vector3 localConnectionPoint; // point attaches to another object
	
	public bool attachToBone = false;					// if it stays with other
	
	public HumanBodyBones boneId; // which bone? in the model's own space
	

	public virtual void SetConnectionPoint (GameObject go)
	{ // always set to contact point position along upward ray from belly, need to do this before forces are applied!!

		Vector3 up = go.transform.up;
		
		// An existing connection point is kept; if the ray hits nothing, the point stays at the
		// local origin.
		if (hasConnectionPoint != true)
		{	
			localConnectionPoint = new Vector3(0,0,0);
		
			// anchor spring on plane of belly, to avoid spinning
			var ray = new Ray(go.transform.position-up*15, up); //shoot back ray down a telescope

			RaycastHit[] hits=null;
			
			// The ray starts 15 units below the object and runs 20, so it reaches 5 units above
			// it, seeing only the object's own layer.
			hits = Physics.RaycastAll ( ray, 20, 1<<go.gameObject.layer  );


		  foreach (RaycastHit hit in hits){
		      //take the first hit on the object's own rigidbody, this is the one that you attach to
			   if (hit.rigidbody == go.rigidbody){ 
				 
			    localConnectionPoint = go.transform.InverseTransformPoint(hit.point);         

	            break;  // don't look for more collisions
	            }

           }
	}
	
	}
}
