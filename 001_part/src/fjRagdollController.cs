/*
 * Drives a frog's physics ragdoll alongside its animated rig, switching between three states held
 * in ragdollState: RAGDOLL, where limbs are simulated; ANIMATING, where limbs follow the
 * animation; and PLACEMENT, where Final IK effectors are pinned to a fjFrogPlacement. StartFrog
 * must run first: it resolves frogData, the character, the hand scanner and the IK components on
 * animationParent, then collects the limb units. Each FixedUpdate, CheckOverRide picks hand
 * targets from a held item. Each LateUpdate, QualaViogdoll either marks limbs or runs UpdateIK and
 * ResolveLimbs, blending limbs in by standWeight, which rises from 0 to 1 over the second after
 * standTime. EnterRagdoll and ForceExitRagdoll swap layers, collisions and kinematic flags, and a
 * parent controller can solve child controllers after itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class fjRagdollController : MonoBehaviour 
{

	/// <summary>
	/// EnterRagdoll returns at once while this is false, so the controller keeps its current state.
	/// </summary>
	public bool allowRagdoll = true;

	/// <summary>
	/// UpdateIK does nothing while this is false; limbs are still resolved.
	/// </summary>
	public bool useIK = true;
	/// <summary>
	/// Filled once by SetUpLimbs; every per-limb loop in this class walks this list, so those loops
	/// touch nothing until SetUpLimbs has run.
	/// </summary>
	protected List<fjRagdollLimbUnit> limbUnits = new List<fjRagdollLimbUnit>();
	/// <summary>
	/// Selects the branch taken in QualaViogdoll and UpdateState; written only by EnterRagdoll,
	/// ForceExitRagdoll and SetToFrogPlacement.
	/// </summary>
	public RAGDOLL_STATE ragdollState = RAGDOLL_STATE.ANIMATING;
	/// <summary>
	/// Layer mask used by the arm ray cast in GetSpherecastArm.
	/// </summary>
	public LayerMask touchLayers;
	/// <summary>
	/// If left unassigned, StartFrog finds it by scanning upward from this transform.
	/// </summary>
	public fjFrogData frogData;
	public PhysicMaterial limbPhysicsMaterial;

	protected fjCharacterRagdollFrog character;
	protected fjFrogHandScanner handScanner;
	/// <summary>
	/// Its position is the look-at and aim target for the head solvers.
	/// </summary>
	public Transform lookAtTarget;
	/// <summary>
	/// StartFrog reads the IK and animation components from this object.
	/// </summary>
	public GameObject animationParent;
	/// <summary>
	/// Disabled in StartFrog, so the solver only runs when this class calls solver.Update.
	/// </summary>
	protected RootMotion.FinalIK.FullBodyBipedIK ik;
	protected RootMotion.FinalIK.GrounderFBBIK grounder;
	protected RootMotion.FinalIK.LookAtIK lookAtIK;
	protected RootMotion.FinalIK.AimIK aimIK;
	protected fjCharacterAnimationFrog characterAnimation;

	[Range(0,1)]
	public float blendWeight = 1.0f;
	/// <summary>
	/// Time base for standWeight. Setting it one or more seconds in the past makes the blend start
	/// at full weight.
	/// </summary>
	protected float standTime = 0;
	
	// limbs
	public fjRagdollLimbUnit rootLimb;
	public fjRagdollLimbUnit headLimb;
	public fjRagdollLimbUnit centerBody;
	public fjRagdollLimbUnit[] legLimbs;
	public fjRagdollLimbUnit[] leftArmLimbs;
	public fjRagdollLimbUnit[] rightArmLimbs;
	/// <summary>
	/// ResolveLookAtIK does its work only while this is false.
	/// </summary>
	protected bool armsInUse = false;
	/// <summary>
	/// StartFrog backdates both last hand target times by this many seconds.
	/// </summary>
	public float handLagTime = 1;
	/// <summary>
	/// Read on every ResolveHandsIK call as the hand target pose whenever the hand has no override.
	/// </summary>
	public Transform lastLHandTargetPosition;
	public Transform lastRHandTargetPosition;
	protected float lastLHandTargetTime = 0;
	protected float lastRHandTargetTime = 0;
	/// <summary>
	/// Eased between 0 and 1; used both as the effector weight and, squared, as the lerp factor
	/// toward the target.
	/// </summary>
	protected float rHandTouchWeight;
	protected float lHandTouchWeight;
	/// <summary>
	/// In ANIMATING and PLACEMENT this is the number of seconds since standTime. Below 1 it is
	/// passed to limbs as a partial blend and it zeroes the hand touch weights; RAGDOLL sets it to
	/// 1.
	/// </summary>
	protected float standWeight = 0;
	protected fjRagdollFrogInput inputState = new fjRagdollFrogInput();
	/// <summary>
	/// Set by EnterRagdoll; RequestFart and GetRagdollTime measure from it.
	/// </summary>
	protected float ragdollStartTime;
	protected float lastFartTime = 0;
	public float minFartInterval = 0.5f;
	protected Rigidbody[] physicalGuideRB;
	protected RaycastHit armHit;
	protected float armLength = 0.625f;
	/// <summary>
	/// Updated by ResolveHandsIK whenever the hand scanner reports wall contact.
	/// </summary>
	public float lastWallContact = 0;
	public Vector3 wallNormal = new Vector3(0,0,0);
	public LayerMask jumpLayers;
	/// <summary>
	/// Cleared at the end of every ResolveHandsIK call and set again only on wall contact;
	/// isContactingWall returns it.
	/// </summary>
	protected bool jumpContact = false;
	protected bool leftHandIdle = true;
	protected bool rightHandIdle = true;
	/// <summary>
	/// True while a placement is set; IsHeld reports it. ReleaseHold, UnlockIK and DisablePlacement
	/// clear it.
	/// </summary>
	protected bool hasFrogMap = false;
	protected fjFrogPlacement frogFrame;
	public bool ignoreGameIK = false;
	/// <summary>
	/// While true, QualaViogdoll returns without touching the limbs.
	/// </summary>
	public bool isCarried = false;
	protected bool lookWithHeadOnly = false;
	/// <summary>
	/// Reset to 5 by EnterRagdoll and lowered by beenHit down to 0.1. It scales the control force
	/// as 6 + steerAbility.
	/// </summary>
	protected float steerAbility = 5;
	/// <summary>
	/// Stored by SetScale and used to scale the shoulder offsets, arm reach and ray length.
	/// </summary>
	protected float frogScale = 1.0f;
	public float blendSpeed = 0.5f;
	/// <summary>
	/// When true, this controller's own LateUpdate skips QualaViogdoll, and a parent that lists it
	/// in childrenToSolve runs it instead.
	/// </summary>
	protected bool manualSolve = false;
	protected List<fjRagdollController> childrenToSolve = new List<fjRagdollController>();
	/// <summary>
	/// Once set, KillFrog exits early and QualaViogdoll does nothing.
	/// </summary>
	protected bool isDead = false;
	/// <summary>
	/// Written by MapToFrogPlacement from the placer flagged isCameraTarget; hasIKPosition is reset
	/// to false on each call first.
	/// </summary>
	public Vector3 cameraIKPosition;
	public bool hasIKPosition = false;
	public Transform fartTransform;
	public Transform eyeCenter;
	/// <summary>
	/// These two objects swap between the "Ragdoll" and "Avatar" layers depending on whether
	/// physics or animation is shown.
	/// </summary>
	public GameObject ragdollSkin;
	public GameObject avatarSkin;
	/// <summary>
	/// Look-at weight eased toward a target value each ResolveLookAtIK call.
	/// </summary>
	protected float headBlend;
	/// <summary>
	/// Hand targets written by CheckOverRide for overrides, or by ResolveHandsIK from the last
	/// target transforms.
	/// </summary>
	protected Vector3 leftTargetPosition;
	protected Quaternion leftTargetRotation;
	protected Vector3 rightTargetPosition;
	protected Quaternion rightTargetRotation;


	/// <summary>
	/// Collects limbs only while the list is empty, so repeat calls add no duplicates. Each limb is
	/// tagged by frogData.isNPC, and a player frog's head gets a single fjHeadTracker.
	/// </summary>
	public virtual void SetUpLimbs()
	{
		if(limbUnits.Count <= 0)
		{
			fjRagdollLimbUnit[] limbs = GetComponentsInChildren<fjRagdollLimbUnit>();
			foreach(fjRagdollLimbUnit limb in limbs)
			{
				// The limb is given the first fjRagdollController on this GameObject.
				limb.SetRagdollController(GetComponent<fjRagdollController>());
				if(frogData.isNPC) limb.gameObject.tag = "NPCLimb";
				else limb.gameObject.tag = "PlayerLimb";
				limbUnits.Add(limb);
			}
		}

		if(!frogData.isNPC && !headLimb.gameObject.GetComponent<fjHeadTracker>())headLimb.gameObject.AddComponent<fjHeadTracker>();
	}

	/// <summary>
	/// Order matters here. frogData must exist before layers, character and scanner are read, and
	/// SetUpLimbs must run before SetSoundPlayer and HideLimb, since both loop over limbUnits.
	/// Limbs start hidden, the character ignores collisions with the root body, and when
	/// UseQualaViogdoll is false the limb colliders are switched off.
	/// </summary>
	public virtual void StartFrog()
	{
		childrenToSolve = new List<fjRagdollController>();
		// Makes both hand target timers look already expired at start.
		lastLHandTargetTime = Time.time - handLagTime;
		lastRHandTargetTime = Time.time - handLagTime;

		if(!frogData) frogData = fjFrogData.ScanUpwardForFrogData(transform);

		
		// Default mapping puts ragdollSkin on "Ragdoll"; the branch below swaps the two layers
		// when UseQualaViogdoll is false.
		ragdollSkin.layer = LayerMask.NameToLayer("Ragdoll");
		avatarSkin.layer = LayerMask.NameToLayer("Avatar");
		if(!frogData.UseQualaViogdoll())
		{
			ragdollSkin.layer = LayerMask.NameToLayer("Avatar");
			avatarSkin.layer = LayerMask.NameToLayer("Ragdoll");
		}

		Renderer avatarRenderer = avatarSkin.GetComponent<Renderer>();
		Renderer ragdollRenderer = ragdollSkin.GetComponent<Renderer>();
		// Assigns the shared material, so both renderers use one material asset rather than
		// per-renderer instances.
		avatarRenderer.sharedMaterial = ragdollRenderer.sharedMaterial;


		character = frogData.GetCharacter();
		handScanner = character.GetHandScanner();


		
		if(limbPhysicsMaterial!=null)
		{
			Collider[] cols = gameObject.GetComponentsInChildren<Collider>();
			foreach(Collider col in cols)
			{
				col.material = limbPhysicsMaterial;
			}
		}


		ik = animationParent.GetComponent<RootMotion.FinalIK.FullBodyBipedIK>();
		grounder = animationParent.GetComponent<RootMotion.FinalIK.GrounderFBBIK>();
		lookAtIK = animationParent.GetComponent<RootMotion.FinalIK.LookAtIK>();
		aimIK = animationParent.GetComponent<RootMotion.FinalIK.AimIK>();
		characterAnimation = animationParent.GetComponent<fjCharacterAnimationFrog>();

		// Only when full-body IK exists are the look-at and aim components disabled too; all three
		// are then solved by explicit solver.Update calls.
		if(ik)
		{
			ik.Disable();
			if(lookAtIK) lookAtIK.Disable();
			if(aimIK) aimIK.Disable();

		}

		standTime = Time.time;


		SetUpLimbs();
			
		SetSoundPlayer(character.GetSoundPlayer());

		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.HideLimb();
		}

		// In 2D mode only the root and head bodies are frozen on Z; the other limbs are joined to
		// them.
		if(frogData && frogData.use2DControls)
		{
			//we constrain the ragdoll rigidbodies
			rootLimb.rigidbody.constraints =
				RigidbodyConstraints.FreezePositionZ;
			headLimb.rigidbody.constraints =
				RigidbodyConstraints.FreezePositionZ;
			
		}

		character.SetCollisionWithFrogStatus(rootLimb.rigidbody,false);

		if(!frogData.UseQualaViogdoll()) SetRagdollCollisionStatus(false);
	}

	/// <summary>
	/// Passes the flag to every limb's SetLimbCollisions.
	/// </summary>
	public virtual void SetRagdollCollisionStatus(bool @bool)
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.SetLimbCollisions(@bool);
		}
	}

	/// <summary>
	/// Scales each limb, applies a uniform scale to the root transform, then lets each
	/// fjInvertScale component react to the new scale.
	/// </summary>
	public virtual void SetScale(float _scale)
	{
		frogScale = _scale;

		CapsuleCollider [] caps = gameObject.GetComponentsInChildren<CapsuleCollider>();

		 SphereCollider [] sCols = gameObject.GetComponentsInChildren<SphereCollider>();

		 BoxCollider [] bCols = gameObject.GetComponentsInChildren<BoxCollider>();

		 CharacterJoint [] joints = gameObject.GetComponentsInChildren<CharacterJoint>();


		
		 
		 foreach(fjRagdollLimbUnit limb in limbUnits)
		 {
			limb.SetScale(frogScale);
		 }

		
		rootLimb.transform.localScale = new Vector3(frogScale,frogScale,frogScale);
		 
		 fjInvertScale[] invScaleBones = gameObject.GetComponentsInChildren<fjInvertScale>();

		foreach(fjInvertScale scaler in invScaleBones)
		{
			scaler.InvertScale(frogScale);
		}

	}


	/// <summary>
	/// Pairs every non-trigger collider under this ragdoll with every non-trigger collider under rb
	/// that has a rigidbody, and calls Physics.IgnoreCollision with the inverse of _status. Only
	/// enabled pairs on different bodies are changed, so disabled colliders keep their old setting.
	/// The cost is the product of the two counts, for example 20 × 15 = 300 calls.
	/// </summary>
	public virtual void SetCollisionWithRagdollStatus(Rigidbody rb, bool _status)
	{
		Collider[] cols1 = gameObject.GetComponentsInChildren<Collider>();
		
		Collider[] cols2 = rb.gameObject.GetComponentsInChildren<Collider>();


		foreach(Collider col1 in cols1)
		{
			if(col1.isTrigger) continue;

			foreach(Collider col2 in cols2)
			{
				if(col2.isTrigger) continue;

				if(col2.attachedRigidbody==null) continue;

				if(col1.enabled && col2.enabled && (col1.attachedRigidbody!=col2.attachedRigidbody))
					Physics.IgnoreCollision(col1,col2,!_status);
			}
		}
	}

	public virtual Vector3 GetWallNormal() {
		return wallNormal;
	}

	/// <summary>
	/// Reports the flag set by the last ResolveHandsIK call.
	/// </summary>
	public virtual bool isContactingWall() {
		return jumpContact;
	}

	public virtual void CanStandUp()
	{
		
		
		
	}

	public virtual Animator GetAnimator()
	{
		return characterAnimation.GetAnimator();
	}

	public virtual bool IsSubmerged()
	{
		return rootLimb.IsSubmerged();
	}


	/// <summary>
	/// Only the RAGDOLL state reacts to input. Exit is attempted only while the root limb is not
	/// submerged, and jump requests a boost.
	/// </summary>
	public virtual void UpdateState(fjRagdollFrogInput _inputState)
	{
		inputState = _inputState;

		switch(ragdollState)
		{

			case RAGDOLL_STATE.RAGDOLL:
			{
				if(inputState.exitRagdoll)
					if(!IsSubmerged())
					{
					Debug.Log("calling exit");
					ExitRagdoll();
					}
			
				if(inputState.jumpDown) RequestFart();
			}
			break;
		}
	}

	public virtual void KillMe()
	{
		frogData.TakeHit();
	}

	/// <summary>
	/// Starts the delayed death coroutine.
	/// </summary>
	public virtual void KillFrog()
	{
		StartCoroutine(KillFrog(false));
	}

	/// <summary>
	/// The isDead guard makes repeat calls no-ops. EnterRagdoll runs before isDead is set; the
	/// first SkinnedMeshRenderer found is hidden and the physical limbs are shown. Each limb is
	/// then killed, after 0.6 s unless immediate is true.
	/// </summary>
	public virtual IEnumerator KillFrog(bool immediate)
	{
		Debug.Log("rd " + isDead);
		if(isDead) yield break;

		EnterRagdoll();

		isDead = true;

		SkinnedMeshRenderer skinnedMesh = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		if(skinnedMesh!=null) skinnedMesh.enabled = false;

		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.ShowLimb();
		}

		if(!immediate)
		{
			yield return new WaitForSeconds(0.6f);
		}

		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.KillLimb();
		}
	}

	/// <summary>
	/// Plays only when a sound player has been set through SetSoundPlayer.
	/// </summary>
	public virtual void TryToFart()
	{
		if(soundPlayer)
		{
			soundPlayer.playFart(fartTransform);
		}
	}

	public virtual void RequestFart()
	{
		// Boosts are refused for the first 0.9 s of a ragdoll, and within minFartInterval of the
		// last boost.
		if(Time.time-ragdollStartTime<=0.9f) return;
		if(Time.time-lastFartTime>minFartInterval)
		{
			lastFartTime = Time.time;
			// Random.Range with ints returns 0 to 9, so values above 7 (8 or 9) give a 20% chance.
			// When frogData.GetIsDoneFor() is true the threshold drops to 5 and the chance rises
			// to 40%. A hit quadruples the force, plays the sound and calls EscapeShark.
			float forceMult = 1.0f;	
			int scareCheck = 7;

			if(frogData.GetIsDoneFor()) scareCheck = 5;
			if(UnityEngine.Random.Range(0,10)>scareCheck)
			{
				forceMult = 4.0f;
				TryToFart();
				frogData.EscapeShark();
				
			}

			float ff = (Time.time - (ragdollStartTime +6)) / 3;
			ff = (ff<=1) ? ((ff>=0) ? ff : 0) : 1;
			float fartPower = (15)*(2+steerAbility*0.3f)*19 * ff;
			float zPower = 10f;
			
			
			if(rootLimb.rigidbody!=null)
			{
				Rigidbody targetRB = rootLimb.rigidbody;

				if(targetRB.IsSleeping()) targetRB.WakeUp();

				if(!frogData.GetIsDoneFor())
				{
					// An upward push of 100, or 400 after a hit, is handed to the physics toolbox
					// for 0.2 s. No push is applied at all while frogData reports it is done for.
					fjPhysicsToolBox.GetInstance().StartAddingForceDecreasing(targetRB,
				100*forceMult,
				0.2f,
				new Vector3(0,1,0));
				}
			}
		}
	
	}

	public virtual Rigidbody GetParentBody()
	{
		
		return(rootLimb.rigidbody);
	}

	public virtual Transform GetTargetTransform()
	{
		return(rootLimb.transform);
	}

	/// <summary>
	/// Marks the frog carried, which stops QualaViogdoll, and makes each limb with a body
	/// kinematic. Collisions between those bodies and the carrier's character and ragdoll are
	/// switched off.
	/// </summary>
	public virtual void PrepareForCarry(fjCharacterRagdollFrog targetFrog)
	{
		isCarried = true;
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			if(limb.rigidbody!=null)
			{
				limb.SetKinematic(true);
				targetFrog.SetCollisionWithFrogStatus(limb.rigidbody,false);
				targetFrog.frogData.GetRagdoll().SetCollisionWithRagdollStatus(limb.rigidbody,false);
			}
		}
	}

	/// <summary>
	/// Makes every limb non-kinematic again; the collision exclusions set by PrepareForCarry stay
	/// in place.
	/// </summary>
	public virtual void SetForCarry(fjCharacterRagdollFrog targetFrog)
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.SetKinematic(false);
		}
	}

	/// <summary>
	/// Undoes PrepareForCarry: limbs become dynamic and collisions with the carrier are restored.
	/// Null limbs are skipped.
	/// </summary>
	public virtual void ReleaseFromCarry(fjCharacterRagdollFrog targetFrog)
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			if(limb && limb.rigidbody!=null)
			{
				limb.SetKinematic(false);
				targetFrog.SetCollisionWithFrogStatus(limb.rigidbody,true);
				targetFrog.frogData.GetRagdoll().SetCollisionWithRagdollStatus(limb.rigidbody,true);
			}
		}

		isCarried = false;
	}

	/// <summary>
	/// Returns every active Rigidbody under this object, limbs and any attached bodies alike, as a
	/// new list.
	/// </summary>
	public virtual List<Rigidbody> GetRigidbodysForThrow()
	{
		Debug.Log("get boddies for throw");

		List<Rigidbody> bodies = new List<Rigidbody>();

		Rigidbody[] rbs = gameObject.GetComponentsInChildren<Rigidbody>();


		foreach(Rigidbody rb in rbs)
		{
			bodies.Add(rb);
		}

		return bodies;
	}

	public virtual void DelayCollision()
	{
		
	}

	/// <summary>
	/// Finds the index of the matching child and removes it. The child's manualSolve flag is
	/// cleared so that its own LateUpdate solves it again.
	/// </summary>
	public virtual void RemoveChildRagdoll(fjRagdollController rd)
	{
		int i = 0;
		int removeIndex = -1;

		foreach(fjRagdollController candidate in childrenToSolve)
		{
			if(candidate == rd)
				removeIndex = i;
			i++;
		}

		if(removeIndex > -1 && childrenToSolve.Count>removeIndex)
		{
			if(childrenToSolve[removeIndex]) childrenToSolve[removeIndex].SetManualSolve(false);
			childrenToSolve.RemoveAt(removeIndex);
		
		}

	}

	/// <summary>
	/// Ignores null and children already listed. The child is switched to manual solving, so only
	/// this parent's LateUpdate drives it.
	/// </summary>
	public virtual void AddChildRagdoll(fjRagdollController rd)
	{
		if(!rd) return;

		foreach(fjRagdollController other in childrenToSolve)
		{
			if(other == rd) return;
		}

		rd.SetManualSolve(true);
		childrenToSolve.Add(rd);
	}

	public virtual void SetManualSolve(bool b)
	{
		manualSolve = b;
	}

	public virtual bool GetManualSolve()
	{
		return manualSolve;
	}
	
	/// <summary>
	/// Runs on the physics step, so the hand override flags are set before LateUpdate reads them in
	/// ResolveHandsIK.
	/// </summary>
	public virtual void FixedUpdate()
	{
		CheckOverRide();
	}

	/// <summary>
	/// Runs after animation, so IK and limb blending act on the animated pose. Children are solved
	/// after this controller, and each only while it is still marked for manual solving.
	/// </summary>
	public virtual void LateUpdate()
	{


		if(!manualSolve) QualaViogdoll();

		foreach(fjRagdollController rc in childrenToSolve)
		{
			if(rc.GetManualSolve())
			{
				rc.QualaViogdoll();
			}
		}
	}

	public virtual void ImplementRagdoll()
	{
		
		
	}

	/// <summary>
	/// Skipped while carried or dead. In RAGDOLL the limbs are only marked and any carried item is
	/// updated.
	/// </summary>
	public virtual void QualaViogdoll()
	{

		if(isCarried) return;
		if(isDead) return;

		switch(ragdollState)
		{

		case RAGDOLL_STATE.RAGDOLL:
		{
			standWeight = 1;

			if(frogData.UseQualaViogdoll())
			{
				foreach(fjRagdollLimbUnit limb in limbUnits)
				{
					if(limb)
					limb.MarkLimb();
				}

				fjCharacterInteraction charInt = character.GetCharacterInteraction();

				if(charInt.IsHolding())
				{
					fjFrogCarriedItem item = charInt.GetCarriedObject();

					if(item)
					{
						fjCarryItem carriableItem = item.gameObject.GetComponent<fjCarryItem>();
						if(carriableItem)
						{	
							carriableItem.UpdateCarriedItem();
						}
					}
				}
			}

			break;
		}

		case RAGDOLL_STATE.PLACEMENT:
		{
			standWeight = Time.time - standTime;
			// && binds tighter than ||, so this runs when UseQualaViogdoll is true and the frame
			// changed, or at any time during the first second. For example, standTime 10.0 at Time
			// 10.4 gives standWeight 0.4, so it runs even when UseQualaViogdoll is false.
			if(frogData.UseQualaViogdoll() && frogFrame.HasChanged() || standWeight<1)
			{
				
				MapToFrogPlacement();
				UpdateIK();
				ResolveLimbs();
			}
		}
		break;
		
		case RAGDOLL_STATE.ANIMATING:
		{

			// In ANIMATING, IK and limb resolution happen only when frogData.UseQualaViogdoll() is
			// true.
			standWeight = Time.time - standTime;
			if(frogData.UseQualaViogdoll())
			{
				UpdateIK();
				ResolveLimbs();
			}

		}
		break;
		}

		
	}

	public virtual void ReverseLimbs()
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.Reverse();
		}
	}

	/// <summary>
	/// Below full weight each limb gets the partial blend; 0.25 s after standing, for example,
	/// Resolve(0.25) is called. From one second on, the no-argument Resolve is used.
	/// </summary>
	public virtual void ResolveLimbs()
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			if(standWeight<1.0f)
				limb.Resolve(standWeight);
			else
				limb.Resolve();
		}
	}

	public virtual bool IsRagdoll()
	{
		return ragdollState == RAGDOLL_STATE.RAGDOLL;
	}

	public virtual bool IsHeld()
	{
		return hasFrogMap;
	}

	public virtual fjFrogPlacement GetFrogFrame()
	{
		return frogFrame;
	}


	/// <summary>
	/// Seconds since the last EnterRagdoll that changed state.
	/// </summary>
	public virtual float GetRagdollTime()
	{
		return(Time.time - ragdollStartTime);
	}

	/// <summary>
	/// Affects the leg limbs only, as do SetNormalMass, FreeLegs and SnapLegs.
	/// </summary>
	public virtual void SetMinMass()
	{
		foreach(fjRagdollLimbUnit limb in legLimbs)
		{
			limb.SetLightMass();
		}
	}

	public virtual void SetNormalMass()
	{
		foreach(fjRagdollLimbUnit limb in legLimbs)
		{
			limb.SetOrigionalMass();
		}
	}

	public virtual void FreeLegs()
	{
		foreach(fjRagdollLimbUnit limb in legLimbs)
		{
			limb.SetKinematic(false);
		}
	}

	/// <summary>
	/// The if governs the whole loop, so legs are snapped only outside the RAGDOLL state.
	/// </summary>
	public virtual void SnapLegs()
	{
		if(ragdollState!=RAGDOLL_STATE.RAGDOLL)
		foreach(fjRagdollLimbUnit limb in legLimbs)
		{
			limb.SetKinematic(true);
		}
	}

	/// <summary>
	/// Each unit of collision magnitude costs 0.04 steering, with a floor of 0.1. For example,
	/// colMag 50 takes the default 5 down to 3.
	/// </summary>
	public virtual void beenHit(float colMag, Vector3 pos)
	{
		steerAbility -= colMag*0.04f;
		steerAbility = steerAbility>=0.1f ? steerAbility : 0.1f;
	}

	public virtual void OverrideSteerAbility(float sa)
	{
		steerAbility = sa;
	}

	/// <summary>
	/// Pushes the head body, waking it first so the force takes effect. The factor is 6 +
	/// steerAbility, so 11 at the default and 6.1 at the floor.
	/// </summary>
	public virtual void ApplyControlForce(Vector3 f)
	{
		Rigidbody targetRB = headLimb.rigidbody;

		if(!targetRB) return;
		if(targetRB.IsSleeping()) targetRB.WakeUp();
		float controlFactor = 6+steerAbility;
		targetRB.AddForce(f*controlFactor);
	}


	/// <summary>
	/// Snaps t to the bone matching the placer, then carries it on to the placer. The rotation
	/// composes bone × inverse(bone) × placer, which gives the placer rotation. A kinematic body is
	/// moved directly; a dynamic body gets a velocity that closes the gap in one step, for example
	/// 0.1 units over a 0.02 s frame gives 5 units/s.
	/// </summary>
	public virtual void PlaceOnLimb(Rigidbody t, fjFrogLimbPlacer limbPlacer)
	{
		fjRagdollLimbUnit limb = GetLimb(limbPlacer);

		Transform bone = limb.GetBoneTransform();
		t.transform.rotation = bone.rotation;
		t.transform.position = bone.position;
		Vector3 applicationVelocity = limbPlacer.transform.position - bone.position;
		Quaternion connectionOrientation = Quaternion.Inverse(bone.rotation) * limbPlacer.transform.rotation;
		if(t.isKinematic)
		{
			t.transform.rotation = t.transform.rotation * connectionOrientation;
			t.transform.position += applicationVelocity;
		}
		else
		{
			t.rotation = t.rotation * connectionOrientation;
			Vector3 v = applicationVelocity/Time.deltaTime ;
			t.velocity = v;
		}


		
	}

	/// <summary>
	/// Shifts rb by the placer-to-limb offset and rotates it by inverse(placer) × limb. It then
	/// adds a new FixedJoint to rb, connected to the limb's body, so every call adds another joint.
	/// </summary>
	public virtual FixedJoint AttachToLimb(Rigidbody rb, fjFrogLimbPlacer limbPlacer)
	{
		fjRagdollLimbUnit limb = GetLimb(limbPlacer);

		
		Vector3 connectionOffset = -limbPlacer.transform.position +
			 limb.transform.position;

		Quaternion connectionOrientation = Quaternion.Inverse(limbPlacer.transform.rotation)*limb.transform.rotation;

		rb.transform.position += connectionOffset;

		rb.rotation = rb.rotation * connectionOrientation;


		FixedJoint returnJ = rb.gameObject.AddComponent<FixedJoint>();

		returnJ.connectedBody = limb.rigidbody;
		

		return returnJ;
	}

	/// <summary>
	/// Returns the first limb whose boneId matches the placer, or rootLimb when none does.
	/// </summary>
	public virtual fjRagdollLimbUnit GetLimb(fjFrogLimbPlacer limbPlacer)
	{
		foreach( fjRagdollLimbUnit limb in limbUnits)
		{
			if(limb.boneId == limbPlacer.boneId)
			{
				return limb;
			}

		}

		return rootLimb;
	}

	/// <summary>
	/// Applies the collision and layer setup that fits the current state: RAGDOLL gets physics
	/// visuals, while ANIMATING and PLACEMENT get avatar visuals with limb collisions off.
	/// </summary>
	public virtual void SetSimple()
	{
		if(ragdollState == RAGDOLL_STATE.RAGDOLL)
		{
			SetRagdollCollisionStatus(true);
			ragdollSkin.layer = LayerMask.NameToLayer("Ragdoll");
			avatarSkin.layer = LayerMask.NameToLayer("Avatar");
		}

		if(ragdollState == RAGDOLL_STATE.ANIMATING)
		{
			SetRagdollCollisionStatus(false);
			ragdollSkin.layer = LayerMask.NameToLayer("Avatar");
			avatarSkin.layer = LayerMask.NameToLayer("Ragdoll");
		}

		if(ragdollState == RAGDOLL_STATE.PLACEMENT)
		{
			SetRagdollCollisionStatus(false);
			ragdollSkin.layer = LayerMask.NameToLayer("Avatar");
			avatarSkin.layer = LayerMask.NameToLayer("Ragdoll");
		}

	}

	/// <summary>
	/// Forces the ragdoll setup whatever the state.
	/// </summary>
	public virtual void SetComplex()
	{
		SetRagdollCollisionStatus(true);
		ragdollSkin.layer = LayerMask.NameToLayer("Ragdoll");
		avatarSkin.layer = LayerMask.NameToLayer("Avatar");
	}

	/// <summary>
	/// Everything after the state check is skipped when already in RAGDOLL, so repeat calls keep
	/// ragdollStartTime and steerAbility. When UseQualaViogdoll is false the limbs have not been
	/// driven every frame, so they are first resolved to the current pose and marked before physics
	/// takes over.
	/// </summary>
	public virtual void EnterRagdoll()
	{
		if(!allowRagdoll) return;
		// prepare limbs
		if(ragdollState != RAGDOLL_STATE.RAGDOLL)
		{
			if(!frogData.UseQualaViogdoll())
			{
				SetRagdollCollisionStatus(true);
				ragdollSkin.layer = LayerMask.NameToLayer("Ragdoll");
				avatarSkin.layer = LayerMask.NameToLayer("Avatar");

				foreach(fjRagdollLimbUnit limb in limbUnits)
				{
					limb.Resolve();
				}

				foreach(fjRagdollLimbUnit limb in limbUnits)
				{
				limb.MarkLimb();
				}
			}
		




		ragdollStartTime = Time.time;

		steerAbility = 5;

		handScanner.EnterRagdoll();

		// Reactivates objects that ForceExitRagdoll moved to "RagdollDeactivated".
		foreach(Transform t in gameObject.GetComponentsInChildren<Transform>())
		{
			if(t.gameObject.layer == LayerMask.NameToLayer("RagdollDeactivated"))
				t.gameObject.layer = LayerMask.NameToLayer("Ragdoll");
		}

		ragdollState = RAGDOLL_STATE.RAGDOLL;

		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.UseGravity(true);
			limb.SetKinematic(false);
		}

		character.EnterRagdoll();

		}


		
	}

	/// <summary>
	/// Freezes every limb, used while a placement drives the pose.
	/// </summary>
	public virtual void ForceKinematic()
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.SetKinematic(true);
			limb.UseGravity(false);
		}
	}

	/// <summary>
	/// Works from any state. Limbs are reversed and the stand blend restarts from 0, and "Ragdoll"
	/// layer objects are parked on "RagdollDeactivated". Limbs are then made kinematic and
	/// gravity-free, and the state becomes ANIMATING.
	/// </summary>
	public virtual void ForceExitRagdoll()
	{
		ReverseLimbs();
		standTime = Time.time;
		standWeight = 0;

		foreach(Transform t in gameObject.GetComponentsInChildren<Transform>())
		{
			if(t.gameObject.layer == LayerMask.NameToLayer("Ragdoll"))
				t.gameObject.layer = LayerMask.NameToLayer("RagdollDeactivated");
		}

		

		// With UseQualaViogdoll off, limbs are resolved once at weight 0, and standTime is
		// backdated one second so the next frame blends at full weight with no ramp.
		if(!frogData.UseQualaViogdoll())
		{
			SetRagdollCollisionStatus(false);
			ragdollSkin.layer = LayerMask.NameToLayer("Avatar");
			avatarSkin.layer = LayerMask.NameToLayer("Ragdoll");

			ResolveLimbs();
			standTime = Time.time-1;
			standWeight = 1;
		}
		

		handScanner.ExitRagdoll();
		


		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.MarkLimb();
			limb.SetKinematic(true);
			limb.UseGravity(false);
			limb.UnFixBody();
		}

		ragdollState = RAGDOLL_STATE.ANIMATING;

		character.ExitRagdoll();

	}

	/// <summary>
	/// Leaves the ragdoll only when the character reports it can stand.
	/// </summary>
	public virtual void ExitRagdoll()
	{
		if(character.CanStand()) ForceExitRagdoll();

	}

	/// <summary>
	/// Forwards to every limb, as do SetVelocity, StartAddingImpactForce and StartAddingForce.
	/// </summary>
	public virtual void AddForce(Vector3 force)
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.AddForce(force);
		}
	}

	public virtual void SetVelocity(Vector3 vel)
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.SetVelocity(vel);
		}
	}

	public virtual void StartAddingImpactForce(float f, float t, Vector3 dir)
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.StartAddingImpactForce(f,t, dir);
		}
	}

	public virtual void StartAddingForce(float f, float t, Vector3 dir)
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.StartAddingForce(f, t, dir);
		}
	}

	
	

	/// <summary>
	/// In PLACEMENT only look-at runs, since MapToFrogPlacement already solved the body. With
	/// ignoreGameIK a player frog gets one plain full-body solve and an NPC gets none. Otherwise
	/// the steps are: bumper offsets, carried item, hands (players only), solve, then look-at and a
	/// second solve unless pixelFrog is set.
	/// </summary>
	public virtual void UpdateIK()
	{
		if(!useIK) return;

		if(ragdollState == RAGDOLL_STATE.PLACEMENT)
		{
			ResolveLookAtIK();
			return;
		}

		fjCharacterBumper charBumper = character.GetCharacterBumper();


		if(ignoreGameIK)
		{
			if(!frogData.isNPC)
			{
			if(ik) ik.solver.Update();
			}
			return;
		}

		if(charBumper) ResolveBumperIK(charBumper);

		fjCharacterInteraction charInt = character.GetCharacterInteraction();

		if(charInt.IsHolding())
		{
			fjFrogCarriedItem item = charInt.GetCarriedObject();

			if(item)
			{
				fjCarryItem carriableItem = item.gameObject.GetComponent<fjCarryItem>();
				if(carriableItem)
				{	
					carriableItem.UpdateCarriedItem();
				}
			}
		}

		if(!frogData.isNPC)ResolveHandsIK();

		ik.solver.Update();

		if(!frogData.pixelFrog)
		{
		
			ResolveLookAtIK();
			ik.solver.Update();
		
		}
	}

	

	/// <summary>
	/// Clears the placement flag. STAND stands the frog up, while LIMP and LAUNCH both enter the
	/// ragdoll.
	/// </summary>
	public virtual void ReleaseHold(ExitStyle exitStyle)
	{
		hasFrogMap = false;
		switch(exitStyle.exitPlacementStyle)
		{
		case ExitPlacementStyle.STAND:
			ForceExitRagdoll();
		break;

		case ExitPlacementStyle.LIMP:
			EnterRagdoll();
		break;

		case ExitPlacementStyle.LAUNCH:
			EnterRagdoll();
		break;
		}
	}

	public virtual void  LockFrogToTarget(fjFrogPlacement placement)
	{
		LockFrogToTarget(placement,false);
	}

	/// <summary>
	/// immediate is converted with Boo's RuntimeServices.ToBool. When true, standTime is set 10 s
	/// back so the placement applies at full weight at once; otherwise it blends in over one
	/// second. Limbs are marked first.
	/// </summary>
	public virtual void LockFrogToTarget(fjFrogPlacement placement, object immediate)
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.MarkLimb();
		}

		if(Boo.Lang.Runtime.RuntimeServices.ToBool(immediate))
		{
			standTime = Time.time -10;
			standWeight = 1.0f;
			SetToFrogPlacement(placement);
		}
		else
		{		
			standTime = Time.time;
			SetToFrogPlacement(placement);
		}
	}

	/// <summary>
	/// Switches to PLACEMENT without touching standTime, so the caller sets the blend start.
	/// </summary>
	public virtual void SetToFrogPlacement(fjFrogPlacement _frogFrame)
	{
		ragdollState = RAGDOLL_STATE.PLACEMENT;
		hasFrogMap = true;
		frogFrame = _frogFrame;
	}

	public virtual void DisablePlacement()
	{
		hasFrogMap = false;
	}

	/// <summary>
	/// Pins the effector to t at full position and rotation weight.
	/// </summary>
	public virtual void MapEffector(RootMotion.FinalIK.IKEffector effector, Transform t)
	{
		effector.position = t.position;
		effector.rotation = t.rotation;
		effector.positionWeight = 1.0f;
		effector.rotationWeight = 1.0f;
	}

	/// <summary>
	/// Releases the effector by zeroing its weights; its position is left as it was.
	/// </summary>
	public virtual void UnlockEffector(RootMotion.FinalIK.IKEffector effector)
	{
		effector.positionWeight = 0.0f;
		effector.rotationWeight = 0.0f;
	}

	/// <summary>
	/// Makes all limbs kinematic, pins the effector of each placer marked inUse, records the camera
	/// target placer instead of pinning it, and solves once.
	/// </summary>
	public virtual void MapToFrogPlacement()
	{
		if(!ik) return;
		ForceKinematic();

		fjFrogLimbPlacer[] placers = frogFrame.GetLimbs();

		hasIKPosition = false;

		foreach(fjFrogLimbPlacer placer in placers)
		{

			if(placer.isCameraTarget)
			{
				hasIKPosition = true;
				cameraIKPosition = placer.transform.position;
				continue;
			}

			if(placer.inUse)
				MapEffector(ik.solver.GetEffector(placer.effectorType),placer.transform);
		}

		ik.solver.Update();

		
	}

	/// <summary>
	/// Releases the effectors of all placers in the frame, not just those in use, then solves once.
	/// ragdollState is left unchanged.
	/// </summary>
	public virtual void UnlockIK()
	{
		if(!ik) return;
		if(!frogFrame) return;
		fjFrogLimbPlacer[] placers = frogFrame.GetLimbs();

		foreach(fjFrogLimbPlacer placer in placers)
		{
			UnlockEffector(ik.solver.GetEffector(placer.effectorType));
		}


		hasFrogMap = false;
		ik.solver.Update();
		DisablePlacement();
	}

	public virtual void ResolveLookAtIK()
	{
		if(!armsInUse)
		{
			if(!lookAtIK) return;

			Vector3 raycastPos = lookAtTarget.position;
			fjCharacterInteraction charInt = character.GetCharacterInteraction();

			Vector3 diff = -headLimb.transform.position + raycastPos;

			float headAngle = Vector3.Angle(headLimb.transform.forward,diff.normalized);

			float maxHeadAngle = 60;

			if(hasFrogMap)
			{
				//we do not want the ai to look with body and instantly turn and freak out over the objective

				maxHeadAngle = 108;

				// The weight fades to 0 at about 130 degrees. For example, 54 degrees gives
				// 1.2 - 54/108 = 0.7. headBlend then eases toward it at a rate of 10 per second.
				float headPresence = 1.2f-headAngle/(maxHeadAngle);
				headPresence = (headPresence>=0) ? headPresence : 0; 
				headBlend = Mathf.Lerp(headBlend,headPresence,Time.deltaTime*10);
				lookAtIK.solver.IKPositionWeight = headBlend;
				lookAtIK.solver.bodyWeight = 0.1f;
				lookAtIK.solver.headWeight = 0.8f;
			}
			else if(charInt)
			{
				if(charInt.IsHolding())
				{
					maxHeadAngle = 90;
					// While holding, the weight fades at about 91 degrees; 45 degrees gives 0.51.
					// Lerp by deltaTime × 10 covers about a sixth of the gap per frame at 60 fps.
					float headPresence = 1.01f-headAngle/(maxHeadAngle);
					headPresence = (headPresence>=0) ? headPresence : 0; 
					headBlend = Mathf.Lerp(headBlend,headPresence,Time.deltaTime*10);
					lookAtIK.solver.IKPositionWeight = headBlend;
					lookAtIK.solver.bodyWeight = 0.4f;
					lookAtIK.solver.headWeight = 0.95f;
				}
				else
				{
					maxHeadAngle = 60;
					// With free hands the range is 60 degrees: 30 degrees gives 0.51, and the
					// weight is 0 beyond about 60.6 degrees.
					float headPresence1 = 1.01f-headAngle/(maxHeadAngle);
					headPresence1 = (headPresence1>=0) ? headPresence1 : 0; 
					headBlend = Mathf.Lerp(headBlend,headPresence1,Time.deltaTime*10);
					if(lookAtIK)
					{
						lookAtIK.solver.IKPositionWeight = headBlend;
						lookAtIK.solver.bodyWeight = 0.5f;
						lookAtIK.solver.headWeight = 0.9f;
					}
				}
			}




			// The target and solve are applied even when neither branch changed the weights.
			lookAtIK.solver.IKPosition = raycastPos;
			
			lookAtIK.solver.Update();
		}


	}

	/// <summary>
	/// Aims at lookAtTarget and solves once.
	/// </summary>
	public virtual void ResolveAimIK()
	{
		bool aiming = false;
		aimIK.solver.IKPosition = lookAtTarget.position;
		aimIK.solver.Update();
	}

	/// <summary>
	/// Splits the bumper offset into a vertical part for the body and a horizontal part for the
	/// shoulders. The absolute bumper offset is subtracted from the vertical part, which is then
	/// clamped to the range -0.25 to 0.2. For example, ff.y 0.1 with off -0.4 gives -0.3, clamped
	/// to -0.25.
	/// </summary>
	public virtual void ResolveBumperIK(fjCharacterBumper bumper)
	{
		fjCharacterInteraction charInt = character.GetCharacterInteraction();


		float bumperFactor = bumper.EffectFactor();


		Vector3 ff = bumper.GetOffset();

		Vector3 bumpedPositionOffset = new Vector3(0,ff.y,0);
		Vector3 shoulderPositionOffset = new Vector3(ff.x,0,ff.z);
		float off = charInt.GetBumperOffset();

		float thing = (off>=0) ? (off) : (-off);
		Vector3 placementYOffset = bumpedPositionOffset + new Vector3(0,-thing,0);
		placementYOffset.y = (placementYOffset.y<=0.2f) ? (placementYOffset.y>=-0.25f ? placementYOffset.y : -0.25f) : 0.2f;

		// Offsets are added to the effectors' existing positionOffset, scaled by bumperFactor, and
		// only when the factor exceeds 0.01. The shoulders also move by off along the character's
		// forward, times frogScale.
		if(bumperFactor>0.01f)
		{
			ik.solver.bodyEffector.positionOffset = ik.solver.bodyEffector.positionOffset + placementYOffset*bumperFactor;
			ik.solver.leftShoulderEffector.positionOffset = ik.solver.leftShoulderEffector.positionOffset + (placementYOffset+shoulderPositionOffset+off*character.transform.forward*frogScale)*bumperFactor;
			ik.solver.rightShoulderEffector.positionOffset = ik.solver.rightShoulderEffector.positionOffset + (placementYOffset+shoulderPositionOffset+off*character.transform.forward*frogScale)*bumperFactor;
		}


	}

	/// <summary>
	/// Distance on the XZ plane only; (0,0,0) to (3,5,4) gives 5.
	/// </summary>
	public virtual float GetHorizontalDistance(Vector3 p1, Vector3 p2)
	{
		return Vector3.Scale(-p1+p2, new Vector3(1,0,1)).magnitude;
	}

	protected float aimFactor = 0;

	/// <summary>
	/// Moves aimFactor 10% of the way to targ per call, so from 0 toward 1 it goes 0.1, 0.19,
	/// 0.271.
	/// </summary>
	public virtual void AimFactorTarget(float targ)
	{
		aimFactor += (-aimFactor + targ)*0.1f;
	}

	protected bool overrideRight = false;
	protected bool overrideLeft = false;

	/// <summary>
	/// Clears both overrides, then does nothing more in ragdoll or while frogData is locked. When a
	/// held item supplies a placement, hand placers within 1.5 horizontal units of the character
	/// become full-weight hand targets. A right shoulder placer sets the shoulder effector at
	/// weight 0.6 × aimFactor at any distance. If several placers share a type, the last one in
	/// range wins.
	/// </summary>
	public virtual void CheckOverRide()
	{
		overrideRight = false;
		overrideLeft = false;

		if(IsRagdoll() || frogData.IsLocked()) return;

		Vector3 targetPos = new Vector3();

		fjCharacterInteraction charInt = character.GetCharacterInteraction();

		if(charInt && charInt.IsHolding())
		{
			fjFrogItemPlacement placement = charInt.OverrideItemPlacement();

			if(placement)
			{


				fjFrogLimbPlacer[] limbs = placement.GetLimbs();

				foreach(fjFrogLimbPlacer limb in limbs)
				{
					if(limb.effectorType == RootMotion.FinalIK.FullBodyBipedEffector.LeftHand)
					{
						targetPos = limb.GetPosition();
						float distance = GetHorizontalDistance(character.transform.position, targetPos);
						if(distance<1.5f)
						{
							overrideLeft = true;
							leftTargetPosition = targetPos;
							leftTargetRotation = limb.GetRotation();
						}
					}
					if(limb.effectorType == RootMotion.FinalIK.FullBodyBipedEffector.RightHand)
					{
						targetPos = limb.GetPosition();
						float distance = GetHorizontalDistance(character.transform.position, targetPos);
						if(distance<1.5f)
						{
							overrideRight = true;
							rightTargetPosition = limb.GetPosition();
							rightTargetRotation = limb.GetRotation();
						}
					}
					if(limb.effectorType == RootMotion.FinalIK.FullBodyBipedEffector.RightShoulder)
					{
						RootMotion.FinalIK.IKEffector body = ik.solver.rightShoulderEffector;
						body.position = limb.GetPosition();
						body.rotation = limb.GetRotation();
						body.positionWeight = 0.6f*aimFactor;
						body.rotationWeight = 0.6f*aimFactor;
					}
				}
			}
		}
	}

	/// <summary>
	/// Without a hand scanner, both hands keep their relative position and wall contact is cleared.
	/// Each hand without an override takes its target from its last target transform.
	/// </summary>
	public virtual void ResolveHandsIK()
	{
		RootMotion.FinalIK.IKEffector lhand = ik.solver.leftHandEffector;
		RootMotion.FinalIK.IKEffector rhand = ik.solver.rightHandEffector;
		if(!handScanner)
		{
			lhand.maintainRelativePositionWeight = 1.0f;
			rhand.maintainRelativePositionWeight = 1.0f;
			jumpContact = false;
			return;
		}

		if(!overrideRight)
		{
			//special things happen here because we want to touch things
			handScanner.UpdateRightHandScanner();
			rightHandIdle = false;

			rhand.maintainRelativePositionWeight = 0;


			rightTargetPosition = lastRHandTargetPosition.position;
			rightTargetRotation = lastRHandTargetPosition.rotation;

			float handDistance = GetHorizontalDistance(character.transform.position, rightTargetPosition);

			// Beyond 1.5 horizontal units the touch is dropped. Within range the weight eases
			// toward 1 while touching and toward 0 otherwise, at rate 5 per second, and it is held
			// at 0 while the stand blend is below 1.
			if(handDistance>1.5f)
			{
				rHandTouchWeight = 0;
				if(handScanner.RightHandHasTouch())
					handScanner.ReleaseRightHand();

			}
			else
			{
				rHandTouchWeight = Mathf.Lerp(rHandTouchWeight,(handScanner.RightHandHasTouch() ? 1 : 0),(Time.deltaTime*5));

				if(standWeight<1.0f)
				{
					rHandTouchWeight = 0;
				}
			}
			

			// The effector moves by the weight squared, so 0.5 moves a quarter of the way. It
			// jumps straight to the target when the scanner reports the hand changed.
			if(!handScanner.RightHandChanged())
			{
				rhand.position = Vector3.Lerp(rhand.position, rightTargetPosition,rHandTouchWeight*rHandTouchWeight);
				rhand.rotation = Quaternion.Lerp(rhand.rotation, rightTargetRotation,rHandTouchWeight*rHandTouchWeight);

			}
			else
			{
				rhand.position = rightTargetPosition;
				rhand.rotation = rightTargetRotation;
			}

			rhand.positionWeight = rHandTouchWeight;
			rhand.rotationWeight = rHandTouchWeight;
		}
		else
		{
			rhand.position = rightTargetPosition;
			rhand.rotation = rightTargetRotation;
			rhand.positionWeight = 1.0f;
			rhand.rotationWeight = 1.0f;
		}

		if(!overrideLeft)
		{
			handScanner.UpdateLeftHandScanner();
				leftHandIdle = false;
				lhand.maintainRelativePositionWeight = 0;

			leftTargetPosition = lastLHandTargetPosition.position;
			leftTargetRotation = lastLHandTargetPosition.rotation;

			float handDistance1 = GetHorizontalDistance(character.transform.position, leftTargetPosition);

			if(handDistance1>1.5f)
			{
				lHandTouchWeight = 0;
				if(handScanner.LeftHandHasTouch())
					handScanner.ReleaseLeftHand();

			}
			else
			{
				lHandTouchWeight = Mathf.Lerp(lHandTouchWeight,(handScanner.LeftHandHasTouch() ? 1 : 0),(Time.deltaTime*5));

				if(standWeight<1.0f)
				{
					lHandTouchWeight = 0;
				}
			}

			if(!handScanner.LeftHandChanged())
			{
				lhand.position = Vector3.Lerp(lhand.position, leftTargetPosition,lHandTouchWeight*lHandTouchWeight);
				lhand.rotation = Quaternion.Lerp(lhand.rotation, leftTargetRotation,lHandTouchWeight*lHandTouchWeight);

			}
			else
			{
				lhand.position = leftTargetPosition;
				lhand.rotation = leftTargetRotation;
			}
			lhand.positionWeight = lHandTouchWeight;
			lhand.rotationWeight = lHandTouchWeight;
		}
		else
		{
			lhand.position = leftTargetPosition;
			lhand.rotation = leftTargetRotation;
			lhand.positionWeight = 1.0f;
			lhand.rotationWeight = 1.0f;
		}

		// The wall state comes only from the scanner's report on this call.
		jumpContact = false;
		if(handScanner.IsContactingWall())
		{
				lastWallContact = Time.time;
				wallNormal = handScanner.wallNormal;
				jumpContact = true;
		}
		

	}

	/// <summary>
	/// True when the offset is shorter than 0.9 × frogScale and its horizontal direction is within
	/// 120 degrees of the character's forward. An offset straight behind, at 180 degrees, fails.
	/// </summary>
	public virtual bool CheckArmStretchAngle(Vector3 positionOffset)
	{
		bool retVal = false;
										
		if(positionOffset.magnitude<(0.9f*frogScale) && Vector3.Angle(Vector3.Scale(positionOffset, new Vector3(1,0,1)),Vector3.Scale(character.transform.forward, new Vector3(1,0,1)))<120) 
		retVal = true;

		return retVal;
	}

	
	/// <summary>
	/// A plain ray cast against touchLayers; the hit is stored in armHit.
	/// </summary>
	public virtual bool GetSpherecastArm(Vector3 pos, Vector3 dir)
	{
		Ray ray = new Ray(pos,dir);
		armHit = new RaycastHit();

		float raycastSize = 0.2f*frogScale;
		float armLength = 1.75f*frogScale;
		// At scale 1 the ray reaches 2.625 units.
		return(Physics.Raycast(ray, out armHit, armLength*1.5f, touchLayers));
			
	}

	/// <summary>
	/// Makes limbs kinematic so the root can be teleported, then leaves every limb non-kinematic,
	/// whatever each one was before.
	/// </summary>
	public virtual void MoveToPosition(Vector3 pos)
	{
		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.SetKinematic(true);
		}

		rootLimb.transform.position = pos;

		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.SetKinematic(false);
		}
	}

	protected fjFrogSoundPlayer soundPlayer;
	protected bool hasSounds = false;
	/// <summary>
	/// Stores the player and forwards it to each limb; StartFrog calls this after SetUpLimbs so the
	/// limbs receive it.
	/// </summary>
	public virtual void SetSoundPlayer(fjFrogSoundPlayer sp)
	{
		soundPlayer = sp;
		hasSounds = (soundPlayer!=null);

		foreach(fjRagdollLimbUnit limb in limbUnits)
		{
			limb.SetSoundPlayer(sp);
		}
	}

}
