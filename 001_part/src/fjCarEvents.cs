/*
 * Counts bullet hits and forwards explosion hits to the linked car controller's Explode.
 */
using UnityEngine;

[System.Serializable]
public class fjCarEvents : MonoBehaviour {
	//bullet hits, etc
	public fjCarController target;
	
	protected int shotCount = 0;
	
	
	public virtual void HitByBullet() {
		Debug.Log("hitbybullet fjCarEvents");
		shotCount++;
	}
	
	public virtual void HitExplosion(){
		target.Explode();
	}
}
