/*
 * Spawns networked copies of a prefab on the server at a fixed or random interval. Start waits for
 * the end of a frame and, when autoStartSpawning is set, launches the StartSpawning loop, which
 * calls SpawnItem numberToSpawn times per cycle until OnDisable clears isSpawning. SpawnItem
 * returns early when fjSecretaseFlight.CanSpawn rejects this bag, and otherwise takes positions
 * either in turn from spawnLocations or from the scatter component's random drop points.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class fjSpawnSecretase : MonoBehaviour
{
	public Transform[] spawnLocations;

	public GameObject objectToSpawn;

	protected int currentSpawn;

	public float spawnInterval;

	public float minSpawnInterval;

	public float maxSpawnInterval;

	public bool useRandomInterval;

	public int numberToSpawn;

	protected bool isSpawning;

	public bool autoStartSpawning;

	public bool useSurfaceSpawn;

	protected fjScatterObjects scatterObjects;

	public int bag;

	public fjSpawnSecretase()
	{
		spawnInterval = 3f;
		minSpawnInterval = 1f;
		maxSpawnInterval = 3f;
		numberToSpawn = 1;
		autoStartSpawning = true;
		bag = 1;
	}

	public System.Collections.IEnumerator Start()
	{
		scatterObjects = gameObject.GetComponent<fjScatterObjects>();
		yield return new WaitForEndOfFrame();
		if (Network.isServer && autoStartSpawning)
		{
			StartCoroutine_Auto(StartSpawning());
		}
		yield break;
	}

	public virtual System.Collections.IEnumerator StartSpawning()
	{
		// Prevents a second loop from running at the same time.
		if (isSpawning)
		{
			yield break;
		}
		isSpawning = true;
		while (isSpawning)
		{
			for (int i = 0; i < numberToSpawn; i++)
			{
				SpawnItem();
			}
			float interval = spawnInterval;
			if (useRandomInterval)
			{
				interval = UnityEngine.Random.Range(minSpawnInterval, maxSpawnInterval);
			}
			yield return new WaitForSeconds(interval);
		}
	}

	public virtual void SpawnItem()
	{
		if (!fjSecretaseFlight.CanSpawn(bag)) return;
		Transform spawnT = null;
		if (!useSurfaceSpawn)
		{
			// Steps through spawnLocations in order and wraps to the first after the last.
			spawnT = spawnLocations[currentSpawn];
			currentSpawn++;
			if (currentSpawn >= spawnLocations.Length)
			{
				currentSpawn = 0;
			}
		}
		else
		{
			spawnT = scatterObjects.GetRandomDropLocation();
		}
		GameObject o = Network.Instantiate(objectToSpawn, spawnT.position, spawnT.rotation, 0) as GameObject;
	}

	public virtual void OnDisable()
	{
		// The loop ends after its current wait finishes.
		isSpawning = false;
	}
}
