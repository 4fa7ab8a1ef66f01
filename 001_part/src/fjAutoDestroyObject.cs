/*
 * Removes a physics object once it has settled, sunk or outlived a time limit. Start waits
 * delayTime and records startKillTime. An object without a Rigidbody is destroyed at once.
 * Otherwise checkDeletion polls every five seconds: a floating object gets maxFloatTime before it
 * is sunk. After that, a settled body or an exceeded forceRemovalTime starts fallOut. fallOut adds
 * drag, turns off collisions and destroys the object one second after it drops below minY.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class fjAutoDestroyObject : MonoBehaviour {
	protected bool isActive=true;
	protected bool isFalling;
	public float	delayTime;
	public float	maxFloatTime=4f;
	protected bool hasBouyancy;
	protected fjBuoyancy buoy;
	public float	minY=-100;
	public float	forceRemovalTime=-1;
	protected float startKillTime;
	protected Rigidbody body;

	IEnumerator Start(){
		body = gameObject.GetComponent< Rigidbody >( );
		yield return new WaitForSeconds(delayTime);
		startKillTime = Time.time;
		if ( body ){
			buoy = gameObject.GetComponent< fjBuoyancy >( );
			if ( buoy )
			{
				if ( buoy.isFloating ){
					// A floater's limit is extended by its float period, e.g. 10 becomes 14 with
					// the default maxFloatTime. A negative limit stays disabled.
					if ( forceRemovalTime > 0 )
						forceRemovalTime += maxFloatTime; 					
					hasBouyancy = true;
				}else{
					buoy.Sink( 5f);
				}
			}
			StartCoroutine( checkDeletion() );
		}else{
			Destroy( gameObject );
		}
	}

	void OnApplicationQuit() {
		isActive = false;
		isFalling = false;
	}

	void OnDisable() {
		isActive = false;
		isFalling = false;
	}

	IEnumerator checkDeletion(){
		if ( ! isActive )
			yield break;
		int	sleepCount=0;
		while ( isActive ){
			if ( hasBouyancy ){
				if ( Time.time - startKillTime > maxFloatTime ){
					buoy.Sink( 5f );
					hasBouyancy = false;
				}
			}else{
				if ( body.IsSleeping() )
					sleepCount += 1;
				else 
					sleepCount = 0;
				// Three sleeping polls in a row, about ten seconds, end the loop and start the
				// fall.
				if ( sleepCount >= 3 ){
					isActive = false;
					StartCoroutine( fallOut( ) );
				}
				if ( transform.position.y < minY ){
					isFalling = false;
					Destroy( gameObject, 1 );
				}
			}
			CheckFullTime();
			yield return new WaitForSeconds( 5f );
		}
	}

	public virtual void CheckFullTime( ){
		if ( forceRemovalTime < 0 )
			return;
		if ( Time.time - startKillTime > forceRemovalTime ){
			isActive = false;
			StartCoroutine( fallOut( ) );
		}
	}

	public IEnumerator fallOut(){
		// The isFalling flag stops a second fall from starting. OnDisable clears it, which also
		// ends the loop below.
		if ( isFalling )
			yield break;
		isFalling = true;
		Component[] bodies = gameObject.GetComponentsInChildren( typeof(Rigidbody) );
		for ( int i=0; i < bodies.Length; i++ ){
			((Rigidbody)bodies[i]).drag = 5.0f;
			((Rigidbody)bodies[i]).angularDrag = 1.0f;
			((Rigidbody)bodies[i]).detectCollisions = false;
		}
		while( isFalling ){
			if ( transform.position.y < minY ){
				isFalling = false;
				Destroy( gameObject, 1 );
			}
			yield return null;
			
		}
	}
}
