/*
 * Places a cluster of peptide parts around this object and steers it toward the nearest live
 * player frog. Until a frog within attractionDistance is found, the cluster is pulled toward the
 * world origin and is dropped after 15 seconds. Once it has a target, it turns toward the frog and
 * moves toward a point forwardOffset ahead of the frog's head, and counts as collected within
 * collectionDistance. A collected cluster is destroyed on the next Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class fjCascadePeptide : MonoBehaviour
{
	public GameObject peptidePart;

	public int pepCount;

	public float forwardOffset;

	public float collectionDistance;

	public float attractionDistance;

	protected ConstantForce constantForce;

	protected bool started;

	protected fjFrogData targetFrog;

	protected bool isTargeted;

	protected float startTime;

	protected bool isCollected;

	public fjCascadePeptide()
	{
		pepCount = 7;
		forwardOffset = 10f;
		collectionDistance = 2f;
		attractionDistance = 100f;
	}

	public virtual void Start()
	{
		StartPeptide();
	}

	public virtual void StartPeptide()
	{
		if (!constantForce)
		{
			constantForce = base.gameObject.GetComponent<ConstantForce>();
		}
		ArrangePeptides();
		startTime = Time.time;
	}

	public virtual void ArrangePeptides()
	{
		Vector3 axis = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
		axis.Normalize();
		float halfLength = 1.5f;
		float axisStart = -halfLength;
		float partCount = (float)pepCount;
		for (int i = 0; i < pepCount; i++)
		{
			Vector3 jitter = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
			jitter.Normalize();
			// Parts are spaced evenly along a 3-unit segment on a random axis, with 0.2 of jitter;
			// with 7 parts the first sits near -1.29 and the last near 1.29.
			Vector3 offset = (axisStart + ((float)i + 0.5f) / partCount * halfLength * 2f) * axis + jitter * 0.2f;
			GameObject part = null;
			if (i == 0)
			{
				// The first part reuses the referenced object itself, and the others are copies.
				part = peptidePart;
				part.transform.position = base.transform.position + offset;
			}
			else
			{
				part = (GameObject)UnityEngine.Object.Instantiate(peptidePart, base.transform.position + offset, base.transform.rotation);
			}
			part.transform.parent = base.transform;
		}
		started = true;
	}

	public virtual void TurnTowards()
	{
		float torqueFactor = 0.05f;
		Vector3 toHead = targetFrog.GetRagdoll().headLimb.transform.position - base.transform.position;
		float angle = Vector3.Angle(base.transform.forward, toHead);
		Vector3 axis = Vector3.Cross(base.transform.forward, toHead);
		// Torque grows with the angle in degrees and with the cross product, whose length also
		// grows with distance to the head.
		GetComponent<Rigidbody>().AddTorque(axis * angle * torqueFactor);
	}

	public virtual void Move(Vector3 deltaPosition)
	{
		if (GetComponent<Rigidbody>().isKinematic)
		{
			base.transform.position = base.transform.position + deltaPosition;
		}
		else
		{
			// The velocity is set so that the body covers deltaPosition in one frame; Update
			// passes 3 units, so the speed is 3 / deltaTime.
			GetComponent<Rigidbody>().velocity = deltaPosition / Time.deltaTime;
		}
	}

	public virtual void Update()
	{
		if (isCollected)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (!started)
		{
			return;
		}
		if (!isTargeted)
		{
			List<fjFrogData> playerFrogs = fjScan.GetPlayerFrogs();
			float nearestDistance = attractionDistance;
			int nearestIndex = -1;
			for (int i = 0; i < playerFrogs.Count; i++)
			{
				fjFrogData frog = playerFrogs[i];
				if (frog.frogStarted && !frog.HasBeenKilled())
				{
					float distance = Vector3.Distance(frog.GetRagdoll().headLimb.transform.position, base.transform.position);
					// Only frogs strictly closer than the best distance so far, which starts at
					// attractionDistance, can win.
					if (!(distance >= nearestDistance))
					{
						nearestIndex = i;
						nearestDistance = distance;
					}
				}
			}
			if (nearestIndex > -1)
			{
				targetFrog = playerFrogs[nearestIndex];
				isTargeted = true;
			}
		}
		if (!isTargeted)
		{
			// A constant pull toward the world origin with a size of 9.7 times mass.
			constantForce.force = -base.transform.position.normalized * 9.7f * GetComponent<Rigidbody>().mass;
			if (Time.time - startTime > 15f)
			{
				isCollected = true;
			}
		}
		else if (targetFrog != null)
		{
			Vector3 aimPoint = targetFrog.GetRagdoll().headLimb.transform.position + targetFrog.GetRagdoll().headLimb.transform.forward * forwardOffset;
			float aimDistance = Vector3.Distance(aimPoint, base.transform.position);
			TurnTowards();
			Vector3 direction = (-base.transform.position + aimPoint).normalized;
			Move(direction * 3f);
			if (!(aimDistance >= collectionDistance))
			{
				Debug.Log("collect peptide");
				targetFrog.CollectPeptide();
				isCollected = true;
			}
		}
		else
		{
			// A lost target clears the flag, so the search runs again on the next frame.
			isTargeted = false;
		}
	}
}
