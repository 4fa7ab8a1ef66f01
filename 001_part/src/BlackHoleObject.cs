/*
 * Pushes or pulls nearby physics bodies every frame around a centre point, and keeps an optional
 * force-field transform turned toward the main camera. Start falls back to this object's own
 * transform when no centre is set and caches the camera transform that Update relies on. Update
 * then calls one of two methods. Both use the same sphere query, the same distance falloff and the
 * same torque step, and they differ only in the sign of the force and torque.
 */
using UnityEngine;

/// <summary>
/// Each frame, applies a force to every rigidbody within radius. REPEL pushes bodies away
/// from objTransform and ATTRACT pulls them toward it.
/// </summary>
[System.Serializable]
public class BlackHoleObject : MonoBehaviour
{
	public float radius;
	public float strength; 
	public bool useTorque;
	public float torqueStrength;
	public Transform objTransform;
	public Transform forceField;
	public Vector3 upVector; 
	public BlackHoleMode fMode;
	public bool useMassFactor;
	private Transform cameraTransform;
	
	/// <summary>
	/// Defaults are a radius of 8, a strength and torque strength of 10, world up as the torque
	/// reference, and repel mode.
	/// </summary>
	public BlackHoleObject ()
	{
		radius = 8;
		strength = 10f;
		useTorque = true;
		torqueStrength = 10f;
		upVector = new Vector3(0,1,0);
		fMode = BlackHoleMode.REPEL;
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		if(!objTransform)
			objTransform = transform;
		
		// This is read every frame by forceFieldLookAtCamera, so the Definitions singleton must
		// already have its main camera when Start runs.
		cameraTransform = Definitions.GetInstance().MainCamera().transform;
		
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		forceFieldLookAtCamera();
		switch(fMode)
		{
		case  BlackHoleMode.REPEL:
			doRepell();
			break;
		case BlackHoleMode.ATTRACT:
			doAttract();
			break;
		}
	}
	
	public virtual void forceFieldLookAtCamera ()
	{
		if(forceField)
			forceField.LookAt(cameraTransform.position,Vector3.up);
	}
	
	public virtual void doAttract ()
	{
		Collider[] outHit =null;
		var origin = objTransform.position;
		var objMask = 24849;
		outHit = Physics.OverlapSphere(origin,radius, objMask);
		
		// OverlapSphere returns colliders, not bodies, so a rigidbody with several colliders in
		// range is pushed once for each of them.
		for(int i = 0; i < outHit.Length; i++)
		{
			Rigidbody rb = outHit[i].attachedRigidbody;
			if(rb)
			{
				var point = rb.position;
				var dist = Vector3.Distance(origin, point);
				// Linear falloff from full strength at the centre to zero at the edge. For
				// example, radius 8 and distance 2 give (8-2)/8 = 0.75. The clamp matters because
				// a collider can overlap the sphere while the body's position lies outside it,
				// which would give a negative value.
				var spherePer = (radius-dist)/radius;
				spherePer = Mathf.Clamp(spherePer,0f,1f);
				// This is the unit direction from the centre to the body. For a body exactly at
				// the centre, Normalize yields a zero vector, so it gets no force.
				var hit = -objTransform.position + point;		
			
				hit.Normalize();				
				// With the mass factor, heavier bodies get a larger force, and the scale can
				// exceed 1.
				if(useMassFactor)
					spherePer*= rb.mass;
				
				// The negated direction pulls the body toward the origin. The force is applied at
				// the body's position.
				rb.AddForceAtPosition(-hit*strength*spherePer,point, ForceMode.Force);
				
				if(useTorque)
				{	
					// The cross product with upVector gives an axis perpendicular to the radial
					// direction, so bodies spin around the centre. It is zero when the body lies
					// straight along upVector.
					Vector3 torqueDir = Vector3.Cross(hit	,upVector);
					rb.AddTorque(-torqueDir*torqueStrength*spherePer,ForceMode.Force);
				}
			}
		}
	}
	
	public virtual void doRepell ()
	{
		Collider[] outHit =null;
		var origin = objTransform.position;
		var objMask = 24849;
		outHit = Physics.OverlapSphere(origin,radius, objMask);
		
		for(int i = 0; i < outHit.Length; i++)
		{
			Rigidbody rb = outHit[i].attachedRigidbody;
			if(rb)
			{
				var point = rb.position;
				var dist = Vector3.Distance(origin, point);
				var spherePer = (radius-dist)/radius;
				spherePer = Mathf.Clamp(spherePer,0f,1f);
				var hit = -objTransform.position + point;		
				hit.Normalize();				
				if(useMassFactor)
					spherePer*= rb.mass;
				
				// The positive direction pushes the body away from the centre.
				rb.AddForceAtPosition(hit*strength*spherePer,point, ForceMode.Force);
				
				if(useTorque)
				{	
					Vector3 torqueDir = Vector3.Cross(hit	,upVector);
					// The torque sign is the opposite of doAttract's, so repelled bodies spin the
					// other way.
					rb.AddTorque(torqueDir*torqueStrength*spherePer,ForceMode.Force);
				}
			}
		}
	}
}
