/*
 * Forwards a frog to a placement slot. Start tags the object "FrogInteraction".
 * ActivateInteraction reads the Hashtable's "frog" entry and starts the slot's hold for a frog
 * that is neither done for nor killed.
 */
using UnityEngine;
using System.Collections;
using RootMotion.FinalIK;

//=======================================================================================
public class fjFrogSelectPlacement : MonoBehaviour
{
	public fjFrogPlacement placementSlot;
	public bool disableOnOculus;

	//===================================================================================
	public virtual void Start()
	{
		gameObject.tag = "FrogInteraction";
	}
	//===================================================================================
	public virtual void ActivateInteraction(Hashtable _data)
	{
		if(_data.Contains("frog"))
		{
			fjFrogData frog_data = _data["frog"] as fjFrogData;
			if(!frog_data.GetIsDoneFor() && !frog_data.HasBeenKilled())
				if(placementSlot != null)
					placementSlot.StartHold(frog_data);
				else
					Debug.Log("WARNING NO PLACEMENT ASSIGNED");
				
		}
	}

}
