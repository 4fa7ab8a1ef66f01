using UnityEngine;
using System;

/// <summary>
/// Holds references only. It has no behaviour.
/// </summary>
[System.Serializable]
public class fjEnvironmentSound : MonoBehaviour {

	
	public GameObject audioObject;
	
	public Transform sourceTransform;

	public Transform musicTransform;

	// Update is called once per frame
	public void Update () 
	{
		

	}
}
