using UnityEngine;

/// <summary>
/// Looks up the parent pad when no target is assigned; it does not forward collisions.
/// </summary>
public class fjSwitchCollisionPassUpwards : MonoBehaviour 
{
	public fjSwitchPadDetection target;

	// Use this for initialization
	void Start () {
		if ( target == null )
			target = (fjSwitchPadDetection)transform.parent.gameObject.GetComponent( typeof( fjSwitchPadDetection ) );
	}

	void OnCollisionEnter( Collision collisionInfo ){
	}
}
