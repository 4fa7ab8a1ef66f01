using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Seat that a single rider steers; input is read each frame only while isControlled is set.
/// </summary>
[Serializable]
public class fjFixedController : MonoBehaviour
{
	public bool isControlled;

	protected fjFrogPlacement hostPlacement;

	public int playerNum = 1;

	protected bool checkPassengers;

	public bool flipSteering;

	protected bool isExploded;

	public virtual void Start()
	{
		fjFrogPlacement[] componentsInChildren = gameObject.GetComponentsInChildren<fjFrogPlacement>();
		// Passenger checking is switched on only when more than one placement sits under this
		// object.
		if (componentsInChildren.Length > 1)
		{
			checkPassengers = true;
		}
	}

	public virtual void Update()
	{
		// The occupancy scan runs every frame but its result is not used anywhere in this class.
		if (checkPassengers)
		{
			bool flag = false;
			fjFrogPlacement[] componentsInChildren = gameObject.GetComponentsInChildren<fjFrogPlacement>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				fjFrogPlacement fjFrogPlacement = componentsInChildren[i];
				if (fjFrogPlacement.occupied)
				{
					flag = true;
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
		fjFrogData fjFrogData = (fjFrogData)RuntimeServices.Coerce(_data["frog"], typeof(fjFrogData));
		hostPlacement = (fjFrogPlacement)RuntimeServices.Coerce(_data["placement"], typeof(fjFrogPlacement));
		isControlled = true;
		// The rider's player number picks which controller SendInput reads from.
		playerNum = fjFrogData.playerNum;
	}

	public virtual void DeactivatePlayerControl(Hashtable _data)
	{
		fjFrogData fjFrogData = (fjFrogData)RuntimeServices.Coerce(_data["frog"], typeof(fjFrogData));
		hostPlacement = (fjFrogPlacement)RuntimeServices.Coerce(_data["placement"], typeof(fjFrogPlacement));
		DeactivateControls();
		StartCoroutine_Auto(hostPlacement.ReleaseHold());
	}

	public virtual void DeactivateControls()
	{
		isControlled = false;
	}

	public virtual bool ReleasePeople()
	{
		// Returns true if at least one placement was occupied; every placement is released either
		// way.
		bool result = false;
		fjFrogPlacement[] componentsInChildren = gameObject.GetComponentsInChildren<fjFrogPlacement>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			fjFrogPlacement fjFrogPlacement = componentsInChildren[i];
			if (fjFrogPlacement.occupied)
			{
				result = true;
			}
			StartCoroutine_Auto(fjFrogPlacement.ReleaseHold());
		}
		DeactivateControls();
		return result;
	}

	public virtual void SendInput()
	{
		float num = 0f;
		float axis = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float axis2 = 0f;
		float num4 = 0f;
		num = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Horizontal);
		axis = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Vertical);
		num2 = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LStickHorizontal);
		num3 = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LStickVertical);
		// Right stick vertical is negated so that pushing the stick one way reads as positive for
		// the clamp below.
		num4 = (0f - fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RStickVertical));
		axis2 = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Triggers);
		num = (flipSteering ? (0f - num) : num);
		bool button = fjButtonControls.GetInstance().GetAction1(playerNum);
		float num5 = Mathf.Clamp(num, -1f, 1f);
		float num6 = Mathf.Clamp(axis2, 0f, 1f);
		// Keeps only the negative half of the flipped stick and turns it positive, giving a 0 to 1
		// amount.
		float num7 = -1f * Mathf.Clamp(num4, -1f, 0f);
		// On the main keyboard one vertical axis drives both amounts: its positive half gives num6
		// and its negative half gives num7.
		if (fjButtonControls.GetInstance().IsMainKeyboard(playerNum))
		{
			num6 = Mathf.Clamp(axis, 0f, 1f);
			num7 = -1f * Mathf.Clamp(axis, -1f, 0f);
		}
	}
}
