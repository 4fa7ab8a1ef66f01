/*
 * Loads the navigation scene directly, without going through the loading scene, three seconds
 * after Start launches the GoSwindon coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GoMainScene : MonoBehaviour {


	public virtual void Start()
	{
		StartCoroutine(GoSwindon());
	}
	
	public virtual IEnumerator GoSwindon()
	{
		yield return new WaitForSeconds(3);
		Application.LoadLevel("navigation");
	}
	
	public virtual void Main () {
	}
}
