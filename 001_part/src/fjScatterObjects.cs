/*
 * Keeps a pool of positions for placing objects on terrain that surrounds the world origin like a
 * sphere. Start fills the pool from every object tagged Waypoint and also creates up to three
 * random drop points near each one, snapped to the terrain. DropObject takes a random position out
 * of the pool, and replaceLoc puts a position back. LockToSphericalFloor does the snapping by
 * raycasting toward the origin against terrainLayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class fjScatterObjects : MonoBehaviour
{
	public LayerMask terrainLayer;

	protected GameObject[] wayPointObjects;
	protected List<Vector3> wayPointList;

	protected List<Transform> randomDropLocations;

	public virtual void Start()
	{
		wayPointObjects = GameObject.FindGameObjectsWithTag("Waypoint");
		wayPointList = new List<Vector3>();
		randomDropLocations = new List<Transform>();
		float avDist = 0;

		GameObject spawnParent = new GameObject("dropParent");
		spawnParent.transform.position = new Vector3(0, 0, 0);

		for (int i = 0; i < wayPointObjects.Length; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				GameObject rgo = new GameObject("RandomDropObject");
				Transform rlp = rgo.transform;
				rlp.position = wayPointObjects[i].transform.position;
				Vector3 dir = fjScan.RandomUnitVector();
				// The integer Range gives an offset of up to 699 units in a random direction;
				// points that find no terrain within 12000 units are destroyed.
				rlp.position = rlp.position + dir * UnityEngine.Random.Range(0, 700);
				rlp.parent = spawnParent.transform;
				bool setLoc = LockToSphericalFloor(rlp.position, rlp, 12000, terrainLayer, -rlp.position.normalized, true);
				if (setLoc)
					randomDropLocations.Add(rlp);
				else
					Destroy(rgo);
			}
			wayPointList.Add(wayPointObjects[i].transform.position);
			avDist += wayPointObjects[i].transform.position.magnitude;
		}
		avDist /= wayPointObjects.Length;
		Debug.Log("waypoints " + wayPointObjects.Length + " av mag " + avDist);
	}

	public virtual void replaceLoc(Vector3 loc)
	{
		wayPointList.Add(loc);
	}

	/// <summary>
	/// Needs at least one drop location; with none, Range(0,0) returns 0 and the index access
	/// throws.
	/// </summary>
	public virtual Transform GetRandomDropLocation()
	{
		int index = UnityEngine.Random.Range(0, randomDropLocations.Count);
		return randomDropLocations[index];
	}

	public virtual Vector3 DropObject(Transform trans, bool orientateToLandscape)
	{
		if (wayPointList.Count <= 0)
		{
			return new Vector3(0, 0, 0);
		}
		int index = UnityEngine.Random.Range(0, wayPointList.Count);
		Vector3 v = wayPointList[index];
		// The chosen waypoint is removed even if the raycast then fails; a zero vector signals an
		// empty pool or a miss.
		wayPointList.RemoveAt(index);
		Vector3 castRay = v.normalized;
		// Casting inward from 5000 units out along the waypoint's direction finds the terrain
		// surface under it.
		Vector3 pos = castRay * 5000f;

		bool set = LockToSphericalFloor(pos, trans, 10000, terrainLayer, -castRay, orientateToLandscape);
		if (set)
		{
			return v;
		}
		return new Vector3(0, 0, 0);
	}

	/// <summary>
	/// Accepts only a hit within nearestDistance. The transform takes the hit normal, or the
	/// reversed cast direction, as its up, a forward from the cross product with world up, and a
	/// random spin about that up.
	/// </summary>
	public virtual bool LockToSphericalFloor(Vector3 pos, Transform t, float nearestDistance, int layerMask, Vector3 castRay, bool orientateToLandscape)
	{
		float yOffset = 0f;
		RaycastHit hit;

		Ray ray = new Ray(pos, castRay);

		if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
		{
			if (hit.distance <= nearestDistance)
			{
				t.position = hit.point - hit.normal * yOffset;

				Vector3 right;
				if (orientateToLandscape)
				{
					right = Vector3.Cross(hit.normal, new Vector3(0, 1, 0));
					t.rotation = Quaternion.LookRotation(right, hit.normal);
					t.RotateAround(t.position, hit.normal, UnityEngine.Random.Range(0f, 360f));
				}
				else
				{
					right = Vector3.Cross(-castRay, new Vector3(0, 1, 0));
					t.rotation = Quaternion.LookRotation(right, -castRay);
					t.RotateAround(t.position, -castRay, UnityEngine.Random.Range(0f, 360f));
				}
				return true;
			}
			else
			{
				Debug.Log("distance " + hit.distance);
				return false;
			}
		}
		return false;
	}
}
