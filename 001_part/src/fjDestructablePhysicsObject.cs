/*
 * Destroys an object once the collision force it has taken passes forceEndurance, or after a
 * timer, a bullet or an explosion. ExplodeObject is the single exit. It spawns particles, may set
 * off a physics explosion through fjPhysicsToolBox, broadcasts Explode to the children, plays its
 * clip and destroys the object. isDestroyed guards every path, so the sequence runs at most once.
 */
using UnityEngine;

[System.Serializable]
public class fjDestructablePhysicsObject : MonoBehaviour {
	
	public float forceEndurance = 100;
	
	public GameObject myParticleDisplay;
	
	protected bool  hasParticle;
	
	public bool useExplosion;
	
	public float explosionRadius = 10;
	public float explosionForce = 100;
	public float explosionDuration = 1;
	public float explosionUpwardFactor;
	public float explosionMinRadius = 5;
	
	protected float endured;
	
	protected bool isDestroyed;
	
	public bool useMeshExplosion = true;
	

	public float limitedByTime;
	protected bool timeLimited;
	protected bool hasAudio;
	protected AudioSource myAudioSource;
	
	public Transform explosionPos; 
	
	public virtual void Start () {
		
		if(explosionPos == null)
		{
			// The loop does not stop at the first match, so the last child named ExplosionPosition
			// wins; with none, the object's own transform is used.
			Transform [] trns = GetComponentsInChildren<Transform>();
			foreach(Transform child in trns)
				if(child.name == "ExplosionPosition") 
					explosionPos = child;
			
			if(explosionPos == null)
				explosionPos = transform;
		} 


		if(myParticleDisplay)
			hasParticle = true;
		
		myAudioSource= (AudioSource)GetComponent(typeof(AudioSource));
		if(myAudioSource)
			hasAudio = true;
		
		// A zero or negative limitedByTime means no timer; otherwise the object blows up after
		// that many seconds unless something destroys it first.
		if(limitedByTime > 0)
		{
			timeLimited = true;
			Invoke("DestroyMeshObject",(limitedByTime));
		}
	}

	public virtual void DestroyMeshObject()
	{
		ExplodeObject();
	}
	
	public virtual void OnCollisionEnter (Collision collisionInfo) {
		if(isDestroyed) return;
		float magnitude = collisionInfo.relativeVelocity.magnitude;

		// Hits from objects tagged Balloon add no force to the total.
		if(collisionInfo.rigidbody && collisionInfo.rigidbody.gameObject.tag == "Balloon" ) return;

		JoltMe(magnitude);
		
	}
	
	public virtual void JoltMe(float colMag)
	{
		if(isDestroyed) return;
		// Force adds up across hits: with forceEndurance 100, hits of 40, 40 and 30 total 110, so
		// the third hit explodes it.
		endured += colMag;
		if(endured > forceEndurance)
			ExplodeObject();
	}
	
	public virtual void ExplodeObject()
	{
		if(isDestroyed) return;
		// Cancels the pending timer, so DestroyMeshObject cannot fire after an early destruction.
		CancelInvoke("DestroyMeshObject");
		isDestroyed = true;
		
		if(hasParticle)
		{
			GameObject newDisplay = (GameObject) Instantiate(myParticleDisplay, transform.position,Quaternion.identity);
		}
		
		if(useExplosion)  
		{
			// Clearing useExplosion also means later HitExplosion or HitByBullet calls no longer
			// lead to ExplodeObject.
			useExplosion = false;
			doExplosion(explosionPos.position);
		}
		if(useMeshExplosion)
			BroadcastMessage("Explode");
		
		
		// The clip is played at this spot, so it keeps playing after this object is destroyed.
		if(hasAudio)
			AudioSource.PlayClipAtPoint(myAudioSource.clip, transform.position, myAudioSource.volume);
		
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Only objects with useExplosion set are destroyed by a nearby explosion or a bullet; others
	/// break only from collision force or the timer.
	/// </summary>
	public virtual void HitExplosion()
	{
		if(useExplosion)
			ExplodeObject();
	}
	
	public virtual void HitByBullet()
	{
		if(useExplosion)
			ExplodeObject();
	}
	public virtual void doExplosion(Vector3 pos ) {
		
		float process = explosionRadius + explosionMinRadius;
		fjPhysicsToolBox.GetInstance().PointExplosion(pos, explosionMinRadius, explosionRadius, explosionForce, explosionDuration, explosionUpwardFactor);
		
	}
	
	public virtual void Main () {
	}
}
