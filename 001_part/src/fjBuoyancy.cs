/*
 * Gives a rigidbody buoyancy. Start samples points on a grid inside the collider's bounds, stores
 * them in local space, merges the closest pairs until at most voxelsLimit remain, and splits the
 * total lift (from mass and density) evenly across them. While isFloating is set, each FixedUpdate
 * pushes every point that is below the water level (flat, or raised by one Gerstner wave) with its
 * share of the lift plus velocity damping, all scaled by sinkFactor. Update switches isFloating by
 * comparing the body height with the water level plus submergeOffset. Sink fades sinkFactor to
 * zero over a given time.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class fjBuoyancy : MonoBehaviour
{
	public float density;

	public int slicesPerAxis;

	public bool isConcave;

	public int voxelsLimit;

	/// <summary>
	/// Stays at -10000 unless an object tagged "WaterSurface" exists at Start, in which case it
	/// becomes that object's height minus 0.3.
	/// </summary>
	protected float baseWaterLevel;

	private float DAMPFER;

	private float WATER_DENSITY;

	private float voxelHalfHeight;

	private Vector3 localArchimedesForce;

	private List<Vector3> voxels;

	private bool isMeshCollider;

	private List<Vector3[]> forces;

	public Collider targetCollider;

	public bool isFloating;

	public float submergeOffset;

	public bool setCenterOfMass;

	public bool considerWaves;

	public bool usesProxy;

	public bool freezeAtCurrentHeight;

	public Transform centerOfMassTransform;

	public bool isSinking;

	public float sinkFactor;

	protected float startSinkTime;

	protected float sinkTime;

	public float minSubmergeOffset;

	[NonSerialized]
	protected static int firstIndex;

	[NonSerialized]
	protected static int secondIndex;

	public fjBuoyancy()
	{
		density = 500f;
		slicesPerAxis = 2;
		voxelsLimit = 16;
		baseWaterLevel = -10000f;
		DAMPFER = 0.1f;
		WATER_DENSITY = 1000f;
		setCenterOfMass = true;
		considerWaves = true;
		sinkFactor = 1f;
		sinkTime = 2f;
	}

	public virtual void Start()
	{
		GameObject waterSurface = GameObject.FindWithTag("WaterSurface");
		if (waterSurface != null)
		{
			baseWaterLevel = waterSurface.transform.position.y - 0.3f;
		}
		if (freezeAtCurrentHeight)
		{
			// Chooses the offset that puts the effective water level at the current height of
			// centerOfMassTransform, which must be assigned when this flag is set.
			submergeOffset = -baseWaterLevel + centerOfMassTransform.position.y;
		}
		forces = new List<Vector3[]>();
		Quaternion rotation = base.transform.rotation;
		Vector3 position = base.transform.position;
		// The pose is cleared so that the collider's world bounds line up with the object's own
		// axes while the points are sampled; it is restored once slicing is done.
		base.transform.rotation = Quaternion.identity;
		base.transform.position = Vector3.zero;
		isMeshCollider = false;
		if (targetCollider == null)
		{
			targetCollider = base.gameObject.AddComponent<MeshCollider>();
			Debug.Log("fjBuoyancy:: meshcollider created");
		}
		isMeshCollider = targetCollider is MeshCollider;
		Bounds bounds = targetCollider.bounds;
		// These two lines pick the smallest bounds dimension, then split it into 2 * slicesPerAxis
		// parts; bounds of 4 x 2 x 6 with 2 slices give 2 / 4 = 0.5.
		voxelHalfHeight = ((!(bounds.size.x >= bounds.size.y)) ? bounds.size.x : bounds.size.y);
		voxelHalfHeight = ((!(bounds.size.z >= voxelHalfHeight)) ? bounds.size.z : voxelHalfHeight);
		voxelHalfHeight /= (float)(2 * slicesPerAxis);
		if (GetComponent<Rigidbody>() == null)
		{
			Debug.Log("No rigid body");
		}
		if (setCenterOfMass)
		{
			// The y term is multiplied by zero, so the centre of mass is just the bounds centre
			// converted to local space.
			GetComponent<Rigidbody>().centerOfMass = new Vector3(0, -bounds.extents.y * 0f, 0f) + base.transform.InverseTransformPoint(bounds.center);
		}
		voxels = SliceIntoVoxels(isMeshCollider && isConcave);
		base.transform.rotation = rotation;
		base.transform.position = position;
		// Volume comes from mass over density, and the lift equals the weight of water displaced
		// by that volume. Mass 100 and density 500 give 0.2, so the lift is 1000 * 9.81 * 0.2 =
		// 1962, about 122.6 for each of 16 points. The force is divided by the count after
		// welding.
		float volume = GetComponent<Rigidbody>().mass / density;
		WeldPoints(voxels, voxelsLimit);
		float buoyantForce = WATER_DENSITY * Mathf.Abs(Physics.gravity.y) * volume;
		localArchimedesForce = new Vector3(0f, buoyantForce, 0f) / (float)voxels.Count;
		if (usesProxy)
		{
			targetCollider.gameObject.SetActive(false);
		}
	}

	public virtual void ChangeOffset(float ud)
	{
		// Zero input is skipped; otherwise the offset moves by ud per second and is clamped to the
		// range from minSubmergeOffset to 15000.
		if (!(ud == 0f))
		{
			submergeOffset += ud * Time.deltaTime;
			submergeOffset = ((!(submergeOffset >= minSubmergeOffset)) ? minSubmergeOffset : submergeOffset);
			submergeOffset = ((!(submergeOffset <= 15000f)) ? 15000f : submergeOffset);
		}
	}

	private List<Vector3> SliceIntoVoxels(bool concave)
	{
		// Capacity is the full grid of slicesPerAxis cubed cells, one point per cell centre.
		List<Vector3> list = new List<Vector3>(slicesPerAxis * slicesPerAxis * slicesPerAxis);
		if (concave)
		{
			MeshCollider meshCollider = targetCollider as MeshCollider;
			bool convex = meshCollider.convex;
			// Convex is switched off for the inside test and set back afterwards.
			meshCollider.convex = false;
			Bounds bounds = targetCollider.bounds;
			for (int i = 0; i < slicesPerAxis; i++)
			{
				for (int j = 0; j < slicesPerAxis; j++)
				{
					for (int k = 0; k < slicesPerAxis; k++)
					{
						// Cell centre along each axis; a bounds min of 0, size 4 and 2 slices
						// gives 1 and 3.
						float x = bounds.min.x + bounds.size.x / (float)slicesPerAxis * (0.5f + (float)i);
						float y = bounds.min.y + bounds.size.y / (float)slicesPerAxis * (0.5f + (float)j);
						float z = bounds.min.z + bounds.size.z / (float)slicesPerAxis * (0.5f + (float)k);
						// Points are stored in local space so that FixedUpdate can turn them back
						// into world positions as the body moves.
						Vector3 localPoint = base.transform.InverseTransformPoint(new Vector3(x, y, z));
						if (PointIsInsideMeshCollider(meshCollider, localPoint))
						{
							list.Add(localPoint);
						}
					}
				}
			}
			if (list.Count == 0)
			{
				// Adds a fallback point when no grid point tested as inside, so the list is never
				// empty when Start divides by its count.
				list.Add(bounds.center);
			}
			meshCollider.convex = convex;
		}
		else
		{
			Collider collider = targetCollider;
			if (!collider)
			{
				Debug.Log("No Collider found");
			}
			Bounds bounds = collider.bounds;
			for (int i = 0; i < slicesPerAxis; i++)
			{
				for (int j = 0; j < slicesPerAxis; j++)
				{
					for (int k = 0; k < slicesPerAxis; k++)
					{
						float x = bounds.min.x + bounds.size.x / (float)slicesPerAxis * (0.5f + (float)i);
						float y = bounds.min.y + bounds.size.y / (float)slicesPerAxis * (0.5f + (float)j);
						float z = bounds.min.z + bounds.size.z / (float)slicesPerAxis * (0.5f + (float)k);
						Vector3 localPoint = base.transform.InverseTransformPoint(new Vector3(x, y, z));
						list.Add(localPoint);
					}
				}
			}
		}
		return list;
	}

	public static bool PointIsInsideMeshCollider(Collider c, Vector3 p)
	{
		Vector3[] directions = new Vector3[6]
		{
			Vector3.up,
			Vector3.down,
			Vector3.left,
			Vector3.right,
			Vector3.forward,
			Vector3.back
		};
		for (int i = 0; i < directions.Length; i++)
		{
			RaycastHit hitInfo = default(RaycastHit);
			// Each ray starts 1000 units out and is limited to 1000 units, so it must hit the
			// collider before it reaches p. The point counts as inside only if the rays from all
			// six axis directions hit.
			if (!c.Raycast(new Ray(p - directions[i] * 1000f, directions[i]), out hitInfo, 1000f))
			{
				return false;
			}
		}
		return true;
	}

	public static void FindClosestPoints(List<Vector3> list)
	{
		// This is a brute-force search over all pairs. j always exceeds i, so secondIndex >
		// firstIndex, and with fewer than two points the indices stay at 0 and 1.
		float minDistance = float.MaxValue;
		firstIndex = 0;
		secondIndex = 1;
		for (int i = 0; i < list.Count - 1; i++)
		{
			for (int j = i + 1; j < list.Count; j++)
			{
				float distance = Vector3.Distance(list[i], list[j]);
				if (distance < minDistance)
				{
					minDistance = distance;
					firstIndex = i;
					secondIndex = j;
				}
			}
		}
	}

	public static void WeldPoints(List<Vector3> list, int targetCount)
	{
		// Lists of two or fewer points, or a target below 2, are left unchanged.
		if (list.Count <= 2 || targetCount < 2)
		{
			return;
		}
		// Each pass replaces the closest pair with its midpoint, so the count drops by one per
		// pass; 27 points with a limit of 16 need 11 merges.
		while (list.Count > targetCount)
		{
			FindClosestPoints(list);
			Vector3 midpoint = (list[firstIndex] + list[secondIndex]) * 0.5f;
			// The higher index is removed first so that the lower index still points at the right
			// element.
			list.RemoveAt(secondIndex);
			list.RemoveAt(firstIndex);
			list.Add(midpoint);
		}
	}

	private float GetWaterLevel(float x, float z)
	{
		// With waves, only the vertical part of a single fixed wave is used, so the level moves by
		// up to 0.4 around baseWaterLevel + submergeOffset.
		return (!considerWaves) ? (baseWaterLevel + submergeOffset) : (GerstnerOffsets(new Vector2(x, z), 0.2f, 0.4f, 3.8f, 0.9f, new Vector2(0.4f, 0.35f)).y + baseWaterLevel + submergeOffset);
	}

	public virtual Vector3 GerstnerOffsets(Vector2 xzVtx, float steepness, float amp, float freq, float speed, Vector2 dir)
	{
		Vector3 result = default(Vector3);
		// The Vector2 arguments widen to Vector3 with z = 0, so the dot product is dir.x * x +
		// dir.y * z.
		result.x = steepness * amp * dir.x * Mathf.Cos(freq * Vector3.Dot(dir, xzVtx) + speed * Time.time);
		result.z = steepness * amp * dir.y * Mathf.Cos(freq * Vector3.Dot(dir, xzVtx) + speed * Time.time);
		result.y = amp * Mathf.Sin(freq * Vector3.Dot(dir, xzVtx) + speed * Time.time);
		return result;
	}

	public virtual void Update()
	{
		if (!isFloating)
		{
			// A body goes into the floating state when it drops below the effective level and
			// leaves it once it is above, damping its motion only on the way in.
			if (!(GetComponent<Rigidbody>().position.y >= baseWaterLevel + submergeOffset))
			{
				RemoveForce();
				isFloating = true;
			}
		}
		else if (!(GetComponent<Rigidbody>().position.y <= baseWaterLevel + submergeOffset))
		{
			isFloating = false;
		}
	}

	public virtual void RemoveForce()
	{
		if (!GetComponent<Rigidbody>().isKinematic && !isSinking)
		{
			Vector3 velocity = GetComponent<Rigidbody>().velocity;
			// On entry, horizontal velocity is cut to 30%, vertical to 70% and spin to 80%;
			// kinematic or sinking bodies are left alone.
			GetComponent<Rigidbody>().velocity = new Vector3(velocity.x * 0.3f, velocity.y * 0.7f, velocity.z * 0.3f);
			GetComponent<Rigidbody>().angularVelocity = GetComponent<Rigidbody>().angularVelocity * 0.8f;
		}
	}

	public virtual void Sink(float _sinkTime)
	{
		// Repeat calls are ignored while a sink is already running, so the first start time and
		// duration hold.
		if (!isSinking)
		{
			startSinkTime = Time.time;
			isSinking = true;
			sinkTime = _sinkTime;
		}
	}

	public virtual void FixedUpdate()
	{
		// forces is null until Start has run, so this also blocks physics before setup.
		if (!isFloating || GetComponent<Rigidbody>().isKinematic || RuntimeServices.EqualityOperator(forces, null))
		{
			return;
		}
		forces.Clear();
		if (isSinking)
		{
			// Falls linearly from 1 to 0 over sinkTime and is clamped at 0; with a sinkTime of 2,
			// half a second in gives 0.75.
			sinkFactor = 1f - (Time.time - startSinkTime) / sinkTime;
			sinkFactor = ((!(sinkFactor >= 0f)) ? 0f : sinkFactor);
		}
		if (!(sinkFactor < 0f))
		{
			foreach (Vector3 voxel in voxels)
			{
				Vector3 worldPoint = base.transform.TransformPoint(voxel);
				float waterLevel = GetWaterLevel(worldPoint.x, worldPoint.z);
				// A point takes part once its bottom, the centre minus voxelHalfHeight, is below
				// the water.
				if (!(worldPoint.y - voxelHalfHeight >= waterLevel))
				{
					// The fraction is 0 with water at the point's bottom, 0.5 at its centre and 1
					// at its top, then clamped to that range.
					float submerged = (waterLevel - worldPoint.y) / (2f * voxelHalfHeight) + 0.5f;
					submerged = ((!(submerged <= 1f)) ? 1f : ((!(submerged >= 0f)) ? 0f : submerged));
					Vector3 pointVelocity = GetComponent<Rigidbody>().GetPointVelocity(worldPoint);
					Vector3 damping = -pointVelocity * DAMPFER * GetComponent<Rigidbody>().mass;
					// The square root favours shallow points; half submerged yields about 0.71 of
					// the share. Damping opposes the point's velocity in proportion to mass. The
					// stored force does not include sinkFactor.
					Vector3 force = damping + Mathf.Sqrt(submerged) * localArchimedesForce;
					GetComponent<Rigidbody>().AddForceAtPosition(force * sinkFactor, worldPoint);
					forces.Add(new Vector3[2] { worldPoint, force });
				}
			}
		}
	}

	public virtual void OnDrawGizmos()
	{
		// Yellow cubes mark every point; cyan cubes and lines mark the pushed points, each line
		// being force over mass.
		if (isFloating && !RuntimeServices.EqualityOperator(voxels, null) && !RuntimeServices.EqualityOperator(forces, null))
		{
			float cubeSize = 0.05f;
			Gizmos.color = Color.yellow;
			foreach (Vector3 voxel in voxels)
			{
				Gizmos.DrawCube(base.transform.TransformPoint(voxel), new Vector3(cubeSize, cubeSize, cubeSize));
			}
			Gizmos.color = Color.cyan;
			foreach (Vector3[] pointForce in forces)
			{
				Gizmos.DrawCube(pointForce[0], new Vector3(cubeSize, cubeSize, cubeSize));
				Gizmos.DrawLine(pointForce[0], pointForce[0] + pointForce[1] / GetComponent<Rigidbody>().mass);
			}
		}
	}
}
