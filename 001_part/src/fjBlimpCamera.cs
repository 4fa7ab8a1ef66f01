/*
 * Drives an orbit camera around a focus point from one player's right stick, through UpdateCamera
 * called with a player number. Yaw and pitch in degrees persist between calls in viewUpRot and
 * viewXRot. They rotate a forward unit vector into an offset of viewDist from the focus, and a
 * raycast pulls the camera in front of any collider on stopCameraLayers. Holding the left bumper
 * instead snaps the camera to the cameraZoomed transform and leaves the orbit angles unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class fjBlimpCamera : MonoBehaviour
{
	public Transform cameraFocus;

	public Transform cameraZoomed;

	public float startUpRot;

	public float startTilt;

	public float minXrot;

	public float maxXrot;

	public float viewUpRot;

	public float viewXRot;

	public float viewDist;

	protected Vector3 viewVectorDefault;

	protected Vector3 trackPosition;

	public LayerMask stopCameraLayers;

	public bool useZoom;

	public fjBlimpCamera()
	{
		startUpRot = 55f;
		startTilt = 15f;
		minXrot = -89f;
		maxXrot = 89f;
		viewUpRot = 55f;
		viewDist = 50f;
		viewVectorDefault = new Vector3(0f, 0f, 1f);
	}

	public virtual void Awake()
	{
		viewUpRot = startUpRot;
		viewXRot = startTilt;
		// Yaw is taken from the focus's forward so the orbit starts behind it, replacing the
		// startUpRot value above; 57.29578 turns radians into degrees. Example: a focus facing +Z
		// gives atan2(0, -1) = 180 degrees, which rotates (0,0,1) to (0,0,-1), behind the focus.
		viewUpRot = Mathf.Atan2(0f - cameraFocus.forward.x, 0f - cameraFocus.forward.z) * 57.29578f;
	}

	public virtual void UpdateCamera(int playerNum)
	{
		float lookX = 0f;
		float lookY = 0f;
		lookX = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Horizontal2);
		lookY = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Vertical2);
		if (PlayerPrefs.GetInt("useInvert") == 1)
		{
			lookY = -lookY;
		}
		bool zoomed = false;
		zoomed = fjButtonControls.GetInstance().LeftBumper(playerNum);
		if (zoomed)
		{
			base.transform.position = cameraZoomed.position;
			base.transform.rotation = cameraZoomed.rotation;
			return;
		}
		// Input is scaled by frame time, so full stick deflection turns 40 degrees per second in
		// pitch and 100 in yaw.
		viewXRot -= 40f * lookY * Time.deltaTime;
		viewUpRot += 100f * lookX * Time.deltaTime;
		trackPosition = cameraFocus.position;
		viewVectorDefault = new Vector3(0f, 0f, 1f);
		viewXRot = Mathf.Clamp(viewXRot, minXrot, maxXrot);
		Quaternion pitchRotation = default(Quaternion);
		Quaternion yawRotation = default(Quaternion);
		Vector3 viewVector = viewVectorDefault;
		yawRotation = Quaternion.AngleAxis(viewUpRot, new Vector3(0f, 1f, 0f));
		pitchRotation = Quaternion.AngleAxis(viewXRot, new Vector3(1f, 0f, 0f));
		// Pitch is applied before yaw, so the tilt is about the camera's horizontal axis after
		// turning rather than about world X.
		viewVector = pitchRotation * viewVector;
		viewVector = yawRotation * viewVector;
		Vector3 cameraPosition = default(Vector3);
		cameraPosition = trackPosition + viewVector * viewDist;
		LayerMask layerMask = stopCameraLayers;
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 viewDirection = -trackPosition + cameraPosition;
		float magnitude = viewDirection.magnitude;
		viewDirection.Normalize();
		float wallBuffer = 0.3f;
		if (Physics.Raycast(trackPosition, viewDirection, out hitInfo, magnitude, layerMask))
		{
			// A hit within 0.3 of the focus puts the camera 0.3 along the view direction; any
			// farther hit places it 0.3 off the struck surface along its normal instead of on it.
			cameraPosition = ((!(hitInfo.distance <= wallBuffer)) ? (hitInfo.point + hitInfo.normal * 0.3f) : (trackPosition + viewDirection * wallBuffer));
		}
		base.transform.position = cameraPosition;
		base.transform.LookAt(trackPosition, new Vector3(0f, 1f, 0f));
	}
}
