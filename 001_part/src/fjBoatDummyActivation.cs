using System.Collections;
using UnityEngine;

public class fjBoatDummyActivation : MonoBehaviour {

	
	public fjBoatDummyBody boatDummy;
		public bool disableOnOculus=false;
	
	
	
	// Use this for initialization
	void Start () {
		gameObject.tag="FrogInteraction";	
		
	}
	
	
	/// <summary>
	/// A live player activates the parked boat; without a boatDummy only a warning is logged.
	/// </summary>
	public void ActivateInteraction(Hashtable _data){
		if(_data.Contains("frog")){
			fjFrogData d=_data["frog"] as fjFrogData;
			if(!d.GetIsDoneFor() && !d.HasBeenKilled()){
				
				if(boatDummy!=null)boatDummy.ActivateBoat();
				else Debug.Log("WARNING NO PLACEMENT ASSIGNED");
				
			}
		}
		
		
	}
	
}
