/*
 * Relays a HitExplosion received by this collider to the object that holds its attached rigidbody;
 * colliders without a rigidbody ignore it.
 */
using UnityEngine;

[System.Serializable]
public class fjExplosionPassUpwards : MonoBehaviour {

	public virtual void HitExplosion()
	{
		Collider col = gameObject.GetComponent<Collider>();
		if(col &&col.attachedRigidbody != null)
			col.attachedRigidbody.gameObject.SendMessage("HitExplosion");
	}

	public virtual void Main () {
	}
}
