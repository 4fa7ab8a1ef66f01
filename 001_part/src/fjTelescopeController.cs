/*
 * Lets a player aim a telescope: a turret that turns, an elevation part that tilts and a camera
 * that zooms. Start records the camera's field of view and the turret's and elevation's local
 * angles as the rest pose. ActivatePlayerControl, taking a Hashtable with "frog" and "placement"
 * entries, sets isControlled and the player number; while the flag is set, Update calls SendInput
 * each frame, which reads that player's axes from the fjButtonControls singleton. SendInput zooms
 * with the left stick's vertical axis and adds turret and elevation offsets, each clamped to its
 * configured limits, on top of the rest pose. DeactivatePlayerControl and ReleasePeople clear the
 * flag and start ReleaseHold on the placements.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class fjTelescopeController : MonoBehaviour
{
	public bool isControlled;

	protected fjFrogPlacement hostPlacement;

	public int playerNum = 1;

	protected bool checkPassengers;

	public bool flipSteering;

	public Transform turret;

	public Transform elevation;

	public Camera teleScope;

	/// <summary>
	/// Symmetric limit, in degrees, on the turret's offset from its start angle; 30 allows -30 to
	/// 30.
	/// </summary>
	public float rotationRange = 30f;

	/// <summary>
	/// Bounds on the elevation offset from startElevation, not on the absolute angle.
	/// </summary>
	public float minElevation = -30f;

	public float maxElevation = 30f;

	/// <summary>
	/// Together with maxFov, bounds the camera's field of view after each zoom step.
	/// </summary>
	public float minFov = 10f;

	public float maxFov = 30f;

	protected float startTurretRotation;

	/// <summary>
	/// These offsets accumulate across frames and are clamped every frame; the transforms are then
	/// set to start angle plus offset rather than turned step by step, so repeated input cannot
	/// push them past the limits.
	/// </summary>
	protected float displaceRotation;

	protected float displaceElevation;

	protected float startElevation;

	protected float startZoom = 20f;

	protected bool isExploded;

	public virtual void Start()
	{
		fjFrogPlacement[] componentsInChildren = gameObject.GetComponentsInChildren<fjFrogPlacement>();
		if (componentsInChildren.Length > 1)
		{
			checkPassengers = true;
		}
		SetUpTelescope();
	}

	/// <summary>
	/// Needs teleScope, turret and elevation assigned, and must run before the first SendInput.
	/// localEulerAngles returns angles in 0 to 360, so a tilt of -10 is stored as 350; adding the
	/// offset still gives the intended rotation.
	/// </summary>
	public virtual void SetUpTelescope()
	{
		startZoom = teleScope.fieldOfView;
		startTurretRotation = turret.localEulerAngles.y;
		startElevation = elevation.localEulerAngles.x;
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
		playerNum = frog.playerNum;
	}

	public virtual void DeactivatePlayerControl(Hashtable _data)
	{
		fjFrogData frog = (fjFrogData)RuntimeServices.Coerce(_data["frog"], typeof(fjFrogData));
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
		rightStickY = (-fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RStickVertical));
		triggers = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Triggers);
		// flipSteering reverses the turret's turning direction, because horizontal feeds
		// displaceRotation below.
		horizontal = (flipSteering ? (-horizontal) : horizontal);
		bool button = fjButtonControls.GetInstance().GetAction1(playerNum);
		float steer = Mathf.Clamp(horizontal, -1f, 1f);
		float accel = Mathf.Clamp(triggers, 0f, 1f);
		float brake = -1f * Mathf.Clamp(rightStickY, -1f, 0f);
		if (fjButtonControls.GetInstance().IsMainKeyboard(playerNum))
		{
			accel = Mathf.Clamp(vertical, 0f, 1f);
			brake = -1f * Mathf.Clamp(vertical, -1f, 0f);
		}
		// Full stick deflection changes the field of view by 10 degrees per second, and positive
		// input narrows it: fov 20, stick 1 and deltaTime 0.02 give 19.8, then clamped to
		// minFov..maxFov.
		float fov = teleScope.fieldOfView - leftStickY * Time.deltaTime * 10f;
		teleScope.fieldOfView = ((fov < minFov) ? minFov : ((!(fov > maxFov)) ? fov : maxFov));
		// Turns at up to 10 degrees per second: full right input over 0.5 seconds adds 5 degrees,
		// with the total held within ±rotationRange.
		displaceRotation += horizontal * Time.deltaTime * 10f;
		displaceRotation = ((displaceRotation < -rotationRange) ? (-rotationRange) : ((!(displaceRotation > rotationRange)) ? displaceRotation : rotationRange));
		float y = startTurretRotation + displaceRotation;
		Vector3 turretAngles = turret.localEulerAngles;
		float x;
		Vector3 elevationAngles;
		turretAngles.y = y;
		turret.localEulerAngles = turretAngles;
		// Tilts at the same rate of 10 degrees per second from the vertical axis, with the offset
		// held between minElevation and maxElevation.
		displaceElevation += vertical * Time.deltaTime * 10f;
		displaceElevation = ((displaceElevation < minElevation) ? minElevation : ((!(displaceElevation > maxElevation)) ? displaceElevation : maxElevation));
		x = startElevation + displaceElevation;
		elevationAngles = elevation.localEulerAngles;
		elevationAngles.x = x;
		elevation.localEulerAngles = elevationAngles;
	}
}
