/*
 * Moves a frog from this placement to a target placement. ActivatePlayerControl closes the door,
 * waits 2.5 seconds and reopens it. It then releases the frog from its current hold and starts a
 * hold on target with the same frog. DeactivatePlayerControl only releases the hold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class fjTeleportPortaloo : MonoBehaviour
{
	protected bool isControlled;

	public fjAutoDoorTrigger  autoDoor;

	public fjFrogPlacement target;

	protected int nextCostume;
	public virtual void Start()
	{
	}

	public  virtual IEnumerator ActivatePlayerControl(Hashtable _data)
	{
		Debug.Log("close the door after a couple of seconds");
		
		fjFrogData hostFrog = (fjFrogData)_data["frog"];
		fjFrogPlacement hostPlacement = null;		
		hostPlacement = (fjFrogPlacement)_data["placement"];
		
		
		isControlled = true;
		int playerNum = hostFrog.playerNum;

		autoDoor.SetEnabled(false);
		
		yield return new WaitForSeconds(2.5f);
		
		autoDoor.SetEnabled(true);

		// The release and the target hold start as separate coroutines in the same frame.
		StartCoroutine(hostPlacement.ReleaseHold());

		StartCoroutine(target.StartHold(hostFrog, true));
		
	}

	public virtual void  DeactivatePlayerControl(Hashtable _data)
	{
		fjFrogData hostFrog = (fjFrogData)_data["frog"];
		fjFrogPlacement hostPlacement = null;		
		hostPlacement = (fjFrogPlacement)_data["placement"];
		StartCoroutine(hostPlacement.ReleaseHold());
		isControlled = false;
	}
	
	public virtual void Main ()
	{
		
	}
}
