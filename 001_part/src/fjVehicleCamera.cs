/*
 * Places a third-person camera behind a frog each frame, steering yaw and pitch from that frog's
 * player's right stick and pulling in on the trigger or left bumper. StartFrog has to run before
 * the per-frame code, since only it sets afCam. It also finds the Camera and fjFrogData and seeds
 * the orbit angles. When useLateUpdate is set, LateUpdate decides from the frog, fjCameraManager
 * and the fjAmazingFrogCamera flags whether the Camera renders, then calculateProjection computes
 * the pose. The pose is an orbit around lookAtTransform, shortened by a wall raycast, and may then
 * be replaced by the headset eye, a given transform or the head.
 */
using System;
using UnityEngine;

[Serializable]
public class fjVehicleCamera : MonoBehaviour
{
	private Vector3 targetPosition;

	public Transform lookAtTransform;

	protected float zoomFactor;

	public LayerMask cameraWallLayers;

	public bool useInvert;

	public float startUpRot;

	public float startTilt;

	protected bool useRightShoulder;

	protected float viewUpRot;

	protected float viewXRot;

	protected float viewDist;

	protected Vector3 viewVectorDefault;

	protected float xtraCamHeight;

	protected Vector3 cameraOffset;

	protected Vector3 trackPosition;

	protected Camera myCamera;

	public bool useLateUpdate;

	public fjFrogData frogData;

	public float scaleFactor;

	protected fjAmazingFrogCamera afCam;

	protected bool fixedToHead;

	protected bool replaceCameraTranform;

	protected Transform replaceTransform;

	public bool overriden;

	public fjVehicleCamera()
	{
		useInvert = true;
		startUpRot = 55f;
		startTilt = 15f;
		useRightShoulder = true;
		viewUpRot = 55f;
		viewDist = 10f;
		viewVectorDefault = new Vector3(0f, 0f, 1f);
		cameraOffset = new Vector3(0f, 0f, 0f);
		scaleFactor = 1f;
	}

	public virtual void StartFrog()
	{
		afCam = gameObject.GetComponent<fjAmazingFrogCamera>();
		if (!afCam)
		{
			afCam = gameObject.AddComponent<fjAmazingFrogCamera>();
		}
		if (!myCamera)
		{
			myCamera = gameObject.GetComponent<Camera>();
		}
		if (!frogData)
		{
			// If no frog is assigned, ScanUpwardForFrogData is tried from this transform. The
			// result may stay null, and calculateProjection then uses player 1 with input on.
			frogData = fjFrogData.ScanUpwardForFrogData(transform);
		}
		if (frogData && frogData.useSunshine)
		{
			// SendMessage calls AddSunshine on every component of this GameObject that defines it.
			gameObject.SendMessage("AddSunshine");
		}
		viewUpRot = startUpRot;
		viewXRot = startTilt;
	}

	public virtual void calculateProjection()
	{
		if (!lookAtTransform)
		{
			return;
		}
		int playerNum = 1;
		bool interactionOn = true;
		if (frogData)
		{
			playerNum = frogData.playerNum;
			interactionOn = frogData.interactionEnabled;
		}
		float lookX = 0f;
		float lookY = 0f;
		float aim = 0f;
		float zoom = 0f;
		bool bumperHeld = false;
		if (interactionOn)
		{
			lookX = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Horizontal2);
			lookY = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Vertical2);
			zoom = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Trigger);
			bumperHeld = fjButtonControls.GetInstance().LeftBumper(playerNum);
			// aim is 1 only while the trigger is at least half pressed and the bumper is held. The
			// bumper alone forces zoom to 1 below, and the trigger alone gives a partial zoom
			// equal to its axis value.
			if (!(zoom < 0.5f) && bumperHeld)
			{
				aim = 1f;
			}
			if (bumperHeld)
			{
				zoom = 1f;
			}
			useInvert = PlayerPrefs.GetInt("useInvert") == 1;
			if (useInvert)
			{
				lookY = -lookY;
			}
		}
		if (frogData && frogData.IsLocked())
		{
			aim = 0f;
		}
		// The shoulder offset is 0.6 to the right of lookAtTransform, or 0.4 while aiming. It is
		// used only while the bumper is held, and then doubled to 1.2 or 0.8.
		float shoulderDist = 0.6f - aim * 0.2f;
		Vector3 shoulderOffset = (!useRightShoulder) ? (-shoulderDist * lookAtTransform.right) : (shoulderDist * lookAtTransform.right);
		if (frogData && frogData.IsLocked())
		{
			zoom = 0f;
		}
		if (afCam.isOculusCam() && frogData)
		{
			frogData.useCameraBlend = false;
		}
		// The offset moves toward its goal at 5 units per second, so entering or leaving the
		// shoulder view slides rather than jumps.
		cameraOffset = (bumperHeld ? Vector3.MoveTowards(cameraOffset, shoulderOffset * 2f, 5f * Time.deltaTime) : Vector3.MoveTowards(cameraOffset, new Vector3(0f, 0f, 0f), 5f * Time.deltaTime));
		trackPosition = lookAtTransform.position + cameraOffset;
		viewVectorDefault = new Vector3(0f, 0f, 1f);
		// The pitch range depends on zoom. Unzoomed, pitch turns 50 degrees per second and is held
		// to -65..50. Zoomed, it turns 40 degrees per second (30 when aiming) and may reach ±89.
		if (zoom == 0f)
		{
			viewXRot -= 50f * lookY * Time.deltaTime;
			viewXRot = Mathf.Clamp(viewXRot, -65f, 50f);
		}
		else
		{
			viewXRot -= (40f - aim * 10f) * lookY * Time.deltaTime;
			viewXRot = Mathf.Clamp(viewXRot, -89f, 89f);
		}
		if (afCam.isOculusCam())
		{
			viewXRot = 0f;
		}
		Vector3 viewDir = viewVectorDefault;
		Quaternion pitch = default(Quaternion);
		Quaternion yaw = default(Quaternion);
		// Example distances: unzoomed 9; bumper alone (zoom 1, aim 0) 9 × 0.3 = 2.7; bumper with
		// trigger (aim 1) 2.5 × 0.3 = 0.75. Each is then multiplied by scaleFactor.
		viewDist = (9f - aim * 6.5f) * (1f - zoom * 0.7f);
		if (zoom != 0f)
		{
			viewUpRot += (80f - aim * 30f) * lookX * Time.deltaTime;
		}
		else
		{
			viewUpRot += 100f * lookX * Time.deltaTime;
		}
		yaw = Quaternion.AngleAxis(viewUpRot, new Vector3(0f, 1f, 0f));
		pitch = Quaternion.AngleAxis(viewXRot, new Vector3(1f, 0f, 0f));
		viewDir = pitch * viewDir;
		viewDir = yaw * viewDir;
		viewDist *= scaleFactor;
		targetPosition = trackPosition + viewDir * viewDist;
		LayerMask layerMask = cameraWallLayers;
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 toTarget = -trackPosition + targetPosition;
		float magnitude = toTarget.magnitude;
		toTarget.Normalize();
		float minWallDist = 0.21f;
		if (Physics.Raycast(trackPosition, toTarget, out hitInfo, magnitude, layerMask))
		{
			// A hit closer than 0.21 keeps the camera 0.21 out along the ray; a farther hit sets
			// it 0.21 off the struck surface along the normal.
			targetPosition = ((!(hitInfo.distance <= minWallDist)) ? (hitInfo.point + hitInfo.normal * 0.21f) : (trackPosition + toTarget * minWallDist));
		}
		base.transform.position = targetPosition;
		// heightWeight is zero, so the look target is just the tracked point and the height term
		// has no effect.
		float heightWeight = 0f;
		base.transform.LookAt(trackPosition + new Vector3(0f, scaleFactor + xtraCamHeight, 0f) * heightWeight, new Vector3(0f, 1f, 0f));
		// The following overrides run in order and the last one that applies wins. First the
		// headset eye position, also taking the holder's frame rotation while carried. Then
		// replaceTransform. Then the head's eye pose.
		if (afCam.isOculusCam())
		{
			base.transform.position = frogData.GetRagdoll().eyeCenter.position;
			if (frogData.GetRagdoll().IsHeld())
			{
				fjFrogPlacement frogFrame = frogData.GetRagdoll().GetFrogFrame();
				if (frogFrame)
				{
					base.transform.rotation = frogFrame.transform.rotation;
				}
			}
		}
		if (replaceCameraTranform && replaceTransform)
		{
			base.transform.position = replaceTransform.position;
			base.transform.rotation = replaceTransform.rotation;
		}
		if (fixedToHead)
		{
			base.transform.position = frogData.GetRagdoll().eyeCenter.position;
			base.transform.rotation = frogData.GetRagdoll().eyeCenter.rotation;
		}
	}

	public virtual void SetScale(float _scale)
	{
		scaleFactor = _scale;
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual void Update()
	{
		if (frogData)
		{
			// Headset state is pushed to the frog every frame, whether or not useLateUpdate is
			// set.
			frogData.SetIsWearingOculus(afCam.isOculusCam());
		}
	}

	public virtual void ForceUpdate()
	{
		calculateProjection();
	}

	/// <summary>
	/// The replacement pose lasts until RevertCamera, which also clears the head lock.
	/// </summary>
	public virtual void SetCameraToTrans(Transform trans)
	{
		replaceCameraTranform = true;
		replaceTransform = trans;
	}

	public virtual void SetCameraToHead()
	{
		fixedToHead = true;
	}

	public virtual void RevertCamera()
	{
		fixedToHead = false;
		replaceCameraTranform = false;
	}

	/// <summary>
	/// GetComponentsInChildren without includeInactive finds Cameras on this object and its active
	/// children only.
	/// </summary>
	public virtual void SetForOculus()
	{
		Camera[] componentsInChildren = gameObject.GetComponentsInChildren<Camera>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].enabled = false;
		}
	}

	public virtual void overrideCam()
	{
		overriden = true;
	}

	public virtual void reset()
	{
		overriden = false;
	}

	public virtual void LateUpdate()
	{
		// With useLateUpdate off, the pose changes only through ForceUpdate or UpdateCamera.
		if (!useLateUpdate)
		{
			return;
		}
		bool cameraOn = true;
		if (frogData)
		{
			cameraOn = frogData.cameraEnabled;
			if (cameraOn)
			{
				afCam.AwakenCamera();
			}
		}
		if (cameraOn)
		{
			// A movie camera or an override on afCam turns this Camera off. A headset parent turns
			// it off even when the earlier checks enabled it. The pose is still computed in every
			// case.
			if (fjCameraManager.GetInstance().IsUsingMovieCamera())
			{
				myCamera.enabled = false;
			}
			else if (afCam.IsOverridden())
			{
				overriden = true;
				myCamera.enabled = false;
			}
			else
			{
				overriden = false;
				myCamera.enabled = true;
			}
			if (afCam.isOculusCam())
			{
				myCamera.enabled = false;
			}
			UpdateCamera();
		}
		else
		{
			// A frog with cameraEnabled false switches the Camera off and skips the pose update
			// for this frame.
			myCamera.enabled = false;
		}
	}

	public virtual void UpdateCamera()
	{
		calculateProjection();
	}
}
