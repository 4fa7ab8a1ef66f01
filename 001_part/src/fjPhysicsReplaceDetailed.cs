/*
 * Swaps this object for an instance of replacePrefab on the first trigger enter, copying position,
 * rotation and local scale. Start makes the collider a trigger and the body kinematic, so contact
 * only fires the swap.
 */
using UnityEngine;
using System;

[System.Serializable]
public class fjPhysicsReplaceDetailed : MonoBehaviour
{
		public GameObject replacePrefab;
		
		protected bool isReplaced= false;
		
		public virtual void Start ()
		{
				Collider collider = gameObject.GetComponent<Collider>();
			if (collider != null)
			{
				collider.isTrigger = true;
			}
				Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
			if (rigidbody != null)
			{
				rigidbody.isKinematic = true;
			}
		}
		
		public virtual void ReAssemble ()
		{
		if (isReplaced)
		{
			return;
		}
		var replaced = (GameObject)Instantiate(replacePrefab, transform.position, transform.rotation);
		replaced.transform.localScale = transform.localScale;
		// Destroy takes effect at the end of the frame, so this flag stops a second enter in the
		// same frame from spawning again.
		isReplaced = true;
		Destroy(gameObject);
		}

		public virtual void OnTriggerEnter ()
		{
				ReAssemble();
		}
}
