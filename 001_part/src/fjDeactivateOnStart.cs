/*
 * Deactivates its own GameObject as soon as the component's Start runs.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[Serializable]
public class fjDeactivateOnStart : MonoBehaviour
{
	public fjDeactivateOnStart()
	{
	}
	
	public virtual void Start()
	{
		this.gameObject.SetActive(false);
	}
}
