/*
 * Trigger volume that sends ActivateTransition to target, without requiring a receiver, when a
 * player enters it. A player is either a collider tagged PlayerController or a ragdoll limb whose
 * IsPlayer() is true. With isOneShot, which defaults to true, the first dispatch latches
 * isDispatched and later entries are ignored.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[Serializable]
public class fjDispatchActivationTrigger : MonoBehaviour
{
	public GameObject target;
	public bool isOneShot;
	protected bool isDispatched;
	
	public fjDispatchActivationTrigger()
	{
		this.isOneShot = true;
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (isDispatched)
		{
			return;
		}
		if (other.gameObject.tag == "PlayerController")
		{
			Debug.Log("dispatch");
			this.target.SendMessage("ActivateTransition", SendMessageOptions.DontRequireReceiver);
			if (isOneShot)
			{
				isDispatched = true;
			}
		}
		else
		{
			fjRagdollLimbUnit limb = other.gameObject.GetComponent<fjRagdollLimbUnit>();
			if (limb && limb.IsPlayer())
			{
				Debug.Log("dispatch");
				this.target.SendMessage("ActivateTransition", SendMessageOptions.DontRequireReceiver);
				if (isOneShot)
				{
					isDispatched = true;
				}
			}
		}
	}
}
