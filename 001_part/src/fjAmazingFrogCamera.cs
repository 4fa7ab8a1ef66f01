/*
 * Wraps a Unity Camera with on/off, override and headset-parent state that other camera scripts
 * read each frame. On Awake it sets its enabled flag and the Camera's enabled state from
 * startActived, then registers itself with fjCameraManager. OnDestroy removes it again. A camera
 * marks another as overridden through SetAsCameraOverride; the overridden one only records the
 * flag and who replaced it. fjVehicleCamera then reads IsOverridden and isOculusCam to decide
 * whether its own Camera renders. Non-gameplay cameras start awake, gameplay cameras wait for
 * AwakenCamera, and GetEnabled forces a sleeping camera's Camera off before reporting it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class fjAmazingFrogCamera : MonoBehaviour
{
	public int id;

	public AmazingFrogCameraType cameraType;

	protected fjAmazingFrogCamera instance;

	public bool startActived;

	protected Camera myCamera;

	protected fjSplitScreenCamera splitScreen;

	protected bool isOculusParent;

	public bool cameraAwake;

	public bool isOverridden;

	public fjAmazingFrogCamera cameraOverride;

	protected fjAmazingFrogCamera cameraToOverride;

	protected bool isEnabled;

	public fjAmazingFrogCamera()
	{
		cameraType = AmazingFrogCameraType.GAMEPLAY_CAMERA;
	}

	public virtual void Awake()
	{
		if (startActived)
		{
			SetEnabled(true);
		}
		else
		{
			SetEnabled(false);
		}
		// myCamera has to be fetched before SetCameraEnabled, which does nothing while myCamera is
		// null.
		myCamera = gameObject.GetComponent<Camera>();
		SetCameraEnabled(startActived);
		instance = gameObject.GetComponent<fjAmazingFrogCamera>();
		splitScreen = gameObject.GetComponent<fjSplitScreenCamera>();
		// Registration goes through GetInstance. OnDestroy instead tests fjCameraManager.instance
		// first and skips removal when it is gone.
		fjCameraManager.GetInstance().AddAmazingFrogCamera(instance);
		// Gameplay cameras stay asleep here until AwakenCamera is called, for example from
		// fjVehicleCamera.LateUpdate when the frog's camera is enabled.
		if (cameraType != AmazingFrogCameraType.GAMEPLAY_CAMERA)
		{
			cameraAwake = true;
		}
	}

	public virtual void cloneRect(fjAmazingFrogCamera cam)
	{
		myCamera.rect = cam.GetCameraRect();
	}

	public virtual Rect GetCameraRect()
	{
		return myCamera.rect;
	}

	public virtual void SetOverridden(fjAmazingFrogCamera cam)
	{
		cameraOverride = cam;
		isOverridden = true;
	}

	public virtual void StopOverride()
	{
		isOverridden = false;
	}

	public virtual bool IsOverridden()
	{
		return isOverridden;
	}

	public virtual void AwakenCamera()
	{
		if (!cameraAwake)
		{
			cameraAwake = true;
		}
	}

	public virtual IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
	}

	public virtual void OnDestroy()
	{
		if (fjCameraManager.instance)
		{
			fjCameraManager.instance.RemoveAmazingFrogCamera(this);
		}
	}

	public virtual void SetCameraRect(int slot, int camCount)
	{
		if (splitScreen)
		{
			splitScreen.calculateCameraFrame(slot, camCount);
		}
	}

	public virtual bool isOculusCam()
	{
		return isOculusParent;
	}

	public virtual void StopOculusParent()
	{
		isOculusParent = false;
	}

	/// <summary>
	/// Moves the headset object under this camera at the same position and rotation, and clears the
	/// flag on its previous parent camera so only the new parent reports isOculusCam. Nothing
	/// happens if this camera is already the parent.
	/// </summary>
	public virtual void SetAsOculusParent(GameObject oculusObject)
	{
		if (!isOculusParent)
		{
			oculusObject.SetActive(true);
			Transform parent = oculusObject.transform.parent;
			if (parent != null)
			{
				fjAmazingFrogCamera previousCamera = parent.GetComponent<fjAmazingFrogCamera>();
				if (previousCamera != null)
				{
					previousCamera.StopOculusParent();
				}
			}
			oculusObject.transform.position = base.transform.position;
			oculusObject.transform.rotation = base.transform.rotation;
			oculusObject.transform.parent = base.transform;
			isOculusParent = true;
		}
	}

	/// <summary>
	/// Finds the host frog's follow camera and marks its fjAmazingFrogCamera as overridden by this
	/// one; cameraToOverride is kept so StopOverrideCamera can release it later.
	/// </summary>
	public virtual void SetAsCameraOverride(fjFrogData hostFrog)
	{
		AwakenCamera();
		fjFollowCamera followCamera = hostFrog.GetFollowCamera();
		GameObject followObject = followCamera.gameObject;
		cameraAwake = true;
		cameraToOverride = followObject.GetComponent<fjAmazingFrogCamera>();
		cameraToOverride.SetOverridden(this.gameObject.GetComponent<fjAmazingFrogCamera>());
	}

	public virtual void StopOverrideCamera()
	{
		if (cameraToOverride)
		{
			cameraToOverride.StopOverride();
		}
		cameraAwake = false;
		SetCameraEnabled(false);
		SetEnabled(false);
	}

	public virtual void SetAsMovieCamera()
	{
		cameraAwake = true;
		SetCameraEnabled(true);
		SetEnabled(true);
	}

	public virtual void SetCameraEnabled(bool cameraEnabled)
	{
		if (myCamera)
		{
			myCamera.enabled = cameraEnabled;
		}
	}

	/// <summary>
	/// A camera that is not awake has its Camera switched off here as a side effect, so polling
	/// GetEnabled keeps sleeping cameras from rendering.
	/// </summary>
	public virtual bool GetEnabled()
	{
		if (!myCamera)
		{
			return false;
		}
		if (!cameraAwake)
		{
			myCamera.enabled = false;
		}
		return myCamera.enabled;
	}

	public virtual void SetEnabled(bool b)
	{
		isEnabled = b;
	}
}
