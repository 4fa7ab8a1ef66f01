/// <summary>
/// While controlled, the player's view moves to this object's camera. Activation passes the frog
/// from the hashtable to the camera override; deactivation stops the override and starts the
/// placement's ReleaseHold coroutine. Both return at once when the useOculus preference is 1.
/// </summary>
[System.Serializable]
public class fjReplacePlayerCamera : UnityEngine.MonoBehaviour
{
	public fjAmazingFrogCamera replaceCam;
	
	public bool isControlled;
	
	public fjReplacePlayerCamera()
	{
	}
	
	public virtual void Start()
	{
		if (!this.replaceCam)
		{
			this.replaceCam = this.gameObject.GetComponent<fjAmazingFrogCamera>();
		}
		// The camera starts disabled and is driven through the override calls after that.
		this.replaceCam.SetCameraEnabled(false);
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void ActivatePlayerControl(System.Collections.Hashtable _data)
	{
		if (UnityEngine.PlayerPrefs.GetInt("useOculus", 0) == 1)
		{
			return;
		}
		UnityEngine.Debug.Log("Activate clothes controls");
		fjFrogData frog = (fjFrogData)_data["frog"];
		this.replaceCam.SetAsCameraOverride(frog);
		this.isControlled = true;
	}
	
	public virtual void DeactivatePlayerControl(System.Collections.Hashtable _data)
	{
		if (UnityEngine.PlayerPrefs.GetInt("useOculus", 0) == 1)
		{
			return;
		}
		this.replaceCam.StopOverrideCamera();
		fjFrogPlacement placement = (fjFrogPlacement)_data["placement"];
		this.StartCoroutine(placement.ReleaseHold());
		this.isControlled = false;
	}
	
	public virtual void Main()
	{
	}
	}
