/// <summary>
/// While controlled, this object spins each frame around world up, and the camera is dollied along
/// its local z within limits set at Start. Until the horizontal axis is first moved, it keeps
/// spinning at the default amount. Activation takes the player number from the frog in the
/// hashtable.
/// </summary>
[System.Serializable]
public class fjRotatePlayerCamera : UnityEngine.MonoBehaviour
{
	public int playerNum;
	
	public bool isControlled;
	
	public float amount;
	
	public bool isTouched;
	
	public UnityEngine.Transform cameraTransfrom;
	
	protected float maxOut;
	
	protected float minOut;
	
	public fjRotatePlayerCamera()
	{
		this.playerNum = 1;
		this.amount = 1f;
	}
	
	public virtual void Start()
	{
		// The limits are relative to the starting z: a start at -4 gives the range -5 to -1.5.
		this.minOut = this.cameraTransfrom.localPosition.z - 1f;
		this.maxOut = this.cameraTransfrom.localPosition.z + 2.5f;
	}
	
	public virtual void Update()
	{
		if (this.isControlled)
		{
			this.RotateCamera();
		}
	}
	
	// ActivatePlayerControl is called when the player controls are switched on.
	public virtual void ActivatePlayerControl(System.Collections.Hashtable _data)
	{
		if (UnityEngine.PlayerPrefs.GetInt("useOculus", 0) == 1)
		{
			return;
		}
		UnityEngine.Debug.Log("Activate clothes controls");
		fjFrogData frog = (fjFrogData)_data["frog"];
		this.isTouched = false;
		this.playerNum = frog.playerNum;
		this.isControlled = true;
	}
	
	// DeactivatePlayerControl is called when the player controls are switched off.
	public virtual void DeactivatePlayerControl(System.Collections.Hashtable _data)
	{
		if (UnityEngine.PlayerPrefs.GetInt("useOculus", 0) == 1)
		{
			return;
		}
		this.isControlled = false;
	}
	
	/// <summary>Rotates the camera.</summary>
	public virtual void RotateCamera()
	{
		float x = 0;
		float y = 0;
		x = fjButtonControls.GetInstance().GetAxis(this.playerNum, fjPlayAxis.Horizontal);
		y = fjButtonControls.GetInstance().GetAxis(this.playerNum, fjPlayAxis.Vertical);
		if (x != 0)
		{
			this.isTouched = true;
		}
		// Once touched, amount follows the stick every frame, so letting go stops the rotation
		// instead of bringing back the idle spin.
		if (this.isTouched)
		{
			this.amount = -x * 5f;
		}
		// Scaling by deltaTime means an axis value of 1 moves the camera one unit per second
		// before clamping.
		float distance = this.cameraTransfrom.localPosition.z + UnityEngine.Time.deltaTime * y;
		distance = ((distance >= this.minOut) ? ((distance <= this.maxOut) ? distance : this.maxOut) : this.minOut);
		UnityEngine.Vector3 pos = this.cameraTransfrom.localPosition;
		pos.z = distance;
		this.cameraTransfrom.localPosition = pos;
		// The rate is 10 * amount degrees per second: an idle amount of 1 gives 10, and a
		// full-left input of -1 gives amount 5, so 50.
		this.transform.RotateAround(this.transform.position, new UnityEngine.Vector3(0f, 1f, 0f), UnityEngine.Time.deltaTime * 10f * this.amount);
	}
	
	public virtual void Main()
	{
	}
	}
