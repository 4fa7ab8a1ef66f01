using System;
using UnityEngine;

/// <summary>
/// Orbit camera for the airship view, with a fixed zoomed viewpoint while the left bumper is held.
/// </summary>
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
		// Replaces startUpRot: yaw is taken from the focus so the camera starts behind it;
		// 57.29578 converts radians to degrees.
		viewUpRot = Mathf.Atan2(0f - cameraFocus.forward.x, 0f - cameraFocus.forward.z) * 57.29578f;
	}

	public virtual void UpdateCamera(int playerNum)
	{
		float num3 = 0f;
		float num4 = 0f;
		num3 = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Horizontal2);
		num4 = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Vertical2);
		if (PlayerPrefs.GetInt("useInvert") == 1)
		{
			num4 = 0f - num4;
		}
		bool flag = false;
		flag = fjButtonControls.GetInstance().LeftBumper(playerNum);
		// While zoomed, orbit angles are not advanced, so releasing the bumper returns to the
		// previous view.
		if (flag)
		{
			base.transform.position = cameraZoomed.position;
			base.transform.rotation = cameraZoomed.rotation;
			return;
		}
		viewXRot -= 40f * num4 * Time.deltaTime;
		viewUpRot += 100f * num3 * Time.deltaTime;
		trackPosition = cameraFocus.position;
		viewVectorDefault = new Vector3(0f, 0f, 1f);
		viewXRot = Mathf.Clamp(viewXRot, minXrot, maxXrot);
		Quaternion quaternion = default(Quaternion);
		Quaternion quaternion2 = default(Quaternion);
		Vector3 vector = viewVectorDefault;
		quaternion2 = Quaternion.AngleAxis(viewUpRot, new Vector3(0f, 1f, 0f));
		quaternion = Quaternion.AngleAxis(viewXRot, new Vector3(1f, 0f, 0f));
		vector = quaternion * vector;
		vector = quaternion2 * vector;
		Vector3 vector2 = default(Vector3);
		vector2 = trackPosition + vector * viewDist;
		LayerMask layerMask = stopCameraLayers;
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 vector3 = -trackPosition + vector2;
		float magnitude = vector3.magnitude;
		vector3.Normalize();
		// Wall collision keeps the camera 0.3 in front of the hit surface, or 0.3 from the focus
		// when the wall is nearer than that.
		float num7 = 0.3f;
		if (Physics.Raycast(trackPosition, vector3, out hitInfo, magnitude, layerMask))
		{
			vector2 = ((!(hitInfo.distance <= num7)) ? (hitInfo.point + hitInfo.normal * 0.3f) : (trackPosition + vector3 * num7));
		}
		base.transform.position = vector2;
		base.transform.LookAt(trackPosition, new Vector3(0f, 1f, 0f));
	}
}
