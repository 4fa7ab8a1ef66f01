/*
 * Component holding a serialized hand choice that defaults to LEFT; its Start does nothing.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[Serializable]
public class fjFocusIKLocation : MonoBehaviour
{
	public fjHand attraction;
	
	public fjFocusIKLocation()
	{
		this.attraction = fjHand.LEFT;
	}
	
	public virtual void Start()
	{
	}
}
