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
	/// Only logs a warning when a live player interacts and boatDummy is null; there is no other
	/// effect.
	/// </summary>
	public void ActivateInteraction(Hashtable _data){
		if(_data.Contains("frog")){
			fjFrogData d=_data["frog"] as fjFrogData;
			if(!d.GetIsDoneFor() && !d.HasBeenKilled()){
				
				if(boatDummy!=null)return;
				Debug.Log("WARNING NO PLACEMENT ASSIGNED");
				
			}
		}
		
		
	}
	
}
