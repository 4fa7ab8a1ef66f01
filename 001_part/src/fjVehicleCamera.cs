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

	/// <summary>
	/// Must run before calculateProjection or LateUpdate, which use afCam and myCamera without
	/// checking them.
	/// </summary>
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
			frogData = fjFrogData.ScanUpwardForFrogData(transform);
		}
		if ((bool)frogData && frogData.useSunshine)
		{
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
		// Without frog data, input is read for player 1 and is always enabled.
		int num2 = 1;
		bool flag = true;
		if ((bool)frogData)
		{
			num2 = frogData.playerNum;
			flag = frogData.interactionEnabled;
		}
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		bool flag2 = false;
		if (flag)
		{
			num6 = fjButtonControls.GetInstance().GetAxis(num2, fjPlayAxis.Horizontal2);
			num7 = fjButtonControls.GetInstance().GetAxis(num2, fjPlayAxis.Vertical2);
			num9 = fjButtonControls.GetInstance().GetAxis(num2, fjPlayAxis.Trigger);
			flag2 = fjButtonControls.GetInstance().LeftBumper(num2);
			// Full aim needs both the trigger past half and the left bumper; the bumper alone
			// still counts as a full trigger for zoom.
			if (!(num9 < 0.5f) && flag2)
			{
				num8 = 1f;
			}
			if (flag2)
			{
				num9 = 1f;
			}
			useInvert = PlayerPrefs.GetInt("useInvert") == 1;
			if (useInvert)
			{
				num7 = 0f - num7;
			}
		}
		if ((bool)frogData && frogData.IsLocked())
		{
			num8 = 0f;
		}
		// Shoulder offset is 0.6 to the side, or 0.4 at full aim; it is doubled and eased in at 5
		// units per second while the bumper is held.
		float num11 = 0.6f - num8 * 0.2f;
		Vector3 vector = (!useRightShoulder) ? ((0f - num11) * lookAtTransform.right) : (num11 * lookAtTransform.right);
		if ((bool)frogData && frogData.IsLocked())
		{
			num9 = 0f;
		}
		if (afCam.isOculusCam() && (bool)frogData)
		{
			frogData.useCameraBlend = false;
		}
		cameraOffset = (flag2 ? Vector3.MoveTowards(cameraOffset, vector * 2f, 5f * Time.deltaTime) : Vector3.MoveTowards(cameraOffset, new Vector3(0f, 0f, 0f), 5f * Time.deltaTime));
		trackPosition = lookAtTransform.position + cameraOffset;
		viewVectorDefault = new Vector3(0f, 0f, 1f);
		// Free look limits pitch to -65..50 degrees; while aiming the limit widens to almost
		// straight up or down.
		if (num9 == 0f)
		{
			viewXRot -= 50f * num7 * Time.deltaTime;
			viewXRot = Mathf.Clamp(viewXRot, -65f, 50f);
		}
		else
		{
			viewXRot -= (40f - num8 * 10f) * num7 * Time.deltaTime;
			viewXRot = Mathf.Clamp(viewXRot, -89f, 89f);
		}
		if (afCam.isOculusCam())
		{
			viewXRot = 0f;
		}
		Vector3 vector2 = viewVectorDefault;
		Quaternion quaternion = default(Quaternion);
		Quaternion quaternion2 = default(Quaternion);
		// Distance runs from 9 when free down to 2.5 * 0.3 = 0.75 at full aim, before scaling.
		viewDist = (9f - num8 * 6.5f) * (1f - num9 * 0.7f);
		if (num9 != 0f)
		{
			viewUpRot += (80f - num8 * 30f) * num6 * Time.deltaTime;
		}
		else
		{
			viewUpRot += 100f * num6 * Time.deltaTime;
		}
		// Pitch is applied before yaw so the pitch axis stays horizontal after the orbit turns.
		quaternion2 = Quaternion.AngleAxis(viewUpRot, new Vector3(0f, 1f, 0f));
		quaternion = Quaternion.AngleAxis(viewXRot, new Vector3(1f, 0f, 0f));
		vector2 = quaternion * vector2;
		vector2 = quaternion2 * vector2;
		viewDist *= scaleFactor;
		targetPosition = trackPosition + vector2 * viewDist;
		LayerMask layerMask = cameraWallLayers;
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 vector3 = -trackPosition + targetPosition;
		float magnitude = vector3.magnitude;
		vector3.Normalize();
		// If a wall lies within 0.21 of the target the camera stays at that distance along the
		// ray; otherwise it sits 0.21 off the hit surface so the near plane does not clip it.
		float num14 = 0.21f;
		if (Physics.Raycast(trackPosition, vector3, out hitInfo, magnitude, layerMask))
		{
			targetPosition = ((!(hitInfo.distance <= num14)) ? (hitInfo.point + hitInfo.normal * 0.21f) : (trackPosition + vector3 * num14));
		}
		base.transform.position = targetPosition;
		// num16 is zero, so the look target is just the tracked point and the height term has no
		// effect.
		float num16 = 0f;
		float num17 = scaleFactor;
		base.transform.LookAt(trackPosition + new Vector3(0f, num17 + xtraCamHeight, 0f) * num16, new Vector3(0f, 1f, 0f));
		// Later overrides win: the headset eye position, then a replacement transform, then the
		// head view, each replacing what was set before.
		if (afCam.isOculusCam())
		{
			base.transform.position = frogData.GetRagdoll().eyeCenter.position;
			if (frogData.GetRagdoll().IsHeld())
			{
				fjFrogPlacement frogFrame = frogData.GetRagdoll().GetFrogFrame();
				if ((bool)frogFrame)
				{
					base.transform.rotation = frogFrame.transform.rotation;
				}
			}
		}
		if (replaceCameraTranform && (bool)replaceTransform)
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
		if ((bool)frogData)
		{
			frogData.SetIsWearingOculus(afCam.isOculusCam());
		}
	}

	public virtual void ForceUpdate()
	{
		calculateProjection();
	}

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

	/// <summary>
	/// Only runs when useLateUpdate is set, so the camera moves after the character in the same
	/// frame.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (!useLateUpdate)
		{
			return;
		}
		bool flag = true;
		if ((bool)frogData)
		{
			flag = frogData.cameraEnabled;
			if (flag)
			{
				afCam.AwakenCamera();
			}
		}
		if (flag)
		{
			// Movie cameras and takeovers hide this camera but it keeps tracking, so it is in
			// place when control returns.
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
			myCamera.enabled = false;
		}
	}

	public virtual void UpdateCamera()
	{
		calculateProjection();
	}
}
