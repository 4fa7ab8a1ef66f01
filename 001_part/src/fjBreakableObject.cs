/*
 * Breaks an object when collision impact, a timer, bullets, an explosion or turning upside down
 * pushes it past its limits. Every path ends in BreakObject, whose isDestroyed guard lets it run
 * once. It messages relay objects and children, plays a detached sound and spawns the broken
 * replacement. The replacement can get an overridden skin and a reduced explosion force before
 * this object is destroyed.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class fjBreakableObject : MonoBehaviour {
	protected bool isDestroyed=false;
	public float accumulatedColMag;
	public float fallOffSeconds= 1f;
	protected float lastMagAdded;
	public float breakPoint=10f;
	public float limitedByTime=0;
	public GameObject spawnOnBreak;
	public bool orientate = true;
	public bool triggerByExplosion=true;
	public int triggerByBullet=1;
	protected int takenBullets;
	public AudioClip breakSound;
	public float sVolume=1f;
	public float sPitch=1f;
	public bool broadCastExplode=true;
	public float reduceForce=-1f;
	public LayerMask invalidExplosionLayers;
	public GameObject[] relayObjects;
	public bool breakIfInverted;
	public bool checkForSkin;
	public Material broadcastSkin;

	public virtual void Start( ){
		lastMagAdded = Time.time;
		if( limitedByTime > 0)
			Invoke( "BreakAfterTime",limitedByTime );
	}

	public virtual void Update(){
		if ( breakIfInverted ){
			// A dot product below -0.5 means the up axis is more than 120 degrees from world up.
			if ( Vector3.Dot( transform.up, new Vector3( 0, 1f, 0f ) ) < - 0.5f ){
				if ( isDestroyed )
					return;
				BreakObject( );
			}
		}
	}


	public virtual void OnJointBreak (float breakForce){
		Debug.Log( "breaking joimnt" );
	}
	public virtual void OnCollisionEnter( Collision collisionInfo ){
		// A negative breakPoint turns off impact breaking.
		if ( breakPoint < 0 )
			return;
		if ( isDestroyed )
			return;
		if ( ( invalidExplosionLayers.value & ( 1 << collisionInfo.gameObject.layer ) ) > 0 ){
			Debug.Log( "ignored " + collisionInfo.gameObject.name );
			return;
		}
		float mag = collisionInfo.relativeVelocity.magnitude;
		// Earlier impact decays linearly to zero over fallOffSeconds. With the defaults, 6
		// accumulated and then a hit of 5 half a second later gives 6*0.5 + 5 = 8, below the
		// breakPoint of 10.
		float part = ( Time.time - lastMagAdded ) / fallOffSeconds;
		part = part <= 1 ? part : 1;
		accumulatedColMag *= ( 1 - part );
		accumulatedColMag += mag;
		lastMagAdded = Time.time;
		if ( accumulatedColMag > breakPoint )
			BreakObject();
	}
	public virtual void BreakAfterTime(){
		if ( isDestroyed )
			return;

		BreakObject( );
	}

	public virtual void BreakObject(){
		if ( isDestroyed )
			return;
		isDestroyed = true;
		CancelInvoke( "BreakAfterTime" );
		for ( int iMessage = 0; iMessage < relayObjects.Length; iMessage++ )
			relayObjects[ iMessage ].SendMessage( "ExplosionEvent" );
		if ( broadCastExplode )
			BroadcastMessage( "Explode" );
		if ( breakSound )
			PlayOneTime2D( breakSound, sVolume, sPitch );
		if ( spawnOnBreak ){
			GameObject newObject = null;
			if ( orientate )
				newObject = ( GameObject )Instantiate( spawnOnBreak, transform.position, transform.rotation );
			else
				newObject = ( GameObject )Instantiate( spawnOnBreak, transform.position, spawnOnBreak.transform.rotation );
			if ( checkForSkin && broadcastSkin ){
				// override skin
				fjClonedMaterial clonedMaterial = newObject.GetComponent< fjClonedMaterial >( );
				if ( clonedMaterial )
					clonedMaterial.SetClonedMaterial( broadcastSkin );
			}
			if ( reduceForce > 0 ){
				fjExplosionKillTrigger explKillTrigger = newObject.GetComponentInChildren< fjExplosionKillTrigger >();
				if ( explKillTrigger )
					explKillTrigger.ReduceForce( reduceForce );
			}
		}
		Destroy( gameObject );
	}
	public virtual void HitExplosion(){
		if ( isDestroyed )
			return;
		// This is set even when triggerByExplosion is false, so any later break passes 0.5 to the
		// spawned kill trigger.
		reduceForce = .5f;
		if ( triggerByExplosion )
			BreakObject();
	}
	public virtual void HitByBullet(){
		HitByBullet(1);
	}

	public virtual void HitByBullet( int bulletCount ){
		if ( isDestroyed )
			return;

		// A triggerByBullet of zero or less ignores bullets. Otherwise the object breaks once the
		// running total reaches it, e.g. on the third single hit for a value of 3.
		if ( triggerByBullet > 0 )
			takenBullets += bulletCount;
		else
			return;
		if ( takenBullets >= triggerByBullet )
			BreakObject();
	}

	public virtual void PlayOneTime2D (AudioClip clip , float volume , float pitch ){
		if(clip == null)
			return;

		// The sound object is parented to this object's parent rather than to this object. It
		// therefore outlives the Destroy in BreakObject and is removed after the clip's length.
		GameObject go           = new GameObject("One shot audio");
		go.transform.parent     = this.transform.parent;
		go.transform.position   = this.transform.position;
		// Addd an audio source
		AudioSource source      =  ( AudioSource)go.AddComponent(typeof(AudioSource));
		source.clip             = clip;
		source.volume           = volume;
		source.pitch            = pitch;
		source.Play();
		
		Destroy(go, clip.length);
	}
}
