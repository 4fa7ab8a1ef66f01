/*
 * Places fixingPrefab as a child at this transform when AddFixing is called. The launcher calls it
 * on all fixings when it starts.
 */
using UnityEngine;

[System.Serializable]
public class fjWeaponFixing : MonoBehaviour {

	public WeaponFixing fixing;
	
	public GameObject fixingPrefab;
	
	
	public virtual void AddFixing () {
		if (fixingPrefab) {
			GameObject fixObj = (GameObject) Instantiate(fixingPrefab, transform.position, transform.rotation);
			fixObj.transform.parent = transform;
		}
	}
	
	
	public virtual void Update () {
	}
}
