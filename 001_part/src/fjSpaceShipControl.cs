/// <summary>
/// A ship flies either from ShipInput or from network poses. In local flight, UpdateFlight2 steers
/// a separate helper transform from roll, yaw and pitch and eases the speed values, then Move turns
/// the body to the helper's rotation and sets its forward velocity. After SetNetworklocation, the
/// body is kinematic and is eased toward the received poses. A crash, a distance past 9500 or
/// TimeOut ends the flight, stamps deathTime and stores a cause in PlayerPrefs.
/// </summary>
[System.Serializable]
public class ShipInput
{
	/// <summary>
	/// UpdateFlight2 reads these every fixed step, and it applies roll, yaw and pitch directly as
	/// degrees per step.
	/// </summary>
	public float acceleration;
	
	public float pitch;
	
	public float yaw;
	
	public float roll;
	
	public bool leftBumper;
	
	public bool rightBumper;
	
	public ShipInput()
	{
	}
}

[System.Serializable]
public class fjSpaceShipControl : UnityEngine.MonoBehaviour
{
	protected float altitude;
	
	public float engineStrength;
	
	public bool inFlight;
	
	protected UnityEngine.Transform myLocation;
	
	public float startSpeedFact;
	
	/// <summary>
	/// UpdateFlight2 raises this to 10, and startSpeedFact eases toward it; forward thrust scales
	/// with startSpeedFact.
	/// </summary>
	public float startSpeedFactTarget;
	
	public ShipInput input;
	
	public float deathTime;
	
	public UnityEngine.Vector3 impactpoint;
	
	public UnityEngine.Rigidbody myBody;
	
	public bool hasNetworkTarget;
	
	public UnityEngine.Vector3 targetLoc;
	
	public UnityEngine.Quaternion targetRot;
	
	public UnityEngine.Vector3 targetLocTarget;
	
	public UnityEngine.Quaternion targetRotTarget;
	
	public UnityEngine.TextMesh warning;
	
	protected bool useAltitudeWarning;
	
	public fjSpaceShipControl()
	{
		this.engineStrength = 1;
	}
	
	public virtual void Start()
	{
		this.myBody = this.gameObject.GetComponent<UnityEngine.Rigidbody>();
		UnityEngine.GameObject locationObject = new UnityEngine.GameObject("mylocation");
		this.myLocation = locationObject.transform;
		this.myLocation.position = this.transform.position;
		this.myLocation.rotation = this.transform.rotation;
		this.targetRotTarget = this.transform.rotation;
		this.targetLocTarget = this.transform.position;
		this.targetLoc = this.transform.position;
		this.targetRot = this.transform.rotation;
		this.StartCoroutine(this.FlashWarning());
	}
	
	/// <summary>flash warning/plaque.</summary>
	/// <returns>
	/// yield.
	/// </returns>
	public virtual System.Collections.IEnumerator FlashWarning()
	{
		// Each pass shows one state, then flips the flag before waiting, so the blank text stays
		// for 1 second and the warning for 2.
		bool isWarning = false;
		for(;;)
		{
			if (!isWarning)
			{
				this.BlankWarning();
			}
			else if (this.useAltitudeWarning)
			{
				this.AltitudeWarning();
			}
			else
			{
				this.DefaultWarning();
			}
			isWarning = !isWarning;
			yield return new UnityEngine.WaitForSeconds((isWarning) ? 1f : 2f);
		}
	}
	
	/// <summary>Shows the default warning.</summary>
	public virtual void DefaultWarning()
	{
		this.warning.text = "PREVENT PLAQUE FORMATION";
	}
	
	/// <summary>Shows the altitude warning.</summary>
	public virtual void AltitudeWarning()
	{
		this.warning.text = "ALTITUDE WARNING !!";
	}
	
	/// <summary>Blanks the warning.</summary>
	public virtual void BlankWarning()
	{
		this.warning.text = string.Empty;
	}
	
	/// <summary>Starts controlled flight.</summary>
	public virtual void StartControlled()
	{
		this.rigidbody.isKinematic = false;
	}
	
	// OnCollisionEnter is called when this collider/rigidbody has begun
	// touching another rigidbody/collider.
	public virtual void OnCollisionEnter( UnityEngine.Collision collisionInfo)
	{
		this.ProcessCollision(collisionInfo);
	}
	
	/// <summary>Processes the collision.</summary>
	/// <param name='collisionInfo'>
	/// Collision info.
	/// </param>
	public virtual void ProcessCollision(UnityEngine.Collision collisionInfo)
	{
		// Hits after the flight has ended are ignored, so deathTime and the cause keep the first
		// crash.
		if (!this.inFlight)
		{
			return;
		}
		UnityEngine.ContactPoint contact = collisionInfo.contacts[0];
		this.impactpoint = contact.point;
		UnityEngine.PlayerPrefs.SetString("CauseOfDeath", "You Crashed");
		if (contact.otherCollider.attachedRigidbody != null)
		{
			UnityEngine.PlayerPrefs.SetString("CauseOfDeath", "You had a Collision");
		}
		else
		{
			UnityEngine.PlayerPrefs.SetString("CauseOfDeath", "You Crashed");
		}
		UnityEngine.Debug.Log("ship collision with " + contact.otherCollider.name);
		this.inFlight = false;
		this.deathTime = UnityEngine.Time.time;
	}
	
	public virtual void SetNetworklocation(UnityEngine.Vector3 loc, UnityEngine.Quaternion rot)
	{
		UnityEngine.Debug.Log("got network locations");
		// A kinematic body is no longer moved by physics, and from now on FixedUpdate calls
		// UpdateNetwork instead of flying.
		this.myBody.isKinematic = true;
		this.hasNetworkTarget = true;
		this.targetLocTarget = loc;
		this.targetRotTarget = rot;
	}
	
	// FixedUpdate is called every fixed framerate frame.
	public virtual void FixedUpdate()
	{
		if (!this.hasNetworkTarget)
		{
			if (!this.inFlight)
			{
				return;
			}
			if (this.myBody.isKinematic)
			{
				return;
			}
			this.UpdateFlight2();
			// Thrust is cut when the next step would put the ship more than 12000 units from the
			// world origin, but the rotation still applies.
			float dist = 12000;
			UnityEngine.Vector3 forward = this.transform.forward * this.engineStrength * this.startSpeedFact;
			if (!((this.transform.position + this.transform.forward * this.engineStrength * this.startSpeedFact).magnitude <= dist))
			{
				forward = new UnityEngine.Vector3(0f, 0f, 0f);
			}
			// Inverse(body rotation) * helper rotation, multiplied onto the body rotation in Move,
			// makes the body match the helper in one step.
			this.Move(forward, UnityEngine.Quaternion.Inverse(this.transform.rotation) * this.myLocation.rotation, new UnityEngine.Vector3(0f, 0f, 0f));
		}
		else
		{
			this.UpdateNetwork();
		}
	}
	
	/// <summary>Updates the network.</summary>
	public virtual void UpdateNetwork()
	{
		UnityEngine.Debug.Log("update network");
		// Each step closes deltaTime*10 of the gap, which is 20% at a 0.02 s fixed step, so the
		// pose converges instead of snapping.
		this.targetLoc = UnityEngine.Vector3.Lerp(this.targetLoc, this.targetLocTarget, UnityEngine.Time.deltaTime * 10f);
		this.targetRot = UnityEngine.Quaternion.Lerp(this.targetRot, this.targetRotTarget, UnityEngine.Time.deltaTime * 10f);
		this.transform.position = this.targetLoc;
		this.transform.rotation = this.targetRot;
	}
	
	/// <summary>Move the specified deltaPosition, deltaRotation and inputVector.</summary>
	/// <param name='deltaPosition'>
	/// Delta position.
	/// </param>
	/// <param name='deltaRotation'>
	/// Delta rotation.
	/// </param>
	/// <param name='inputVector'>
	/// Input vector.
	/// </param>
	public virtual void Move(UnityEngine.Vector3 deltaPosition, UnityEngine.Quaternion deltaRotation, UnityEngine.Vector3 inputVector)
	{
		this.myBody.rotation = this.myBody.rotation * deltaRotation;
		UnityEngine.Vector3 myDeltaPosition = deltaPosition;
		if (this.myBody.isKinematic)
		{
			this.transform.position = this.transform.position + myDeltaPosition;
		}
		else
		{
			// Dividing by deltaTime turns the displacement per step into a velocity: 0.4 units
			// over a 0.02 s step gives 20 units per second.
			this.myBody.velocity = myDeltaPosition / UnityEngine.Time.deltaTime;
		}
	}
	
	// LateUpdate is called every frame, if the Behaviour is enabled.
	// It is called after all Update functions have been called.
	public virtual void LateUpdate()
	{
		// Distance from the origin serves as altitude: above 7000 the flashing text switches to
		// the altitude warning, and above 9500 the flight ends.
		float distFromZero = this.transform.position.magnitude;
		if (distFromZero > 7000)
		{
			this.useAltitudeWarning = true;
		}
		else
		{
			this.useAltitudeWarning = false;
		}
		if (distFromZero > 9500 && this.inFlight)
		{
			this.inFlight = false;
			UnityEngine.PlayerPrefs.SetString("CauseOfDeath", "You Flew Too High");
			this.deathTime = UnityEngine.Time.time;
		}
	}
	
	/// <summary>Ends the flight when time runs out.</summary>
	public virtual void TimeOut()
	{
		this.inFlight = false;
		UnityEngine.PlayerPrefs.SetString("CauseOfDeath", "Ran out of Time");
		this.deathTime = UnityEngine.Time.time;
	}
	
	/// <summary>Updates the flight2.</summary>
	public virtual void UpdateFlight2()
	{
		this.myLocation.position = this.transform.position;
		// The target latches to 10 once acceleration leaves the range -0.1 to 0.1, and it is not
		// lowered here.
		if (this.input.acceleration > 0.1f || !(this.input.acceleration >= -0.1f))
		{
			this.startSpeedFactTarget = 10f;
		}
		float threshold = 0.1f;
		// This moves 3% of the gap per step: going from 0 toward 10, the first step gives 0.3 and
		// the second 0.591.
		this.startSpeedFact = this.startSpeedFact + (-this.startSpeedFact + this.startSpeedFactTarget) * 0.03f;
		// Engine strength eases at 5 per second toward 0.1 + 0.75 * acceleration: full throttle
		// targets 0.85, and any acceleration below about -0.133 targets a negative value.
		this.engineStrength = this.engineStrength + (-this.engineStrength + (threshold + this.input.acceleration * 0.75f)) * 5f * UnityEngine.Time.deltaTime;
		// Roll, yaw, then pitch turn the helper about its own axes, and each axis is taken after
		// the turn before it.
		this.myLocation.RotateAround(this.myLocation.position, this.myLocation.forward, this.input.roll);
		this.myLocation.RotateAround(this.myLocation.position, this.myLocation.up, this.input.yaw);
		this.myLocation.RotateAround(this.myLocation.position, this.myLocation.right, this.input.pitch);
	}
	
	public virtual void UpdateEngineTrails()
	{
	}
	
	public virtual void Main()
	{
	}
	}
