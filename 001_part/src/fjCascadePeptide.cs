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
		Vector3 vector = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
		vector.Normalize();
		float num = 1.5f;
		float num2 = 0f - num;
		// Spreads parts evenly along a random axis from -1.5 to 1.5 with 0.2 jitter. With 7 parts,
		// the first sits at -1.5 + 0.5/7 × 3 ≈ -1.29.
		float num3 = (float)pepCount * 1f;
		for (int i = 0; i < pepCount; i++)
		{
			Vector3 vector2 = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
			vector2.Normalize();
			Vector3 vector3 = (num2 + ((float)i + 0.5f) / num3 * num * 2f) * vector + vector2 * 0.2f;
			GameObject gameObject = null;
			if (i == 0)
			{
				// The existing part fills the first slot and the rest are clones, all parented
				// here.
				gameObject = peptidePart;
				gameObject.transform.position = base.transform.position + vector3;
			}
			else
			{
				gameObject = (GameObject)UnityEngine.Object.Instantiate(peptidePart, base.transform.position + vector3, base.transform.rotation);
			}
			gameObject.transform.parent = base.transform;
		}
		started = true;
	}

	public virtual void TurnTowards()
	{
		float num = 0.05f;
		Vector3 vector = targetFrog.GetRagdoll().headLimb.transform.position - base.transform.position;
		float f = Vector3.Angle(base.transform.forward, vector);
		Vector3 vector2 = Vector3.Cross(base.transform.forward, vector);
		// Torque grows with the angle in degrees between forward and the head.
		GetComponent<Rigidbody>().AddTorque(vector2 * f * num);
	}

	public virtual void Move(Vector3 deltaPosition)
	{
		Vector3 vector = deltaPosition;
		if (GetComponent<Rigidbody>().isKinematic)
		{
			base.transform.position = base.transform.position + vector;
		}
		else
		{
			// Sets velocity so one frame covers the delta, which means Move(v × 3) travels 3 units
			// per frame.
			GetComponent<Rigidbody>().velocity = vector / Time.deltaTime;
		}
	}

	public virtual void Update()
	{
		if (isCollected)
		{
			// Destruction happens the frame after collection is flagged.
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
			// Picks the nearest started, living frog strictly closer than attractionDistance.
			float num = attractionDistance;
			int num2 = -1;
			for (int i = 0; i < playerFrogs.Count; i++)
			{
				fjFrogData fjFrogData = playerFrogs[i];
				if (fjFrogData.frogStarted && !fjFrogData.HasBeenKilled())
				{
					float num3 = Vector3.Distance(fjFrogData.GetRagdoll().headLimb.transform.position, base.transform.position);
					if (!(num3 >= num))
					{
						num2 = i;
						num = num3;
					}
				}
			}
			if (num2 > -1)
			{
				targetFrog = playerFrogs[num2];
				isTargeted = true;
			}
		}
		if (!isTargeted)
		{
			// Without a target, it pulls toward the world origin at about 9.7 units/s² and is
			// discarded after 15 seconds.
			constantForce.force = -base.transform.position.normalized * 9.7f * GetComponent<Rigidbody>().mass;
			if (Time.time - startTime > 15f)
			{
				isCollected = true;
			}
		}
		else if (targetFrog != null)
		{
			// Aims at a point forwardOffset ahead of the head and is collected within
			// collectionDistance of it.
			Vector3 vector = targetFrog.GetRagdoll().headLimb.transform.position + targetFrog.GetRagdoll().headLimb.transform.forward * forwardOffset;
			float num4 = Vector3.Distance(vector, base.transform.position);
			TurnTowards();
			Vector3 vector2 = (-base.transform.position + vector).normalized;
			Move(vector2 * 3f);
			if (!(num4 >= collectionDistance))
			{
				Debug.Log("collect peptide");
				targetFrog.CollectPeptide();
				isCollected = true;
			}
		}
		else
		{
			// A destroyed target compares equal to null, so the search runs again.
			isTargeted = false;
		}
	}
}
