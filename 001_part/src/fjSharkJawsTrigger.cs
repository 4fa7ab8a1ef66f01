/*
 * When a frog's rigidbody enters the trigger and that frog is neither killed nor done for, the
 * frog goes limp. The shark's kill coroutine is then started on the limb's rigidbody.
 */
using UnityEngine;

[System.Serializable]
public class fjSharkJawsTrigger : MonoBehaviour {

	public fjSharkController shark;
	
	public virtual void OnTriggerEnter (Collider other)
	 {
		if (other.attachedRigidbody)
		if (fjScan.IsFrog(other.attachedRigidbody.gameObject)) {
			fjFrogData fd = fjScan.GetFrogData(other.attachedRigidbody.gameObject);
			if (fd) {
				if (!fd.HasBeenKilled() && !fd.GetIsDoneFor()) {
					fd.GoLimp(true);
					
					fjRagdollLimbUnit limComp = other.attachedRigidbody.gameObject.GetComponent<fjRagdollLimbUnit>();
					if (limComp != null) 
					if (limComp.rigidbody != null)
					StartCoroutine(shark.StartKill(limComp.rigidbody, fd));
				}
			}
		}
	}

}
