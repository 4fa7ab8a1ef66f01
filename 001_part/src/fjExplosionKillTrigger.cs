using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[Serializable]
public class fjExplosionKillTrigger : MonoBehaviour 
{
	
	public bool isLive = true;		// cleared once activeTime has passed

	public float activeTime = 0.1f;		// time for which it is lethal, generates explosive impulse on corpses thereof

	protected float startTime;

	public bool killFrogs = true;				// auto-kills things within killRadius

	public bool killAvatars = false;			// also kills locally controlled avatar

	public bool chainExplosion = true;			// blows up other bombs within killRadius

	public float killRadius = 2.0f;

	public float minImpactRadius = 1.0f;

	public float maxImpactRadius = 12.0f;

	public float explosionForce = 100.0f;

	public float upwardsFactor = 0.0f;			// proportion of explosive force directed upwards

	public float vaperizeDelay = 1.0f;			// delay before vaporizing frogs in range

	public bool useExplosiveForce = true;

	protected SphereCollider sphereCol;


	public virtual void  Awake ()
	{
		//size the sphere collider to the effective explosive radius
		startTime = Time.time;
		// A SphereCollider is required here; its radius and trigger flag are set from killRadius
		// before Start runs.
		sphereCol = GetComponent<SphereCollider>();
		sphereCol.radius = killRadius;
		sphereCol.isTrigger = true;
	}

	/// <summary>
	/// This scales explosionForce by rf, and only changes the impulse if called before Start.
	/// </summary>
	public virtual void ReduceForce(float rf)
	{
		explosionForce *= rf;
	}

	public virtual IEnumerator Start ()
	{
		List<fjFrogData> frogs = null;
		fjFrogData frog = null;
		
		if (killFrogs)
		{
			frogs = fjFrogManager.GetInstance().GetNPCsInRange(transform.position, killRadius);

			foreach (fjFrogData g in frogs)
			{				
				frog = g;
				if (frog.HasBeenKilled () != true)
				{
					// Each kill runs as a coroutine on this component, so it waits vaperizeDelay
					// seconds without blocking the rest of Start.
					StartCoroutine (frog.Vaperize (vaperizeDelay));
				}
			}

			// Players are checked only when killFrogs is also set; killAvatars alone kills
			// nothing.
			if (killAvatars)
			{
				frogs = fjFrogManager.GetInstance().GetPlayersInRange(transform.position, killRadius);
				
				foreach (fjFrogData g in frogs)
				{				
					frog = g;
					if (frog.HasBeenKilled () != true)
					{
						StartCoroutine (frog.Vaperize (vaperizeDelay));
					}
				}
			}
		}
		

		if (useExplosiveForce)
			fjPhysicsToolBox.GetInstance().PointExplosion(transform.position, minImpactRadius, maxImpactRadius, 
			                                              explosionForce, activeTime, upwardsFactor);

		// Chain reactions wait 0.1 s, so nearby bombs are set off only after this explosion's own
		// kills and impulse have been applied.
		yield return new WaitForSeconds(0.1f); // go ahead and set off chain-reactions on other bombs that were excluded
		if (chainExplosion) { // special handling to make chain reactions during explosion
			Collider[] hitColliders = Physics.OverlapSphere(transform.position, killRadius);
			foreach (Collider c in hitColliders) {
				if (c.attachedRigidbody) {
					// DontRequireReceiver lets this reach every rigidbody in range; only those
					// with a HitExplosion handler react.
					c.attachedRigidbody.SendMessage("HitExplosion",SendMessageOptions.DontRequireReceiver);
				}
			}				
		}
	
	}

	public virtual void Update ()
	{	  // make inactive after activeTime
		// isLive is cleared only once more than activeTime seconds have passed since Awake, never
		// sooner.
		if ( (Time.time - startTime) > activeTime  )
		{
			isLive = false;
		}
	}
	public virtual void Main ()
	{
	}
}
