using UnityEngine;
using System.Collections;

//spawned new item for cookie cutter
//stick to game object as a complete dummy of the car
//when frog is in, spawn real car

[System.Serializable]
public class fjCarDummyActivation : MonoBehaviour {
	//corresponds to a frog interaction attached to an objects, activates it
	public fjCarDummyBody carDummy;
	public bool disableOnOculus = false;
	
	public fjCarDoorId doorID = fjCarDoorId.FRONT_RIGHT;
	
	public virtual void Start()
	{
		gameObject.tag = "FrogInteraction";
	}
	
	/// <summary>
	/// Only data holding a "frog" entry starts entry, and a dead or finished frog is ignored.
	/// </summary>
	public virtual void ActivateInteraction(Hashtable _data)
	{
		
		if(_data.Contains("frog"))
		{
			fjFrogData hostFrogData = _data["frog"] as fjFrogData;
			//found a frog, do stuff
			
			if(!hostFrogData.GetIsDoneFor() && !hostFrogData.HasBeenKilled()) if(carDummy != null) carDummy.EnterCar(hostFrogData, doorID); else Debug.Log("WARNING NO PLACEMENT ASSIGNED");
			
		}
	}
}
