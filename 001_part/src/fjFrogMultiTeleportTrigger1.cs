/*
 * When a player frog enters the trigger, or an NPC frog when allowNPCAccess is set, this waits
 * delayAction seconds and starts fjFrogPlacement.StartHold on a target picked at random, passing
 * isImmediate along. inUse turns away other entries while the delay runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RootMotion.FinalIK;

//=======================================================================================
public class fjFrogMultiTeleportTrigger1 : MonoBehaviour
{
	public fjFrogPlacement[] targets;
	public bool allowNPCAccess=false;
	public bool isImmediate = false;
	public float delayAction = 0;
	protected bool inUse = false;
	
	//===================================================================================
	public virtual IEnumerator OnTriggerEnter(Collider other)
	{
		if(!inUse)
		{
			if(fjScan.IsPlayerFrog(other.gameObject) || (allowNPCAccess && fjScan.IsNPCFrog(other.gameObject)))
			{
				inUse = true;
				fjFrogData data = fjScan.GetFrogData(other.gameObject);
				if(delayAction > 0)
					yield return new WaitForSeconds(delayAction);
				// The integer Random.Range excludes its upper bound, so i runs from 0 to
				// targets.Length-1, and targets needs at least one entry.
				int i = Random.Range(0,targets.Length);
				fjFrogPlacement fp = targets[i];
				StartCoroutine(fp.StartHold(data,isImmediate));
				inUse = false;
			}
		}
	}
}
