/*
 * A pad that fires once when a player frog presses it. Start stores the movable part's rest
 * position and a pressed position switchDepth along its down axis. ProcessCollision is reached
 * from triggers here or from collisions passed up by child parts. It requires a rigidbody, an
 * optional layer match and a player frog, then sinks the part, plays the sound and messages every
 * target. ResetSwitch, called by the spawner, raises the part and re-arms the pad.
 */
using UnityEngine;

public class fjSwitchPadDetection : MonoBehaviour {
	public bool onlyReactToLayer;
	public LayerMask layerMask;
	public bool onlyByPlayerFrog=true;
	protected Vector3 deActiveLoc;
	public float switchDepth=0.18f;
	public GameObject movableComponent;
	protected Vector3 activeLoc;
	protected bool switchActivated;
	public GameObject[] switchTargets;
	public AudioSource audioSource;
	protected float activeTime;

	public void Start()
	{
		activeTime = Time.time;
		deActiveLoc = movableComponent.transform.position;
		// The pressed position is fixed from the part's orientation at start.
		activeLoc = movableComponent.transform.position - movableComponent.transform.up * switchDepth;
		if ( !audioSource )
			audioSource = gameObject.GetComponent< AudioSource >();
	}

	public virtual void ResetSwitch( ){
		switchActivated = false;
		movableComponent.transform.position = deActiveLoc;
	}



	public virtual void ActivateSwitch(){
		if ( switchActivated )
			return;
		Debug.Log( "activeta" );
		activeTime = Time.time;
		switchActivated = true;
		for ( int iTarget = 0; iTarget < switchTargets.Length; iTarget++ )
			switchTargets[ iTarget ].SendMessage( "ActivateBySwitch", SendMessageOptions.DontRequireReceiver  );
	}

	public virtual void OnTriggerEnter( Collider other ){
		ProcessCollision( other );
	}

	public virtual void ProcessCollision( Collider other ){
		if ( switchActivated )
			return;
		
		if ( !other )
			return;
		if ( !other.attachedRigidbody )
			return;
		if ( onlyReactToLayer && ( layerMask.value & ( 1 << other.attachedRigidbody.gameObject.layer ) ) <= 0)
			return;
		else
			Debug.Log( "found body " + other.attachedRigidbody.gameObject.name );
		if ( fjScan.IsPlayerFrog( other.attachedRigidbody.gameObject ) ){
			Debug.Log( "found frog " );
			movableComponent.transform.position = activeLoc;
			if ( audioSource )
				audioSource.Play();
			ActivateSwitch();
		}
	}
}
