/*
 * Flies a projectile by stepping its own transform every physics tick instead of using physics.
 * Each step first sphere-casts ahead over the step's length against shootLayers. A hit then either
 * ends the bullet, with a decal and optional explosion, or reflects it, halving its range and
 * speed. After the first two units of travel, CheckDirection steers toward a rigidbody found on
 * heatSeekLayers. DetectForward and CheckDirection both write nextFlightVector, and FixedUpdate
 * only copies that into flightVector at the start of the next step, so any steering or bounce
 * takes effect one step later.
 */
using System;
using UnityEngine;


#pragma warning disable 108

[Serializable()]
public class fjBullet : MonoBehaviour
{

	public float impactRadius = 0.2f;
	public float flightSpeed = 1.0f;
	public LayerMask shootLayers;
	public LayerMask heatSeekLayers;
	public float shotRange = 500.0f;
	public int maxRicochet;
	public float minRicochetAngle = 45.0f;
	public AudioSource[] ricochetSounds;
	public GameObject[] impacts;
	public float removalDelay = 3.0f;
	public bool useExplosion;
	public float explosiveForce = 1.0f;
	public float explosionRadius = 1.0f;
	public bool useImpactForce = true;
	public float impactForce = 1.0f;
	protected int impactId;
	protected int ricochet;
	protected float checkDistance;
	protected Vector3 flightVector;
	protected Vector3 nextFlightVector;
	protected bool inFlight = true;
	protected Vector3 lastLoc;
	protected Vector3 newLoc;
	protected float flightDist;
	public bool fixOnImpact;
	public Rigidbody bulletBody;
	protected Rigidbody targetRB;
	protected bool waitAFrame;
	public bool isLazer;
	protected bool isBlank;
	public float detectRadius = 3;
	public float detectDistance = 250.0f;
	public float detectionPower = 10.0f;
	protected bool hasTarget;
	public virtual void  Start()
	{
		// With no impact prefabs, impactId is -1 and every decal spawn below is skipped; otherwise
		// only the first prefab is ever used.
		if (impacts.Length < 1)
		{
			impactId = -1;
		}
		else
		{
			impactId = 0;
		}
		flightVector = transform.forward;
		nextFlightVector = flightVector;
		lastLoc = transform.position;
		newLoc = transform.position + flightVector;
		// The optional physical body stays kinematic and without collisions during flight; only a
		// hit with fixOnImpact set turns it back on.
		if (bulletBody != null)
		{
			bulletBody.isKinematic = true;
			bulletBody.detectCollisions = false;
		}
	}
	public virtual void  SetBlank()
	{
		isBlank = true;
	}
	public virtual void  FixedUpdate()
	{
		if (!inFlight)
		{
			return;
		}
		waitAFrame = false;
		// In FixedUpdate, Time.deltaTime is the fixed step, so flightSpeed 1 with a 0.02 s step
		// gives checkDistance 2 units per tick.
		checkDistance = flightSpeed * 100.0f * Time.deltaTime;
		// answer the question whether the target is where we want to go
		flightVector = nextFlightVector;
		DetectForward();
		// Set nowhere in this class, so with no other writer the move below always runs.
		if (waitAFrame)
		{
			return;
		}
		// it is possible that we allready ended the bullet while detecting
		if (!inFlight)
		{
			return;
		}
		lastLoc = transform.position;
		// After a bounce, checkDistance was cut to the hit distance, so this step stops at the
		// surface along the old direction, and the reflection is applied next tick.
		transform.position = transform.position + checkDistance * flightVector;
		flightDist = flightDist + checkDistance;
		// Example: range 500 at 2 units per tick ends after 250 ticks; a bounce at 300 units
		// travelled halves the range to 250, so the bullet ends in that same step.
		if (flightDist > shotRange)
		{
			EndBullet();
		}
		else
		{
			newLoc = transform.position;
			// never check direction in the beginning:
			if (flightDist > 2.0f)
			{
				CheckDirection();
			}
		}
	}
	public virtual void  ExplosiveForce()
	{
		if (!useExplosion)
		{
			return;
		}
		float falloff = 1.0f;
		fjPhysicsToolBox.GetInstance().PointExplosion(transform.position, 0, explosionRadius, explosiveForce, 0.2f, 0);
	}
	public virtual void  DetectForward()
	{
		// The cast starts one radius behind, so the sphere's front edge begins at the current
		// position and sweeps exactly checkDistance ahead; Unity's SphereCast misses colliders
		// already overlapping the start sphere.
		Ray shotRay = new Ray(transform.position - flightVector * impactRadius, flightVector);
		RaycastHit hit = new RaycastHit();
		if (Physics.SphereCast(shotRay, impactRadius, out hit, checkDistance, shootLayers))
		{
			// Decal up is the surface normal and its forward lies along the surface, derived from
			// the incoming direction.
			Quaternion rot = Quaternion.LookRotation(Vector3.Cross(-flightVector, hit.normal), hit.normal);
			GameObject newDecal = null;
			// Every hit counts, including the one that ends the bullet.
			ricochet++;
			// 0 degrees means a head-on hit and 90 a grazing one.
			float impactAngle = Vector3.Angle(-flightVector, hit.normal);
			bool checkExplosiveForce = false;
			bool isFinished = false;
			Rigidbody bodyImpact = hit.collider.attachedRigidbody;
			// On a moving body, the physical bullet is pushed 0.2 into the surface and welded with
			// a FixedJoint. On a static surface, it is left free just above the surface when the
			// hit is steeper than minRicochetAngle, otherwise embedded.
			if (fixOnImpact)
			{
				if (bodyImpact)
				{
					if (bulletBody != null)
					{
						bulletBody.transform.position = hit.point - hit.normal * 0.2f;
						bulletBody.isKinematic = false;
						bulletBody.velocity = new Vector3(0, 0, 0);
						bulletBody.angularVelocity = new Vector3(0, 0, 0);
						bulletBody.detectCollisions = true;
						FixedJoint joint = bodyImpact.gameObject.AddComponent<FixedJoint>();
						joint.connectedBody = bulletBody;
					}
				}
				else if (bulletBody != null)
				{
					bulletBody.detectCollisions = true;
					if (impactAngle > minRicochetAngle)
					{
						bulletBody.isKinematic = false;
						bulletBody.position = hit.point + hit.normal * 0.1f;
					}
					else
					{
						bulletBody.transform.position = hit.point - hit.normal * 0.2f;
					}
				}
			}
			if (bodyImpact)
			{
				if(!isBlank)
					bodyImpact.gameObject.SendMessage("HitByBullet", SendMessageOptions.DontRequireReceiver);
				if (isLazer)
				{
					checkExplosiveForce = true;
					isFinished = true;
				}
				if (!fixOnImpact)
				{
					transform.position = hit.point;
					// Parenting makes the bullet ride along with the hit body until it is
					// destroyed.
					transform.parent = bodyImpact.transform;
				}
				if (useImpactForce)
				{
					Vector3 pushDir = flightVector.normalized;
					fjPhysicsToolBox.GetInstance().ImpactExplosion(hit.point - pushDir * impactRadius * 0.2f, pushDir, impactRadius, 1.0f, impactForce, 0.1f, 0, shootLayers, true);
				}
			}
			else
			{
				checkExplosiveForce = true;
				isFinished = true;
			}
			// Rigidbody hits leave checkExplosiveForce false unless isLazer, so they always end
			// here. Example with maxRicochet 2 and minRicochetAngle 45: a static hit at 60 degrees
			// bounces, one at 30 ends. With the default maxRicochet of 0, the first hit always
			// ends.
			if (ricochet > maxRicochet || impactAngle < minRicochetAngle || !checkExplosiveForce)
			{
				EndBullet();
				ExplosiveForce();
				if (impactId >= 0)
					newDecal = (GameObject)Instantiate(impacts [impactId], hit.point, rot);
			}
			else
			{
				// reflexes!
				checkDistance = hit.distance;
				// Rotating the reversed direction 180 degrees about the normal mirrors it.
				// Example: flight (1,-1,0) on normal (0,1,0) gives (1,1,0).
				Quaternion aRot = Quaternion.AngleAxis(180.0f, hit.normal);
				Vector3 reflection = aRot * -flightVector;
				nextFlightVector = reflection;
				shotRange = shotRange / 2.0f;
				flightSpeed = flightSpeed / 2.0f;
				if (impactId >= 0)
					newDecal = (GameObject)Instantiate(impacts [impactId], hit.point, rot);
				if (ricochetSounds != null && ricochetSounds.Length > 0)
				{
					// The integer Range excludes its upper bound, so each index is a valid sound.
					int ricochetId = UnityEngine.Random.Range(0, ricochetSounds.Length);
					ricochetSounds[ricochetId].Play();
				}
			}
		}
	}
	public virtual void  EndBullet()
	{
		// The guard makes repeat calls harmless, so Destroy is scheduled only once; clearing
		// inFlight also stops FixedUpdate from moving the bullet.
		if (!inFlight)
		{
			return;
		}
		inFlight = false;
		GameObject.Destroy(gameObject, removalDelay);
	}
	public virtual void  CheckDirection()
	{
		// A destroyed target compares equal to null in Unity, so it is dropped here too.
		if (hasTarget)
		{
			if (targetRB == null)
			{
				hasTarget = false;
			}
			else
			{
				float a = Vector3.Angle(flightVector, -transform.position + targetRB.position);
				// if the target managed to get out of our range, forget about it!
				if (a > 30)
				{
					hasTarget = false;
					targetRB = null;
				}
			}
		}
		if (!hasTarget)
		{
			RaycastHit hit = new RaycastHit();
			Ray shotRay = new Ray(transform.position, flightVector);
			if (Physics.Raycast(shotRay, out hit, detectDistance, heatSeekLayers))
			{
				targetRB = hit.collider.attachedRigidbody;
				if (targetRB != null)
					Debug.Log("get target " + targetRB.gameObject.name);
				hasTarget = true;
			}

			// The thin ray is tried first; the wider sphere is tried only if the ray found nothing
			// with a rigidbody. hasTarget can stay true with no body, and the next call then
			// clears it.
			if (!targetRB)
			{
				if (Physics.SphereCast(shotRay, detectRadius, out hit, detectDistance, heatSeekLayers))
				{
					targetRB = hit.collider.attachedRigidbody;
					hasTarget = true;
				}
			}
		}
		// update the flightvector towards target:
		if (hasTarget)
		{
			if (targetRB)
			{
				Vector3 avector = -transform.position + targetRB.position;
				// Each tick blends part of the way toward the target: 0.02 s times detectionPower
				// 10 gives 20 percent. The blend is not renormalized, so the next step can be
				// slightly shorter.
				nextFlightVector = Vector3.Lerp(flightVector, avector.normalized, Time.deltaTime * detectionPower);
			}
		}
	}
}
