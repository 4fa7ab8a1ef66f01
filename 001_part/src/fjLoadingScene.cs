/*
 * Keeps the loading screen up for at least two seconds from Start, including four end-of-frame
 * waits, then tells SceneNavigator that loading is complete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class fjLoadingScene : MonoBehaviour {

	public IEnumerator Start () {

		float startTime = Time.time;
		
		string scene = PlayerPrefs.GetString("NextScene","navigation");

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();


		float pastTime = Time.time - startTime;
		// If the four frames took 0.5 s, this waits another 1.5 s; past two seconds it continues
		// at once.
		if(pastTime < 2)
			yield return new WaitForSeconds(2 - pastTime);

		SceneNavigator.GetInstance().loadingSceneComplete();

	}

	public virtual void Main () {
	}
}
