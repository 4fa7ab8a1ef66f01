/*
 * On the server only, spawns startObjects strands at Start and can keep adding one per fixed or
 * random interval. Each strand is network-instantiated from a random prefab and given a drop
 * location from fjScatterObjects. The running total from fjAPPStrand caps spawning at
 * totalObjects.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class fjDistributeObjects : MonoBehaviour
{
	public bool autoStartSpawning;

	public float spawnInterval;

	public float minSpawnInterval;

	public float maxSpawnInterval;

	public bool useRandomInterval;

	public int totalObjects;

	public int startObjects;

	public GameObject[] objectList;

	protected fjScatterObjects scatter;

	public bool adjustScale;

	public float minScale;

	public float maxScale;

	public bool resetvars;

	public bool orientateToLandscape;

	public bool isSpawning;

	public fjDistributeObjects()
	{
		autoStartSpawning = true;
		spawnInterval = 5f;
		minSpawnInterval = 5f;
		maxSpawnInterval = 15f;
		totalObjects = 100;
		startObjects = 50;
		minScale = 10f;
		maxScale = 15f;
		orientateToLandscape = true;
	}

	public virtual void Awake()
	{
		// Static state in other classes is cleared in Awake, before this object's Start spawns
		// anything.
		if (resetvars)
		{
			fjSecretaseFlight.resetVars();
			fjAPPStrand.ResetStrands();
		}
	}

	public virtual void Start()
	{
		scatter = (fjScatterObjects)UnityEngine.Object.FindObjectOfType(typeof(fjScatterObjects));
		if (Network.isServer)
		{
			DistributeObjects();
			if (autoStartSpawning)
			{
				StartCoroutine_Auto(StartSpawning());
			}
		}
	}

	public virtual IEnumerator StartSpawning()
	{
		// The guard keeps a second loop from starting; the running loop stops only once isSpawning
		// is set false.
		if (isSpawning)
		{
			yield break;
		}
		isSpawning = true;
		while (isSpawning)
		{
			AddStrand();
			float interval = spawnInterval;
			if (useRandomInterval)
			{
				interval = UnityEngine.Random.Range(minSpawnInterval, maxSpawnInterval);
			}
			yield return new WaitForSeconds(interval);
		}
	}

	public virtual void DistributeObjects()
	{
		for (int i = 0; i < startObjects; i++)
		{
			AddStrand();
		}
	}

	public virtual void AddStrand()
	{
		if (fjAPPStrand.GetTotalStrands() >= totalObjects)
		{
			return;
		}
		Vector3 dropLocation = scatter.DropObject(base.transform, orientateToLandscape);
		// A zero drop location is treated as no location, and no strand is made.
		if (!(dropLocation.magnitude <= 0f))
		{
			// The integer range excludes its upper bound, so any index into objectList can be
			// picked.
			int prefabIndex = UnityEngine.Random.Range(0, objectList.Length);
			GameObject strandObject = (GameObject)Network.Instantiate(objectList[prefabIndex], base.transform.position, base.transform.rotation, 0);
			fjAPPStrand strand = strandObject.GetComponent<fjAPPStrand>();
			strand.replaceLoc = dropLocation;
			strand.scatter = scatter;
		}
	}
}
