/*
 * Raises the animator's "ready" bool once delay seconds pass after GetReady starts; calling Reset
 * during that wait clears isWaiting, so the pending coroutine sets nothing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class fjActivateAnimatedCamera : MonoBehaviour {
	
	
	public Animator animator;
	public float delay;
	protected bool isWaiting;
	
	
	public IEnumerator GetReady() {
		if(!animator) animator = gameObject.GetComponent< Animator >();
		isWaiting = true;
		yield return new WaitForSeconds(delay);
		if(isWaiting){
			animator.SetBool("ready", true);	
		}
		isWaiting = false;
	}
	
	public void Reset () {
		if(!animator) animator = gameObject.GetComponent< Animator >();
		isWaiting = false;
		animator.SetBool( "ready", false);
	}
}
