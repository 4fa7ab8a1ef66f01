/*
 * Seat marker that links a door id to a placement slot and seats a player who interacts with it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class fjCarSeatPlacement : MonoBehaviour {
	//corresponds to a frog interaction attached to an objects, activates it
	public fjFrogPlacement placementSlot;
	public bool triggerOnActive = true;
	public bool disableOnOculus = false;
	
	public fjCarDoorId doorID = fjCarDoorId.FRONT_RIGHT;
	
	
	public virtual void Start()
	{
		gameObject.tag = "FrogInteraction";
	}
	
	public virtual void Update()
	{
		// The collider becomes a trigger while the slot is occupied and turns solid again when it
		// empties; this needs a collider on this object.
		if(placementSlot != null && triggerOnActive)
			collider.isTrigger = placementSlot.occupied?true:false;
	}
	
	public virtual void ActivateInteraction(Hashtable _data)
	{
		// Only interactions that carry a "frog" entry, from a player who is not done for or
		// killed, start a hold; EnterFrog uses doorID to choose the starting seat.
		if(_data.Contains("frog"))
		{
			fjFrogData hostFrogData = _data["frog"] as fjFrogData;
			//found a frog, do stuff
			
			if(!hostFrogData.GetIsDoneFor() && !hostFrogData.HasBeenKilled()) if(placementSlot != null) placementSlot.StartHold(hostFrogData); else Debug.Log("WARNING NO PLACEMENT ASSIGNED");
			
		}
	}
}
