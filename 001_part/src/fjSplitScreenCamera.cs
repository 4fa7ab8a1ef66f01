/*
 * Sets a camera's viewport rectangle and field of view for its slot in a one- to four-way split
 * screen, and stores that viewport's pixel center in screenCenter at depth 100.
 * calculateCameraFrame reads the usePanoramaSplit and isCascade preferences and fjCameraManager's
 * forceWide flag on every call, so a change shows up on the next layout. After laying out this
 * camera, it calls UpdateCamera on each fjCameraClone gathered from its children at Start.
 * Activate and Deactivate toggle the Camera, fetching it first if none was assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class fjSplitScreenCamera : MonoBehaviour
{
	public Camera myCamera;

	public fjCameraClone[] childCameras;

	protected Vector3 screenCenter;

	public bool overrideDefaultFOV;

	public fjSplitScreenCamera()
	{
	}

	public virtual void Start()
	{
		if (myCamera == null)
		{
			myCamera = gameObject.GetComponent<Camera>();
		}
		childCameras = gameObject.GetComponentsInChildren<fjCameraClone>();
	}

	public virtual void Deactivate()
	{
		if (myCamera == null)
		{
			myCamera = gameObject.GetComponent<Camera>();
		}
		myCamera.enabled = false;
	}

	public virtual void Activate()
	{
		if (myCamera == null)
		{
			myCamera = gameObject.GetComponent<Camera>();
		}
		myCamera.enabled = true;
	}

	/// <summary>
	/// slot is 1-based and totalCams is the number of viewports. A slot higher than totalCams
	/// matches no case, so the rect is left alone, but that layout's FOV is still applied.
	/// </summary>
	public virtual void calculateCameraFrame(int slot, int totalCams)
	{
		if (!myCamera)
		{
			return;
		}
		bool panoramaSplit = PlayerPrefs.GetInt("usePanoramaSplit", 0) == 1;
		float centerDepth = 100f;
		bool forceWide = fjCameraManager.GetInstance().forceWide;
		// More than four cameras, or a slot outside 1 to 4, returns before anything is changed,
		// including the clones.
		if (totalCams > 4 || slot > 4 || slot < 1)
		{
			return;
		}
		if (totalCams == 1)
		{
			if (!overrideDefaultFOV)
			{
				myCamera.fieldOfView = (!forceWide) ? 55f : 75f;
			}
			myCamera.rect = new Rect(0f, 0f, 1f, 1f);
			// screenCenter is in pixels; on a 1920x1080 screen this gives (960, 540, 100).
			screenCenter = new Vector3(Screen.width / 2f, Screen.height / 2f, centerDepth);
		}
		else
		{
			switch (totalCams)
			{
			case 2:
			{
				// Panorama mode stacks the two views top and bottom with a narrower FOV; otherwise
				// they sit side by side.
				if (panoramaSplit)
				{
					switch (slot)
					{
					case 1:
						// Rect is x, y, width, height in viewport units with y measured from the
						// bottom, so a y of 0.5 makes slot 1 the upper view.
						myCamera.rect = new Rect(0f, 0.5f, 1f, 1f);
						screenCenter = new Vector3(Screen.width / 2f, Screen.height - Screen.height / 4f, centerDepth);
						break;
					case 2:
						myCamera.rect = new Rect(0f, 0f, 1f, 0.5f);
						// On a 1920x1080 screen this gives (960, 270, 100), the middle of the
						// lower half.
						screenCenter = new Vector3(Screen.width - Screen.width / 2f, Screen.height / 4f, centerDepth);
						break;
					}
					if (!overrideDefaultFOV)
					{
						myCamera.fieldOfView = (!forceWide) ? 35f : 55f;
					}
				}
				else
				{
					switch (slot)
					{
					case 1:
						myCamera.rect = new Rect(0f, 0f, 0.5f, 1f);
						screenCenter = new Vector3(Screen.width / 4f, Screen.height / 2f, centerDepth);
						break;
					case 2:
						myCamera.rect = new Rect(0.5f, 0f, 1f, 1f);
						screenCenter = new Vector3(Screen.width - Screen.width / 4f, Screen.height / 2f, centerDepth);
						break;
					}
					if (!overrideDefaultFOV)
					{
						myCamera.fieldOfView = (!forceWide) ? 65f : 75f;
					}
				}
				break;
			}
			case 3:
			{
				// Three players without panorama: slot 1 takes the left half, and slots 2 and 3
				// take the top and bottom of the right half.
				if (!panoramaSplit)
				{
					switch (slot)
					{
					case 1:
						myCamera.rect = new Rect(0f, 0f, 0.5f, 1f);
						screenCenter = new Vector3(Screen.width / 4f, Screen.height / 2f, centerDepth);
						break;
					case 2:
						myCamera.rect = new Rect(0.5f, 0.5f, 1f, 1f);
						screenCenter = new Vector3(Screen.width - Screen.width / 4f, Screen.height - Screen.height / 4f, centerDepth);
						break;
					case 3:
						myCamera.rect = new Rect(0.5f, 0f, 1f, 0.5f);
						screenCenter = new Vector3(Screen.width - Screen.width / 4f, Screen.height / 4f, centerDepth);
						break;
					}
					if (!overrideDefaultFOV)
					{
						myCamera.fieldOfView = (!forceWide) ? 45f : 65f;
					}
				}
				else
				{
					// Three players with panorama: slot 1 spans the top, and slots 2 and 3 split
					// the bottom. The wide top view gets a narrower FOV than the two quarter
					// views.
					switch (slot)
					{
					case 1:
						myCamera.rect = new Rect(0f, 0.5f, 1f, 1f);
						screenCenter = new Vector3(Screen.width / 2f, Screen.height - Screen.height / 4f, centerDepth);
						if (!overrideDefaultFOV)
						{
							myCamera.fieldOfView = (!forceWide) ? 35f : 55f;
						}
						break;
					case 2:
						myCamera.rect = new Rect(0f, 0f, 0.5f, 0.5f);
						screenCenter = new Vector3(Screen.width / 4f, Screen.height / 4f, centerDepth);
						if (!overrideDefaultFOV)
						{
							myCamera.fieldOfView = (!forceWide) ? 55f : 75f;
						}
						break;
					case 3:
						myCamera.rect = new Rect(0.5f, 0f, 1f, 0.5f);
						screenCenter = new Vector3(Screen.width - Screen.width / 4f, Screen.height / 4f, centerDepth);
						if (!overrideDefaultFOV)
						{
							myCamera.fieldOfView = (!forceWide) ? 55f : 75f;
						}
						break;
					}
				}
				break;
			}
			case 4:
			{
				// Four players use quadrants in the order top-left, top-right, bottom-left,
				// bottom-right, and ignore both panoramaSplit and forceWide.
				switch (slot)
				{
				case 1:
					myCamera.rect = new Rect(0f, 0.5f, 0.5f, 1f);
					screenCenter = new Vector3(Screen.width / 4f, Screen.height - Screen.height / 4f, centerDepth);
					break;
				case 2:
					myCamera.rect = new Rect(0.5f, 0.5f, 1f, 1f);
					screenCenter = new Vector3(Screen.width - Screen.width / 4f, Screen.height - Screen.height / 4f, centerDepth);
					break;
				case 3:
					myCamera.rect = new Rect(0f, 0f, 0.5f, 0.5f);
					screenCenter = new Vector3(Screen.width / 4f, Screen.height / 4f, centerDepth);
					break;
				case 4:
					myCamera.rect = new Rect(0.5f, 0f, 1f, 0.5f);
					screenCenter = new Vector3(Screen.width - Screen.width / 4f, Screen.height / 4f, centerDepth);
					break;
				}
				if (!overrideDefaultFOV)
				{
					myCamera.fieldOfView = 45f;
				}
				break;
			}
			}
		}
		// Cascade mode replaces whatever FOV the layout chose with 75, unless the FOV is
		// overridden.
		if (PlayerPrefs.GetInt("isCascade", 0) == 1 && !overrideDefaultFOV)
		{
			myCamera.fieldOfView = 75f;
		}
		// Clones are updated last, after this camera's rect and FOV are settled for this call.
		fjCameraClone[] clones = childCameras;
		for (int i = 0; i < clones.Length; i++)
		{
			clones[i].UpdateCamera();
		}
	}
}
