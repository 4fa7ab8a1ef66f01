/*
 * Forwards each collision on this collider to a fjMatressBouncer, taken from the parent object
 * when none is assigned; collisions are dropped while no target exists.
 */
using UnityEngine;

[System.Serializable]
public class fjCollisionPassUpwards : MonoBehaviour {
	
	public fjMatressBouncer target;
	
	public virtual void Start ( ){
		if(target == null)
			target = (fjMatressBouncer)transform.parent.gameObject.GetComponent(typeof(fjMatressBouncer));
	}

	public virtual void OnCollisionEnter (Collision collisionInfo) {
		if(target == null) return;
		target.ProcessCollision(collisionInfo);
	}
	

	public virtual void Main () {
	}
}
