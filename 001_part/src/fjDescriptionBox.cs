/*
 * Drives one shared description panel that slides in from the left. Start hides it one frame late,
 * while UpdateMessage hides it, redraws title and description, waits a frame, then eases it to
 * localX with iTween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class fjDescriptionBox : MonoBehaviour {

	public float localX;

	public TextDisplay title;
	public TextDisplay description;

	public bool onDisplay;


	[System.NonSerialized]
	static fjDescriptionBox instance;
	public static fjDescriptionBox GetInstance()
	{ 
		if(!instance)
			instance = (fjDescriptionBox)FindObjectOfType(typeof(fjDescriptionBox));
		return instance; 
	}

	public IEnumerator Start() {
		localX = 5.75f;
		yield return new WaitForEndOfFrame();
		hideMe();
	}
	
	public virtual void hideMe(){
		// Stopping any running tween first keeps a slide-in still in progress from pulling the
		// panel back on screen.
		iTween.Stop(gameObject,false);
		onDisplay = false;
		// Parks the panel 25 units left of its shown spot: 5.75 - 25 = -19.25.
		transform.localPosition = new Vector3( localX - 25 ,transform.localPosition.y, transform.localPosition.z);
	}
	
	public IEnumerator UpdateMessage(string _title , string _description) {
		hideMe();
		title.DrawText(_title);
		description.DrawText(_description);
		yield return new WaitForEndOfFrame();
		iTween.MoveTo(gameObject,iTween.Hash("x",localX ,"time", 0.7f,"islocal",true,"easetype", "easeOutElastic"));
	}

	public virtual void Main () {
	}
}
