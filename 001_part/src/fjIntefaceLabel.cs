/*
 * Runs one on-screen action label: a text and a button letter that slide in with iTween and report
 * presses. StartLabel fills it in, ShowLabel moves it in, and ActivateLabel arms it. CheckInput
 * then turns a mouse click or the mapped controller button into true. CloseLabel, or an
 * already-open toilet for the buytoilet action, retires the label by moving it off and making the
 * other calls return early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class fjIntefaceLabel : MonoBehaviour {

	public TextDisplay ouyaButton;
	public TextDisplay buttonDisplay;
	public string buttonAction = "";
	
	public string buttonLabel = "a";

	protected bool labelActive;

	protected float outX;
	protected float inX;

	protected bool isHanging;

	public bool isButton;

	bool notInUse;

	public virtual void Awake()
	{
		// The label sits at x = -10 when shown and is parked at x = 5 when removed.
		inX = -10;
		outX = inX + 15;
	}

	public virtual void RemoveLabel( bool immediate)
	{
		// Only the immediate case moves the label; without it the call changes nothing.
		if(immediate)
		{
			transform.localPosition = new Vector3( outX,transform.localPosition.y, transform.localPosition.z);
			isButton = false;
		}
	}

	public virtual void SetInUse(bool anim)
	{
		notInUse = false;
		if(anim)
			ShowLabel(0);
	}

	public virtual void updatePosition()
	{
		if(notInUse) return;
		if(isButton)
		{
			float nX = inX;
			// An active label sits one unit further left, at -11.
			if(labelActive)
				nX -= 1;
			transform.localPosition = new Vector3( nX ,transform.localPosition.y, transform.localPosition.z);
		}
	}

	public virtual void ShowLabel (float del) {
		if(notInUse) return;
		float nX = inX;
		if(labelActive)
			nX -= 1;
		iTween.MoveTo(gameObject,iTween.Hash("x",nX ,"time", 0.4f, "delay", del, "islocal",true));
		isButton = true;
	}


	public virtual void ActivateLabel()
	{
		if(notInUse) return;
		if(isButton)
		{
			ouyaButton.DrawText(buttonLabel);
			labelActive = true;
		}
	}
	
	public virtual void DeActivateLabel()
	{
		ouyaButton.DrawText("");
		labelActive = false;
	}

	public virtual void StopHanging(string label)
	{
		buttonDisplay.DrawText(label);
		isHanging = false;
	}

	public virtual IEnumerator MakeHang()
	{
		isHanging = true;
		int numDots = 3;
		buttonDisplay.DrawText("...");
		while(isHanging)
		{
			if(isHanging)
			{
				string st = string.Empty;
				// The dots grow from 3 to 9, then restart at 1, redrawn every quarter second until
				// StopHanging clears isHanging.
				for(int i = 0 ; i < numDots; i++)
					st += ".";
				numDots++;
				if(numDots > 9)
					numDots = 1;
				buttonDisplay.DrawText(st);
			}
			yield return new WaitForSeconds(0.25f);
		}
	}

	public virtual void CloseLabel()
	{
		notInUse = true;
		RemoveLabel(true);
	}
	
	public virtual void StartLabel(string label, string button, string _buttonAction) 
	{
		buttonAction = _buttonAction;
		buttonDisplay.DrawText(label);
		buttonLabel = button;
		ouyaButton.DrawText(buttonLabel);
		// For buytoilet, a toiletOpen preference of "true" retires the label at once; otherwise
		// the dots animate until StopHanging. Other actions skip both steps.
		if(_buttonAction == "buytoilet")
			if(PlayerPrefs.GetString("toiletOpen", "false") == "true")
			{
				notInUse = true;
				RemoveLabel(true);
			}
			else
				StartCoroutine(MakeHang());
	}

	public bool overrideInput = false;
	
	public virtual void OnMouseDown () {
		// A mouse click counts as a press at the next CheckInput.
		overrideInput = true;
	}
	
	public virtual bool CheckInput()
	{
		// The early returns skip clearing overrideInput, so a click made while the label is
		// inactive is still counted once it is activated.
		if(notInUse) return false;
		if(!labelActive) return false;
		bool actionActivated = overrideInput;
		overrideInput = false;
		// Letters map to controls as a to action 1, b to action 3, c to action 4 and d to action
		// 2; any other letter responds only to the mouse.
		switch(buttonLabel)
		{
		case "a" :
			if(fjButtonControls.GetInstance().GetAction1Down()) 
				actionActivated = true;
			break;
		case "b" :
			if(fjButtonControls.GetInstance().GetAction3Down()) 
				actionActivated = true;
			break;
		case "c" :
			if(fjButtonControls.GetInstance().GetAction4Down()) 
				actionActivated = true;
			break;
		case "d" :
			if(fjButtonControls.GetInstance().GetAction2Down()) 
				actionActivated = true;
			break;
		}
		return actionActivated;

	}

	public virtual void Main () {
	}
}
