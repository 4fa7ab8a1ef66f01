/*
 * Ties limb target components to an item's rigidbody so they follow the body as it moves. GetLimbs
 * gathers the fjFrogLimbPlacer components once, from limbParent when set or else from this object.
 * When this object has a Rigidbody, it calls SetBody on each limb, which stores the limb's offset
 * in the body's local frame. GetPosition and GetRotation then rebuild each limb's world pose from
 * that offset and the body's current pose, or use the limb's own transform when no body is set.
 */
using UnityEngine;
using RootMotion.FinalIK;

//=======================================================================================
public class fjFrogItemPlacement : MonoBehaviour
{
	protected bool held = false;
	protected fjFrogLimbPlacer[] limbs;

	public fjFrogLimbPlacer leadLimb;
	public GameObject limbParent;

	//===================================================================================
	public virtual fjFrogLimbPlacer[] GetLimbs()
	{
		// The array is built and bound on the first call only and then reused, so limbs added
		// later are not picked up and SetBody runs once per limb.
		if(limbs == null)
		{
			if(!limbParent)
				limbs = gameObject.GetComponentsInChildren<fjFrogLimbPlacer>();
			else
				limbs = limbParent.GetComponentsInChildren<fjFrogLimbPlacer>();
			Rigidbody  rb = gameObject.GetComponent<Rigidbody>();
			for(int i=0; i<limbs.Length;i++)
				if(rb)
					limbs[i].SetBody(rb);
		}
		return limbs;
	}

	//===================================================================================
	public virtual bool GetHeld()
	{
		return held;
	}
}
//=======================================================================================
public class fjFrogLimbPlacer : MonoBehaviour
{	
	public FullBodyBipedEffector effectorType;
	public HumanBodyBones boneId;
	public bool inUse = true;
	public bool isCameraTarget = false;

	protected Rigidbody body;
	protected Vector3 localPos;
	protected Quaternion localRot;

	//===================================================================================
	public virtual void SetBody(Rigidbody rb)
	{
		body=rb;
		localPos = -body.position+transform.position;
		// The world offset is turned into the body's local axes. Example: a body at the origin
		// turned 90° about Y, with the limb at (1,0,0), stores (0,0,1).
		localPos = body.transform.InverseTransformDirection(localPos);
		localRot = Quaternion.Inverse(body.rotation)*transform.rotation;
	}

	//===================================================================================
	public virtual Vector3 GetPosition()
	{
		if(!body)
			return transform.position;
		else if(!body.isKinematic)
			return body.position+body.rotation*localPos;
		else 
			return body.transform.position+body.transform.rotation*localPos;
	}

	//===================================================================================
	public virtual Quaternion GetRotation()
	{
		if(!body)
			return transform.rotation;
		else if(!body.isKinematic)
			return body.rotation*localRot;
		else
			return body.transform.rotation*localRot;
	}
}
