/*
 * Destroys its game object delayTime seconds after starting; maxFloatTime is not read here.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class fjAutoRemove : MonoBehaviour {	
	public float	delayTime = 2f;
	public float	maxFloatTime=4f;

	IEnumerator Start(){
		yield return new WaitForSeconds(delayTime);
		Destroy( gameObject );
	}

}
