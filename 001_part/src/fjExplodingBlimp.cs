/*
 * Spawns the explosion prefab at explosionPos when started. At the end of that frame, it sends
 * Explode to each listed mesh body and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fjExplodingBlimp : MonoBehaviour 
{
	public Transform explosionPos;
	public GameObject explosion;
	public GameObject[] meshExplosionBodies;
	// Use this for initialization
	IEnumerator Start () {
		GameObject expl = (GameObject)Instantiate( explosion, explosionPos.position, explosionPos.rotation );
		yield return new  WaitForEndOfFrame();
		for ( int iExpl=0; iExpl <meshExplosionBodies.Length; iExpl++ ){
			Debug.Log( "send message to explode" );
			// Uses the default SendMessage option, so a body with no Explode receiver logs an
			// error.
			meshExplosionBodies[ iExpl ].SendMessage( "Explode" );
			Destroy( meshExplosionBodies[ iExpl ] );
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
