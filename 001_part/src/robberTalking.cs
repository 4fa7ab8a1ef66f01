/*
 * Keeps a camera reference and speech fields for a talking character; OnDisable clears isTalking,
 * and the other methods have empty bodies.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class robberTalking : MonoBehaviour {
	
	public Camera trackCamera;
	protected int currentSpeach;
	protected ArrayList speach;
	protected bool isTalking;

	public virtual void Start () {
	}
	
	public virtual void OnDisable()
	{
		isTalking = false;
	}

	public virtual void startSpeech()
	{
	
	}
		
	public virtual void Main () {
	}
}
