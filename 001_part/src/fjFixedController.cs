/*
 * Lets a player take control of an object that has fjFrogPlacement seats among its children.
 * ActivatePlayerControl takes a Hashtable with "frog" and "placement" entries, records the
 * placement and the frog's player number, and sets isControlled. While that flag is set, Update
 * calls SendInput each frame, which reads that player's axes and action button through the
 * fjButtonControls singleton and derives steer, accel and brake amounts. DeactivatePlayerControl
 * and ReleasePeople clear the flag and start ReleaseHold on the affected placements as coroutines
 * on this component.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class fjFixedController : MonoBehaviour
{
	public bool isControlled;

	protected fjFrogPlacement hostPlacement;

	/// <summary>
	/// Replaced by the frog's player number on activation; it stays 1 until then.
	/// </summary>
	public int playerNum = 1;

	protected bool checkPassengers;

	public bool flipSteering;

	protected bool isExploded;

	/// <summary>
	/// Placements are counted once, at start; checkPassengers is set only when there are at least
	/// two.
	/// </summary>
	public virtual void Start()
	{
		fjFrogPlacement[] componentsInChildren = gameObject.GetComponentsInChildren<fjFrogPlacement>();
		if (componentsInChildren.Length > 1)
		{
			checkPassengers = true;
		}
	}

	public virtual void Update()
	{
		if (checkPassengers)
		{
			bool anyOccupied = false;
			fjFrogPlacement[] componentsInChildren = gameObject.GetComponentsInChildren<fjFrogPlacement>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				fjFrogPlacement placement = componentsInChildren[i];
				if (placement.occupied)
				{
					anyOccupied = true;
				}
			}
		}
		if (isControlled)
		{
			SendInput();
		}
	}

	public virtual void ActivatePlayerControl(Hashtable _data)
	{
		fjFrogData frog = (fjFrogData)RuntimeServices.Coerce(_data["frog"], typeof(fjFrogData));
		hostPlacement = (fjFrogPlacement)RuntimeServices.Coerce(_data["placement"], typeof(fjFrogPlacement));
		isControlled = true;
		// From here on SendInput reads this player's input.
		playerNum = frog.playerNum;
	}

	public virtual void DeactivatePlayerControl(Hashtable _data)
	{
		fjFrogData frog = (fjFrogData)RuntimeServices.Coerce(_data["frog"], typeof(fjFrogData));
		hostPlacement = (fjFrogPlacement)RuntimeServices.Coerce(_data["placement"], typeof(fjFrogPlacement));
		DeactivateControls();
		// StartCoroutine_Auto runs the placement's ReleaseHold on this component, so the release
		// stops if this object is deactivated or destroyed.
		StartCoroutine_Auto(hostPlacement.ReleaseHold());
	}

	public virtual void DeactivateControls()
	{
		isControlled = false;
	}

	/// <summary>
	/// Starts ReleaseHold on every placement, occupied or not, and returns true if at least one was
	/// occupied, so two seats with one occupied return true; control is dropped either way.
	/// </summary>
	public virtual bool ReleasePeople()
	{
		bool result = false;
		fjFrogPlacement[] componentsInChildren = gameObject.GetComponentsInChildren<fjFrogPlacement>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			fjFrogPlacement placement = componentsInChildren[i];
			if (placement.occupied)
			{
				result = true;
			}
			StartCoroutine_Auto(placement.ReleaseHold());
		}
		DeactivateControls();
		return result;
	}

	public virtual void SendInput()
	{
		float horizontal = 0f;
		float vertical = 0f;
		float leftStickX = 0f;
		float leftStickY = 0f;
		float triggers = 0f;
		float rightStickY = 0f;
		horizontal = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Horizontal);
		vertical = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Vertical);
		leftStickX = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LStickHorizontal);
		leftStickY = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LStickVertical);
		// The right-stick vertical reading is negated here and clamped to -1..0 below, so brake
		// equals the raw reading when it is positive: raw 0.6 gives -0.6 and then brake 0.6, while
		// raw -0.4 gives brake 0.
		rightStickY = (-fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RStickVertical));
		triggers = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Triggers);
		horizontal = (flipSteering ? (-horizontal) : horizontal);
		bool button = fjButtonControls.GetInstance().GetAction1(playerNum);
		float steer = Mathf.Clamp(horizontal, -1f, 1f);
		float accel = Mathf.Clamp(triggers, 0f, 1f);
		float brake = -1f * Mathf.Clamp(rightStickY, -1f, 0f);
		// On the main keyboard one vertical axis drives both amounts: its positive half gives accel
		// and its negative half gives brake.
		if (fjButtonControls.GetInstance().IsMainKeyboard(playerNum))
		{
			accel = Mathf.Clamp(vertical, 0f, 1f);
			brake = -1f * Mathf.Clamp(vertical, -1f, 0f);
		}
	}
}
