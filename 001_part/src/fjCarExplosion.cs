/*
 * Forwards an explosion hit to the parent car controller's Explode.
 */
using UnityEngine;

[System.Serializable]
public class fjCarExplosion : MonoBehaviour {
	//bullet hits, etc
	public fjCarController parentObject;
	
	public virtual void HitExplosion()
	{
		parentObject.Explode();
	}
		
}
