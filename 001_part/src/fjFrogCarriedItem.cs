using UnityEngine;
using System.Collections;

//Attach script to every object a character can possibly carry.
//
//This script adds code to set up the carried item with collision handling and proper releases for thrown, carried, or dropped items.
//This script also handles setting up the rigidbody object properly and getting it ready to be picked up. It attaches the object to either the hand berror or in front, or on the head.

[System.Serializable]
public class fjFrogCarriedItem : MonoBehaviour
{
	//type of way an item is held
	public fjHoldType holdType = fjHoldType.HOLD;
	
	//should automatically pick up
	public bool automaticPickUp = false;
	
	//frog data for this item
	protected fjFrogData frogData = null;
	
	//pointers to various frog objects for this item
	protected fjCharacterRagdollFrog character = null;
	protected fjRagdollController targetRagdoll = null;
	protected fjCharacterInteraction characterInteraction = null;
	protected fjFrogHandScanner handScanner = null;

	//animation profile for this item
	public fjHoldAnimationType animationProfile = fjHoldAnimationType.NONE;
	
	//if this item has breakable joints
	public fjBreakAbility breakAbility = null;	
	
	//holds the xform for a weapon or momento transform  - where an ai holds the object
	public Transform weaponTransform = null;
	
	//for the bumper style carry, should the object be displaced back from the frog?
	public bool useBumperDisplace = true;
	
	//should broadcast the next tracking object message
	public bool broadcastNextTrack = false;
	
	//amount of force to add when this item is thrown
	public float throwFactor = 0.5f;
	
	//connectivity class
	public fjConnectivity connectivity = null;
	
	//is this item currently being held by a frog?
	protected bool isHeld = false;
	
	//original mass of the object before it was carried, restored when eleased
	protected float origionalMass = 1f;
	
	//how much to displace the sphere cast by
	protected float bumperDisplace = 0f;
	
	//timestamp when the object was last held
	protected float lastHoldTime = 0f;
	
	//was this item held
	protected bool wasHeld = false;
	
	//maximum allowable front carry size for items
	protected float maxFrontCarry = 1.5f;
	
	//size of the object
	protected float objectSize = 0f;
	
	//ignore breaking events
	public bool ignoreBreakUpdate = false;
		
	protected bool isTracking = false;
	
	protected Transform oldHatParent = null;
	
	//scale of this frog
	protected float frogScale = 1.0f;
	
	//time for fixing this object
	protected float fixTime = 0f;
	
	protected bool wasTracking = false;

	//start this script up, sets the original hat parent so it can be returned later, stores the hold time
	//stamp
	public virtual void Start() 
	{
		// The starting parent is stored so that worn items can be returned to it when dropped or
		// re-fixed.
		oldHatParent = transform.parent;
		lastHoldTime = Time.time;
	}

	//Get the bounds for this object
	public virtual Bounds GetBounds() 
	{
		Collider[] colliderList = GetComponentsInChildren<Collider>();
		
		// The bounds start as a zero-size box at the pivot, so the pivot is always enclosed even
		// when there are no colliders.
		Bounds combinedBounds = new Bounds(transform.position, Vector3.zero);

		foreach(Collider c in colliderList)
		{
			combinedBounds.Encapsulate(c.bounds);
		}
		
		Debug.Log(combinedBounds);
		return(combinedBounds);
	}
	
	//disable this item, release if being held
	public virtual void OnDisable() 
	{
		// The hand scanner's cast radius is only reset when the item was held. This relies on
		// SetFrogData having been called first.
		if(isHeld)
		handScanner.ResetSphereCastRadius();
		
		isHeld = false;
	}

	//query if this object can be picked up
	public virtual bool CanPickup(){
		
		// An item cannot be picked up again until 0.5 seconds after it was last held or dropped.
		// This stops an immediate re-grab after a release.
		if(Time.time - lastHoldTime >= 0.5f)
		{
			return (!isHeld);
		}
		
		return false;
	}
	
	//query the item as to if it is being held by a frog
	public virtual bool IsHeld() 
	{
		return(isHeld);
	}
	
	//set the frog data pointer for this object
	public virtual void SetFrogData(fjFrogData _frogData) 
	{
		frogData = _frogData;
	    character = frogData.GetCharacter();
		handScanner = character.GetHandScanner();
		targetRagdoll = frogData.GetRagdoll();
		characterInteraction = character.GetCharacterInteraction();
		frogScale = frogData.frogScale;
		fjHoldItemAnimationController swing = GetComponent<fjHoldItemAnimationController>();
		if(swing) swing.SetTargetFrog(character);
	}
	
	//start tracking this object with a frog
	public virtual void StartTracking() 
	{
		if(isTracking)
		return;
		
		isTracking=true;
	}
	
	//pick up an object, this function determines how this object is handled if being carried in
	//a bumper
	public virtual void PickUpObject() 
	{
		if(!rigidbody)
		Debug.Log("fjFrogCarriedItem::failed to pick up item NO RIGIDBODY");
		
		if(connectivity==null)
		connectivity = new fjConnectivity();
		
		if(breakAbility==null)
		breakAbility = new fjBreakAbility();
		
		// The mass is saved before any clamp to 1 during attachment. Every release path restores
		// it from here.
		origionalMass = rigidbody.mass;
		// A ragdoll limb is only marked as held. Frog collision is left on and no joint is made.
		if(CheckOtherFrog() == true)
		{
			isHeld = true;
		}
		else 
		{
			// Collision with the holder must be off before the joint is made, or the item pushes
			// against the frog it is fixed to.
			character.SetCollisionWithFrogStatus(rigidbody,false);
			targetRagdoll.SetCollisionWithRagdollStatus(rigidbody,false);
			FixToFrog();
		}	
	}
	
	//check if this object is another frog
	public virtual bool CheckOtherFrog()
	{
		fjRagdollLimbUnit limb = (fjRagdollLimbUnit)gameObject.GetComponent(typeof(fjRagdollLimbUnit));
		return(limb!=null);
	}
	
	//fix object to the frog
	public virtual void FixToFrog() 
	{
		// Items that have an fjCarryItem are always forced to the HOLD type.
		fjCarryItem carryItem = gameObject.GetComponent<fjCarryItem>();
		
		if(carryItem)
		{
			holdType = fjHoldType.HOLD;
		}
		
		//place the object on the head
		if(holdType == fjHoldType.WEAR)
		{
			connectivity.SetConnectionPoint(gameObject);
			
			//set fix time and ready to go
			fixTime = Time.time;
			
			//initiate hold
			isHeld = true;
			
			AttachToHead();
		}
		//place the item onto a hand or onto the bumper for a carry
		else if(holdType == fjHoldType.HOLD)
		{
			//set hold firm
			isHeld = true;
			
				if(carryItem)
				{
					StartCoroutine(carryItem.StartCarry(frogData));
				}
			
			else if(connectivity.hasConnectionPoint)
			{
					StartCoroutine(AttachToTransform());
			}
			else 
			{
					AttachToBumper();
			}
		}
		else if(holdType == fjHoldType.GUN)
		{
			isHeld = true;
		}
	}
	
	//attaches this item to a rigidbody
	public virtual void FixBody(Rigidbody rb) 
	{
		FixedJoint fixedJoint = (FixedJoint)gameObject.GetComponent(typeof(FixedJoint));
		if(fixedJoint != null)
		{
			Debug.Log("trying to add fixed joint to limb twice");
		}
		else 
		{
			fixedJoint = (FixedJoint)gameObject.AddComponent(typeof(FixedJoint));
		}
		
		fixedJoint.connectedBody = rb;
	}
	
	//for effectiveness, let the ragdoll grab a frog thats holding an object
	public virtual void EnterRagdoll() 
	{
		fjFrogItemPlacement frogItemPlacement = null;
		fjFrogLimbPlacer leadLimb = null;
		
		fjCarryItem carryItem = gameObject.GetComponent<fjCarryItem>();
		
		if(!isHeld)
		return;
		
		//retract items for ragdall mode
		if(holdType == fjHoldType.WEAR )
		{
			FixToHead();
		}
		else 
		{
			rigidbody.mass = origionalMass;
			frogItemPlacement = GetFrogItemPlacement();
			
			fjScan.RemoveAllJoints(gameObject);
			
			if(frogItemPlacement)
			{
					//fails to exit fomr carry in the proper fashion in some cases
					if(carryItem!=null)
					{
						// The carry item's ragdoll entry destroys joints. Flagging the break as
						// ignored keeps that from detaching the item.
						ignoreBreakUpdate = true;
						carryItem.EnterRagdoll();
					}	
					leadLimb = frogItemPlacement.leadLimb;
				
					targetRagdoll.AttachToLimb(rigidbody, leadLimb);
					targetRagdoll.SetCollisionWithRagdollStatus(rigidbody,true);
			}
			else 
			{
				ReleaseObject();
			}
		}
	}
	
	//for effectiveness, when the frog is back and desides to release the ragdoll grip
	public virtual void ExitRagdoll() 
	{
		fjCarryItem carryItem = gameObject.GetComponent<fjCarryItem>();
		FixedJoint fj = null;
		//retract items for ragdall mode
		
		if(!isHeld)
		return;
		
		if(holdType ==  fjHoldType.WEAR )
		{
			AttachToHead();
		}
		else 
		{
			fj = gameObject.GetComponent<FixedJoint>();
			if(fj!=null)
			{
				fjScan.RemoveAllJoints(gameObject);
						
				if(carryItem!=null)
				{
					StartCoroutine(carryItem.StartCarry(frogData));
				}
			
				else if(connectivity.hasConnectionPoint)
				{
						StartCoroutine(AttachToTransform());
				}
				else 
				{
						AttachToBumper();
				}
			}
			targetRagdoll.SetCollisionWithRagdollStatus(rigidbody,false);
		}
		
		Debug.Log("ExitRagdoll");
	}
	
	//fix either an object to the head, or a hat to the head
	public virtual void FixToHead() 
	{
		if(!isHeld)
		return;
		
		// Attached items are clamped to mass 1 so they do not drag the frog around.
		if(rigidbody.mass > 1)
		rigidbody.mass = 1f;

		transform.parent = oldHatParent;
		Transform fixLimb = targetRagdoll.headLimb.transform;
		
		// The tilted pose is only used to measure width. The item is then snapped back to the
		// head's exact rotation.
		transform.rotation = Quaternion.AngleAxis(-10, fixLimb.right) * fixLimb.rotation;
		objectSize = GetBounds().size.x;
		
		transform.rotation = fixLimb.rotation;
		transform.position = fixLimb.position;
		rigidbody.position = transform.position; 
		
		FixedJoint fj = (FixedJoint)gameObject.GetComponent(typeof(FixedJoint));
		if(fj != null)
		{
			Debug.Log("trying to add fixed joint to limb twice");
		}		
		else 
		{ 
			fj = (FixedJoint)gameObject.AddComponent(typeof(FixedJoint));
			fj.connectedBody = targetRagdoll.headLimb.rigidbody;
		}
		
		
		// A head joint is made unbreakable, unlike bumper joints, which take their limits from
		// breakAbility.
		fj.breakTorque = Mathf.Infinity;
		fj.breakForce = Mathf.Infinity;	
		
		rigidbody.isKinematic = false;
	}

	//drop the hat
	public virtual void DropHat()
	{
		Debug.Log("DROP HAT ");
		transform.parent = oldHatParent;
		
		isHeld = false;
		lastHoldTime=Time.time;
		
		fjScan.RemoveAllJoints(gameObject);
		
		rigidbody.detectCollisions = true;
		rigidbody.isKinematic = false;
		rigidbody.mass = origionalMass;
		
		character.SetCollisionWithFrogStatus(rigidbody,true);
		character.frogData.GetRagdoll().SetCollisionWithRagdollStatus(rigidbody,true);
	}

	//remove all the fixed joints on an object
	public virtual void RemoveFixedJoints() 
	{
		FixedJoint[] fixedJoints = gameObject.GetComponentsInChildren<FixedJoint>();
		int i=1;
		
		foreach(FixedJoint fj in fixedJoints)
		{
				if(fj != null)
				{
					// Break limits are zeroed before Destroy. Destroy only takes effect at the end
					// of the frame, so this lets the joint stop holding before then.
					fj.breakTorque = 0f;
					fj.breakForce = 0f;
					Destroy(fj);
					
					Debug.Log("remove joint " + i);
					i++;
				}
		}
	
	}
	
	//attach it to the head, normal rotation
	public virtual void AttachToHead() 
	{
		if(!isHeld)
		return;
		
		Debug.Log("Attache to head");
		RemoveFixedJoints();
		
		//code for attachment
		rigidbody.isKinematic = true;
		Transform fixLimb = targetRagdoll.headLimb.transform;
		
		transform.rotation = Quaternion.AngleAxis(-10, fixLimb.right) * fixLimb.rotation;
		objectSize = GetBounds().size.x;
		
		transform.rotation = fixLimb.rotation;
		transform.position = fixLimb.position;
		rigidbody.position = transform.position; 
		
		transform.parent = fixLimb;
		
	}
	
	//attach an object by a fixed joint to a transform holder, normal rotation
	public virtual IEnumerator AttachToTransform() 
	{
		fjCharacterBumper bumper = character.GetCharacterBumper();
		bumper.Fix();
		
		Debug.Log("attatch to trabs");
		
		Transform holdingTransform = bumper.transform;
		rigidbody.isKinematic = true;
		
		// Wait one physics step while kinematic so the bumper fix takes effect before placement.
		// Reordering could place the item against a stale bumper pose.
		yield return new WaitForFixedUpdate();
		
		transform.rotation = holdingTransform.rotation * Quaternion.Inverse(connectivity.connectionPointTransform.localRotation);		
		// Shift the item so that its connection point, not its pivot, lands on the holder.
		transform.position = holdingTransform.position + transform.position - connectivity.connectionPointTransform.position;
		rigidbody.position = transform.position; 
		
		FixedJoint fj = (FixedJoint)gameObject.GetComponent(typeof(FixedJoint));
		if(fj != null)
		{
			Debug.Log("trying to add fixed joint to limb twice");
		}		
		else 
		{ 
			fj = (FixedJoint)gameObject.AddComponent(typeof(FixedJoint));
		}
		fj.connectedBody = character.GetCharacterBumper().rigidbody;
		
		if(rigidbody.mass > 1)
		rigidbody.mass = 1f;
		
		// Break limits are only applied after another physics step. This keeps the joint from
		// snapping while the item settles into place.
		yield return new WaitForFixedUpdate();
		
		if(breakAbility.breakForceEnabled)
		{
			fj.breakForce = breakAbility.breakForce;
			fj.breakTorque = breakAbility.breakTorque;
		}
			rigidbody.isKinematic = false;
		
		character.GetCharacterBumper().Release();
	}

	//attach to the bumper, special rotation and distance rules
	public virtual void AttachToBumper() 
	{
		fjCharacterBumper bumper = character.GetCharacterBumper();
		bumper.Fix();
		Transform holdingTransform = bumper.transform;
		rigidbody.isKinematic = true;
		
		transform.rotation = Quaternion.AngleAxis(-10, holdingTransform.right) * holdingTransform.rotation;		
		Bounds objCheck = GetBounds();
		
		Debug.Log("attatch to bumper");
		
		float rotationAngle = -5f;
		float midFectPercent = 0.9f * frogScale;
		objectSize = objCheck.size.x;
		// An item is only carried as "full" when it is both wide (at least 1.5 times frog scale)
		// and heavy (81 or more). A wide but light item still takes the angled path below.
		bool manageAsFull = objectSize >= maxFrontCarry * frogScale && origionalMass >=81f;
	
		float backupMultiplier = 0.5f * frogScale;
		float rotationAngleOffset = 15f;
		
		//extra forward offset to object that is large and carry in front
		Vector3 additionalObjectOffset = new Vector3(0f,0f,0f);
		
		if(!manageAsFull)
		{
			rotationAngle = 60;
			midFectPercent = 0.35f * frogScale + objectSize*0.35f;
			// Clamp the reach at 0.8 times frog scale. With scale 1 and width 2, 0.35+0.7=1.05
			// becomes 0.8.
			midFectPercent = (midFectPercent <= 0.8f * frogScale ) ? midFectPercent : 0.8f*frogScale;
			// Bumper displacement is negative for smaller items: 2.5% of mass, so mass 10 gives
			// -0.25, capped at -0.75 times frog scale.
			bumperDisplace = (-(origionalMass) * 0.025f) >= -(0.75f * frogScale) ? (-(origionalMass) * 0.025f) : -0.75f * frogScale;
			if(objectSize > maxFrontCarry *frogScale)
			{
				// Width above maxFrontCarry tilts the item less and pushes it forward. At width 2,
				// the angle is 80-30=50 degrees, the offset is 10-8=2 degrees and the forward push
				// is 0.42.
				rotationAngle = 80-objectSize*15f;
				rotationAngleOffset = 10-objectSize*4f;
				midFectPercent = objectSize*0.35f * frogScale;
				bumperDisplace = -0.45f*frogScale;
				additionalObjectOffset = holdingTransform.forward * objectSize * 0.21f;
			}
		}
		else 
		{
			// Full carries use the positive mirror of the same formula, which is then halved. Mass
			// 100 gives 0.75 capped, then 0.375.
			bumperDisplace = ((origionalMass) * 0.025f) <= 0.75f * frogScale ? ((origionalMass) * 0.025f) : 0.75f * frogScale;
			bumperDisplace *= 0.5f;
			backupMultiplier = 0.6f*frogScale;
			midFectPercent = 0.8f*frogScale;
		}
		
		//tell frog that we will be attached to an object so change the sphere cast to accomidate
		handScanner.TargetDynamicObject(this.rigidbody,objectSize,origionalMass);
		
		Quaternion rotation = Quaternion.AngleAxis(rotationAngle, holdingTransform.right);
		Vector3 axis = rotation * holdingTransform.up;
		
		if(!manageAsFull)
		{
			transform.rotation = Quaternion.AngleAxis(rotationAngleOffset, holdingTransform.right) * holdingTransform.rotation;
			// Place the item along the tilted up axis at the reach distance, then pull it back by
			// its connection point scaled by backupMultiplier.
			transform.position = holdingTransform.position + axis * midFectPercent + additionalObjectOffset - connectivity.localConnectionPoint*backupMultiplier;
			rigidbody.position = transform.position; 
		}
		else 
		{
			transform.rotation = Quaternion.AngleAxis(-10, holdingTransform.right) * holdingTransform.rotation;
			transform.position = holdingTransform.position + axis * midFectPercent - connectivity.localConnectionPoint*backupMultiplier;
			rigidbody.position = transform.position; 
			
		}
		
		FixedJoint fj = (FixedJoint)gameObject.GetComponent(typeof(FixedJoint));
		if(fj != null)
		{
			Debug.Log("trying to add fixed joint to limb twice");
		}		
		else 
		{ 
			fj = (FixedJoint)gameObject.AddComponent(typeof(FixedJoint));
		}
		
		fj.connectedBody = character.GetCharacterBumper().rigidbody;
		
		if(rigidbody.mass > 1)
		rigidbody.mass = 1f;
		
		if(breakAbility.breakForceEnabled)
		{
			fj.breakForce = breakAbility.breakForce;
			fj.breakTorque = breakAbility.breakTorque;
		}
		
		rigidbody.isKinematic = false;
		
		character.GetCharacterBumper().Release();
	}
	
	//get the item placement script for this object
	public virtual fjFrogItemPlacement GetFrogItemPlacement()
	{
		return(gameObject.GetComponent<fjFrogItemPlacement>());
	}

	//how much to displace the detection sphere if this object is in a bumper or carrying style hold
	public virtual float GetDisplacement()
	{
		return(useBumperDisplace? bumperDisplace : 0f);
	}

	//A function to detacach this object from carrying by a frog
	public virtual void DetachObject() 
	{
		fjScan.RemoveAllJoints(gameObject);
		
		if(!character)
		{
			Debug.Log("no character");
			return;
		}
			
		Debug.Log("empty hands");
		
		//empty out the drop index so we dont carry around more objects
	    character.EmptyHands();					
		
		fjCarryItem carryItem = gameObject.GetComponent<fjCarryItem>();
		
		//if this object was carriable, stop the tracking
		if(carryItem!=null)
		{
			Debug.Log("stop carry ");
			carryItem.StopCarry();
		}
		ResetCollision();
		//no longer being tracked so fix its transform
		if(isTracking)
			transform.parent = character.transform.parent.parent;
		
		isTracking = false;
		wasTracking = false;
		
		isHeld = false;
		lastHoldTime=Time.time;
		
		//reset the mass
		rigidbody.mass = origionalMass;
		
		rigidbody.isKinematic = false;
		
		//give physics time to work, so the frog can detect collision in the hands for collision object
		Invoke("WaitToReleaseHand",0.2f);
	}

	//release the item
	public virtual void WaitToReleaseHand() 
	{
		handScanner.ReleaseFromObject();
	}

	//make sure that the object/frog can continue to collide with this object
	public virtual void ResetCollision() 
	{
		fjRagdollLimbUnit limb = (fjRagdollLimbUnit)gameObject.GetComponent(typeof(fjRagdollLimbUnit));
		if(limb!=null)
		{
			limb.ReleaseFromCarry(character);
		}
		else 
		{
			//turn collisions back on
			character.SetCollisionWithFrogStatus(rigidbody,true);
			character.frogData.GetRagdoll().SetCollisionWithRagdollStatus(rigidbody,true);
		}
	}

	//fully release this object from being held
	public virtual void ReleaseObject() 
	{	
		rigidbody.mass = origionalMass;
		
		if(broadcastNextTrack)
		BroadcastMessage("NextTrack");
		
		DetachObject();
	}

	//drop the object
	public virtual void DropObject() 
	{
		DetachObject();
	}

	//throw this item
	public virtual void ThrowObject() 
	{
		DetachObject();
		
		//throw the object at the current look at point
		Vector3 targetVector = character.GetThrowVector(true);
		
		//stop tracking and shooting vector!
		rigidbody.velocity = rigidbody.velocity * 0.0f;
		rigidbody.angularVelocity = rigidbody.angularVelocity * 0.0f;
		
		// Throw force is 15 times the mass, with mass capped at 50. Mass 80 gives 750, which is
		// then scaled by throwFactor.
		float objectForce = ( (origionalMass <= 50) ? origionalMass : 50) * 15f;
		
		//The point to apply force to (Use the local connection point)
		Vector3 forcePoint = rigidbody.transform.TransformPoint(connectivity.localConnectionPoint);
		
		//if a limb placement was set up then throw at that pint
		fjFrogItemPlacement placeScript = null;
		placeScript =gameObject.GetComponent<fjFrogItemPlacement>();
		// When a lead limb is placed, force is applied at that limb rather than at the connection
		// point.
		if(placeScript && placeScript.leadLimb)
			forcePoint = placeScript.leadLimb.transform.position;
			
		Debug.Log("thow v and throw f " + targetVector + " " + objectForce);
		StartCoroutine(fjPhysicsToolBox.GetInstance().StartAddingForcePosition(rigidbody, (objectForce) * throwFactor, 0.15f, targetVector,forcePoint));
	}
	
	//break the joints if a break condition is met
	public virtual void OnJointBreak(float breakForce) 
	{
		Debug.Log("Break has been called");
		// ignoreBreakUpdate suppresses exactly one break event. It is always cleared afterwards,
		// whether or not the break was handled.
		if(!ignoreBreakUpdate && isHeld)
		{
			Debug.Log("Break was not ignored");
			DetachObject();
		}
		
		ignoreBreakUpdate = false;
	}
}
