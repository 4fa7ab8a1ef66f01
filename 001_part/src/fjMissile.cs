/*
 * Moves a physics-driven projectile along a steered heading and stops it on its first collision.
 * Start creates a detached "mylocation" transform that holds the wanted orientation. During the
 * burn time, FixedUpdate eases the speed factors, lets CheckDirection turn the heading toward a
 * target found by ray or sphere casts, and then sets the body's velocity and rotation through
 * Move. MakeImpact can leave a deposit object and pin it to what was hit, and it ends the flight
 * for good. Update destroys the missile once lifeTime has passed, and OnDestroy removes the helper
 * transform.
 */
using UnityEngine;

[System.Serializable]
public class fjMissile : MonoBehaviour {

	public float flightSpeed = 1;

	public LayerMask heatSeekLayers;
	public float minRicochetAngle = 45;
	
	public GameObject[] impacts;
	public float removalDelay = 3;
	
	protected float checkDistance;
		
	protected Vector3 flightVector;
	protected Vector3 nextFlightVector;
	
	protected bool inFlight = true;
	
	protected Vector3 lastLoc;
	protected Vector3 newLoc;
	
	public bool fixOnImpact;
	
	protected Rigidbody targetRB;

	public float startSpeedFact;
	public float startSpeedFactTarget;

	public float engineStrength = 1;
	
	protected Transform myLocation;
	protected Rigidbody myBody;
	
	public Collider ignoreCollider;
	
	public bool hasActivated;
	public GameObject goActivate;
	public float activateDistance = 1;
	
	public float traveled = 0;
	public ParticleSystem trailParticle;
	
	public float burnTime = 2;
	
	public float lifeTime = 5;
	
	public float startTime;
	
	public GameObject depositOnImpact;
	
	public GameObject[] removeOnImpact;
	
	public AudioClip[] ricochetSounds;
	
	protected bool isDestroyed;
	
	public float detectRadius = 3;
	public float detectDistance = 250;
	
	public float detectionPower = 10f;
	
	protected bool hasTarget;
	
	public virtual void Awake() {
		myBody = gameObject.GetComponent<Rigidbody>();
		
		// Collisions stay off until IgnoreCollisionWith has excluded the launcher's colliders, so
		// the missile cannot hit its own launcher as it spawns.
		myBody.detectCollisions = false;
		
		if (trailParticle) trailParticle.enableEmission = false;
	}
	
	public virtual void Start () {
		startTime = Time.time;
		
		// The helper transform is unparented, so setting its rotation never moves the missile. It
		// must be destroyed separately, which OnDestroy does.
		GameObject newObj = new GameObject("mylocation");
		myLocation = newObj.transform;
		myLocation.position = transform.position;
		myLocation.rotation = transform.rotation;
		
		flightVector = transform.forward;
		
		nextFlightVector = flightVector;
	
	}

	public virtual void IgnoreCollisionWith(Collider[] ignores) {
		foreach (Collider col in ignores) {
			Physics.IgnoreCollision(ignoreCollider, col, true);
		}
		// Collision detection is only switched back on here. A missile that is never passed an
		// ignore list never registers collisions.
		myBody.detectCollisions = true;
	}
	
	public virtual void OnCollisionEnter (Collision collisionInfo) {
		if (!inFlight) return;
		if (isDestroyed) return;
		
		Debug.Log("missile hit " + collisionInfo.gameObject.name);
		
		MakeImpact(collisionInfo);
	}
			
	public virtual void MakeImpact (Collision collisionInfo) {
		if (inFlight) {
			if (trailParticle) trailParticle.enableEmission = false;
			
			// Only the first contact is used, both for where the deposit is placed and for the
			// body that was hit.
			ContactPoint contact = collisionInfo.contacts[0];
			
			if (depositOnImpact) {
				GameObject newObj = (GameObject) Instantiate(depositOnImpact, contact.point, transform.rotation);
				Rigidbody newRb = newObj.GetComponent<Rigidbody>();
				
				// A kinematic body makes UpdateMovement return early, so the missile stops
				// steering even though FixedUpdate still runs.
				myBody.detectCollisions = false;
				myBody.isKinematic = true;
				
				if (fixOnImpact) {
					if (contact.otherCollider.attachedRigidbody) {
						if (newRb) {
							// The joint is added to the body that was hit, so the deposit's
							// rigidbody is carried along with it.
							FixedJoint fix = contact.otherCollider.attachedRigidbody.gameObject.AddComponent<FixedJoint>();
							fix.connectedBody = newRb;
							fix.autoConfigureConnectedAnchor = true;
						} else {
							newObj.transform.parent = contact.otherCollider.attachedRigidbody.transform;
						}
						contact.otherCollider.attachedRigidbody.AddForceAtPosition(myBody.velocity, contact.point);
					} else {
						// When the hit collider has no rigidbody, making the deposit kinematic
						// keeps it fixed where it landed.
						if (newRb) newRb.isKinematic = true;
					}
				}
			}
			
			foreach (GameObject obj in removeOnImpact) {
				Destroy(obj);
			}
		}
		
		// This runs even without a deposit, so later collisions are ignored and FixedUpdate stops
		// driving the body.
		inFlight = false;
	}
	
	public virtual void Update () {

		if (isDestroyed) return;
		
		if (Time.time - startTime > lifeTime) EndMissile();
		
		
	}
	
	public virtual void FixedUpdate() {
		if (!inFlight) return;
		// After burnTime the velocity is no longer set here, so the body keeps moving under
		// ordinary physics.
		if (Time.time - startTime > burnTime) return;
		UpdateMovement();
	}
	
	public virtual void UpdateMovement () {
		if (myBody.isKinematic) return;
		UpdateFlight2();
		
		
		float maxRange = 12000;
		
		// forward is a unit vector, so this adds the length of the step to the distance used for
		// activation.
		traveled += engineStrength*startSpeedFact;
		Vector3 forw = transform.forward*engineStrength*startSpeedFact;
		// If the next position would be more than 12000 units from the world origin, the step is
		// zero, and Move then sets the velocity to zero.
		if ((transform.position + transform.forward*engineStrength*startSpeedFact).magnitude > maxRange) forw = new Vector3(0,0,0);
		// Multiplying the body's rotation by inverse(current) * wanted gives the helper's
		// rotation, so the body turns to face the new heading.
		Move(forw, Quaternion.Inverse(transform.rotation)*myLocation.rotation, new Vector3(0,0,0));
	
		// Activation happens once. When the distance first goes past activateDistance, goActivate
		// is enabled and the trail starts emitting.
		if (traveled > activateDistance) {
			if (!hasActivated) {
				if (goActivate) goActivate.SetActive(true);
				hasActivated = true;
				
				if (trailParticle) trailParticle.enableEmission = true;
			}
		}
	}
	
	public virtual void UpdateFlight2 () {
		
		myLocation.position = transform.position;
		
		startSpeedFactTarget = 1;
		
		float startIn = 0.1f;
		
		// Each fixed step closes 3% of the gap to 1. Starting from 0, the factor goes to 0.03 and
		// then 0.0591.
		startSpeedFact += ((-startSpeedFact+startSpeedFactTarget)*0.03f);
		
		// Eases toward flightSpeed + 0.1. With flightSpeed 1, strength 1 and a step of 0.02 s, it
		// rises to 1.01.
		engineStrength += (-engineStrength + (startIn+flightSpeed))*5*Time.deltaTime;
		
		myLocation.RotateAround(myLocation.position, myLocation.forward, 0f);
		myLocation.RotateAround(myLocation.position, myLocation.up, 0f);
		myLocation.RotateAround(myLocation.position, myLocation.right, 0f);
		
		// Heat seeking turns the flight toward a target found ahead.
		CheckDirection();
		flightVector = nextFlightVector;
		myLocation.rotation = Quaternion.LookRotation(flightVector);
	}
				
	public virtual void Move (Vector3 deltaPosition, Quaternion deltaRotation, Vector3 inputVector) {
		
		myBody.rotation = myBody.rotation * deltaRotation;
		
		// We apply the deltaPosition to our body directly
		Vector3 moveVector = deltaPosition;
		
		// Apply the delta position directly to the body
		
		if (myBody.isKinematic) {
			transform.position = transform.position + moveVector;
		} else {
			// Turns the step into a velocity. A step of 1.1 units with deltaTime 0.02 gives a
			// speed of 55 units per second.
			myBody.velocity = moveVector/Time.deltaTime;
		}
		
		
		
	}
	
	public virtual void EndMissile () {
		if (isDestroyed) return;
		// The flag is set before Destroy so that later Update calls return early and Destroy is
		// requested only once.
		isDestroyed = true;
		Destroy(gameObject);
	}
	
	public virtual void OnDestroy () {
		if (myLocation) Destroy(myLocation.gameObject);
	}
	
	public virtual void CheckDirection () {
		
		if (hasTarget) {
			if (!targetRB) hasTarget = false;
			else {
				float angle = Vector3.Angle(flightVector, -transform.position + targetRB.position);
				
				// A target that drifts more than 30 degrees off the current heading is dropped,
				// and a new scan follows at once.
				if (angle > 30) hasTarget = false;
			}
		}
		
		if (hasTarget == false) {
			RaycastHit hit = new RaycastHit();
			
			Ray ray = new Ray(transform.position, flightVector);
			
			if (Physics.Raycast(ray, out hit, detectDistance, heatSeekLayers)) {
				targetRB = hit.collider.attachedRigidbody;
				
				if (targetRB != null) print("get target " + targetRB.gameObject.name);
				// The flag is set even when the hit collider has no rigidbody. targetRB then stays
				// null, so the sphere cast below still runs.
				hasTarget = true;
			}
			
			if (!targetRB)
			if (Physics.SphereCast(ray, detectRadius, out hit, detectDistance, heatSeekLayers)) {
				targetRB = hit.collider.attachedRigidbody;
				hasTarget = true;
			}
		}
		
		if (hasTarget)
		if (targetRB) {
			Vector3 targetPos = -transform.position + targetRB.position;
			
			// With a step of 0.02 s and detectionPower 10, t is 0.2, so the heading moves 20% of
			// the way toward the target on each step.
			nextFlightVector = Vector3.Lerp(flightVector, targetPos.normalized, Time.deltaTime*detectionPower);
		}
	}


}
