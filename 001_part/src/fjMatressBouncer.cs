/*
 * Bounces non-kinematic rigidbodies that collide with this object. Each collision picks a push
 * direction and scales the force by impact speed. The push goes to a ragdoll impact or to a
 * physics-toolbox coroutine, and then the visual target's scale may be punched and a sound played.
 * Start reassigns audioSource from this object's own AudioSource, overriding any inspector value.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class fjMatressBouncer : MonoBehaviour
{
		public bool useSpherical;
		public bool useNormal;
		public float jumpPower = 8f;
		public GameObject scaleTarget;
		public AudioSource audioSource;
		public float scaleFactor= 1f;
		public Vector3 localNormal= new Vector3(0f, 1f, 0f);
		public bool scaleY;
		public bool onlyBounceOffMask;
		public LayerMask bounceMask;
		
		public virtual void Start ()
		{
				audioSource = (AudioSource)GetComponent(typeof(AudioSource));
		}
		
		public virtual void OnCollisionEnter (Collision collisionInfo)
		{
				ProcessCollision(collisionInfo);
		}
		
		public virtual void ProcessCollision (Collision collisionInfo)
		{
				var relativeVelocity = collisionInfo.relativeVelocity;
				float colMag = relativeVelocity.magnitude;
				// The magnitude is read before Normalize changes the vector.
				relativeVelocity.Normalize();
				if(collisionInfo.contacts.Length > 0)
		{
						var contact = collisionInfo.contacts[0];
						var hitPos = contact.point;
						// The mask is tested against this object's own collider in the contact,
						// not the incoming body. For example, layer 9 passes when bit 512 is set,
						// and & 31 keeps the shift within 32 bits.
						if(!onlyBounceOffMask || (bounceMask.value & (1 << (contact.thisCollider.gameObject.layer & 31))) > 0)
								if (collisionInfo.rigidbody)
										if(!collisionInfo.rigidbody.isKinematic)
										{
												Vector3 throwDirection = new Vector3();
												if (useNormal)
												{
														throwDirection = - contact.normal; 
												}
												else
												{
														if(useSpherical)
														{
																// Spherical mode pushes outward from this object's
																// centre through the contact point.
																throwDirection = -transform.position + hitPos;
																throwDirection.Normalize();
														}
														else
														{
																throwDirection = transform.TransformDirection(localNormal);
														}
												}
												// Impact speed is floored at 30 so slow touches
												// still bounce. With jumpPower 8, a ragdoll gets
												// 8*30*0.05 = 12 and other bodies get 8*30*0.02 =
												// 4.8.
												if(colMag < 30)
														colMag = 30;
												if(fjScan.IsFrog(collisionInfo.rigidbody.gameObject)){
														float jumpPower = this.jumpPower;
														fjFrogData frogData = fjScan.GetFrogData(collisionInfo.rigidbody.gameObject);
														frogData.GetRagdoll().StartAddingImpactForce(jumpPower*colMag*0.05f, 0.3f, throwDirection);
												}else{
														StartCoroutine(fjPhysicsToolBox.GetInstance().StartAddingForce(collisionInfo.rigidbody, this.jumpPower*colMag*0.02f, 0.2f, throwDirection));
												}
												if (scaleTarget)
												{
														// scaleY punches only Y by -scaleFactor. Otherwise a
														// vector with X and Z at 1 and Y squashed is used.
														if (scaleY)
																iTween.PunchScale (scaleTarget, new Hashtable{{"time", 0.9f}, {"y", -1f*scaleFactor}});
														else
																iTween.PunchScale (scaleTarget, new Hashtable{{"time", 0.9f}, {"amount", new Vector3(1f, -1f*scaleFactor, 1f)}});
												}
												
												if (audioSource)
														audioSource.Play();
										}	
										else
												Debug.Log("rigidbody was null on blimp");
				}
		}
		/// <summary>
		/// Uses a 0.5 factor over 0.3 seconds. With jumpPower 8 and colMag 30, the force is 120.
		/// </summary>
		public virtual void StartAddingForce (Rigidbody rb, float colMag, Vector3 throwDirection)
		{
				StartCoroutine(fjPhysicsToolBox.GetInstance().StartAddingForce(rb, jumpPower*colMag*0.5f, 0.3f, throwDirection));
		}
}
