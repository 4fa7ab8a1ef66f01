using System.Collections;
using UnityEngine;

/// <summary>
/// Spawns frogs for a stand switch: SpawnFrog(spawnId) places a copy of frogPrefabs[spawnId] at
/// spawnLocation.
/// </summary>
[System.Serializable]
public class fjFrogSpawner : MonoBehaviour {
	public GameObject[] frogPrefabs;
	public Transform spawnLocation;

	public virtual IEnumerator SpawnFrog(int spawnId){
		Instantiate(frogPrefabs[spawnId], spawnLocation.position, spawnLocation.rotation);
		yield return null;
	}
}
