using UnityEngine;

/// <summary>
/// Passes collisions on a part of a pad to the pad, looked up on the parent when no target is assigned.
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
		if ( target )
			target.ProcessCollision( collisionInfo.collider );
	}
}
