using UnityEngine;
using System.Collections;


[System.Serializable]
public class fjCarDoor : MonoBehaviour {
	//containss a door object, stops controllable, activates on button
	protected HingeJoint hinge;
	
	//accomodates doors
	protected float storedMin;
	protected float storedMax;
	
	public bool hasStartedDoor = false;
	
	public virtual void Start()
	{	
		StartDoor();
	}
	
	/// <summary>
	/// Locks the hinge at 0 while the car is driven and stores the original limits. The
	/// hasStartedDoor flag makes calls from Start and EnterFrog run this only once.
	/// </summary>
	public virtual void StartDoor()
	{
		
		if(hasStartedDoor) return;
		hasStartedDoor = true;
		
		hinge = (HingeJoint)GetComponent("HingeJoint");
		
		if(hinge)//hinge cannot move on car
		{
			JointLimits jt = hinge.limits;
			storedMin = jt.min;
			storedMax = jt.max;
			
			jt.min = 0;
			jt.max = 0;
			hinge.limits = jt;
		}
		
	}
	
	public virtual IEnumerator ActivatePlayerControl(Hashtable _data)
	{
	
		fjFrogData hostFrog = _data["frog"] as fjFrogData;
		fjFrogPlacement hostPlacement = _data["placement"] as fjFrogPlacement;
		int playerNum = hostFrog.playerNum;
		
		//wait for key frame
		yield return new WaitForFixedUpdate(); 
		
		if(!gameObject.GetComponent<Rigidbody>()) yield break;
		
		if(hinge)
		{
			JointLimits jt = hinge.limits;
			jt.min = storedMin;
			jt.max = storedMax;
			hinge.limits = jt;
		}

		//i dunno why, but sometimes doors snap back on activation. when activated from out of the car, rotate so it comes back to neutral position
		gameObject.GetComponent<Rigidbody>().rotation *= Quaternion.AngleAxis(((storedMax + storedMin)*0.7f), transform.up);
	}
	
	public virtual void DeactivatePlayerControl(Hashtable _data)
	{
                        
		fjFrogData hostFrog = _data["frog"] as fjFrogData;
		fjFrogPlacement hostPlacement = _data["placement"] as fjFrogPlacement;
		

		if(hinge)
		{
			if(!gameObject.GetComponent<Rigidbody>()) return;
			// A larger 0.9 turn of the limit sum, so with a range of 0 to 90 the door swings 81
			// degrees.
			gameObject.GetComponent<Rigidbody>().rotation *= Quaternion.AngleAxis(((storedMax + storedMin)*0.9f), transform.up);
		}
	}
}
