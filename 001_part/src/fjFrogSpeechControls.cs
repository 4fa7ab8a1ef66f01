/*
 * Empty behaviour: Start, Update and Main have no code.
 */
using System;
using UnityEngine;

[Serializable]
public class fjFrogSpeechControls : MonoBehaviour
{
	public virtual void Start()
	{

	}
	
	public virtual void Update()
	{
		
	}
	
	public virtual void Main ()
	{
		
	}
}
