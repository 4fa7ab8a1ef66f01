using UnityEngine;
using System.Collections;
using RootMotion.FinalIK;

[System.Serializable]
[RequireComponent (typeof (CapsuleCollider))]
[RequireComponent (typeof (Rigidbody))]
public class fjFrogControllerBase : MonoBehaviour
{
	#region A. Loaded and Set Initial Parameters
	//MAIN SET OBJECT -> Drag the player into the ".contr roller" slot on the "The MAIN Scripts" object (this is the "if" parameter in the beginning of the function)
	public fjFrogData		frogData;			//gets the frog data from the parent component
	
	protected bool isNPC;							//is this frog an npcfrog
	protected fjNPCActions npcActions;				//npc action list
	protected fjCharacterAnimationFrog characterAnimation;	//animation component attached
	protected fjRagdollController ragdollController;		//ragdoll component attached frog
	protected fjCharacterBumper bumper;						//bumper component attached frog
	protected fjCombatController combatController;			//combat controller attached frog
	protected fjCharacterInteraction characterInteraction;		//character component attached frog
	protected RootMotion.FinalIK.Grounder grounder;					//grounder component attached to simulate more realistic ground contact
	protected fjFrogSoundPlayer soundPlayer;						//handles local frog sounds
	protected fjFrogHandScanner handScanner;							//hand scanner component attached to frog

	//MOVEMENT SETTINGS
	public float forwardAcceleration = 3.0f;	//speed at which frog accelerates into running mode
	public float airSpeed = 0.6f;				//speed governed by direction input, primarily determines air float vector
	public float jumpPower = 12;				//power of the frogs main axis, up, jumps
	protected float forward = 0;			//forward speed
	#endregion
	#region B. Lookup Variables
	//STORE COMPONENTS ON INIT
	[UnityEngine.SerializeField]
	public AdvancedSettings advancedSettings;	//used to store jump setting variables
	protected Vector3 lookPosSmooth;			//look target
	protected float turnAcceleration = 1.0f;	//deprecated, controls speed at which frog turns donw
	public bool onGround;						//is frog on ground
	public float scaleOffset = 0;				//used to manage standing and crouching, shifts position of collider based on scale
	protected bool aboveVoid;					//marked as true when frog is above a killzone

	protected Vector3 normal;						//ground normal
	protected Vector3 platformVelocity;				//velocity of the plaform the frog is standing on
	protected RaycastHit hit;						//casting for ground
	protected float jumpEndTime;					//time at which jumping ends, Time + ~0.1
	protected float forwardMlp = 0;					//controls ground friction on heavy slections
	
	protected float groundDistance;					//distance frog is from the ground
	protected float stickyForce = 0;				//how sitcky the ground is
	
	protected Vector3 jumpVector;					//jump transfer vector
	protected float lastAirTime;					//time the mark the frog is last in the air
	protected float startAirTime;					//time last jumped
	protected float startCapsuleHeight = 1;			//starting capsule height
	protected float startCapuleRadius = 1.0f;		//starting capsule radius
	
	protected float accumulatedJumpForce = 0;		//active jump force, counted for double jumping limitations
	protected bool isHoldingJump;					//is the jump button being held
	protected int airJumps;							//jump types
	protected bool isOnWall;						//wall climb status
	public int doubleJumpMax = 1;					//number of double jumps left

	//STATE TIME VARIABLE MAINTAINANCES
	protected float lastAttackTime;			//last attack time
	protected int attackCombo;				//attack combo
	protected int maxCombo = 6;				//maxconbo
	protected float attackDelay = 0.25f;	//setup to use attackdelay

	protected float fallTime;			//last time the frog feel, maintanace
	public bool IKOverride;				//is IK override locked
	protected fjFrogPlacement lockTarget;//target holder script
	#endregion
	#region C. Ground Check Parameters
	//GROUND CHECK SETTINGS
	public float maxGroundAngleOffset = 40;		//max slope climbing, pertains to ground normals
	public float airborneThreshold = 0.4f;		//landing threshold scale with ground
	public float slopeStartAngle = 50f;			//angle to start sliding on a slope
	public float slopeEndAngle = 85f;			//angle slow to fastest slide speed
	protected Vector3 jumpVelocity;				//velocity of the jump
	public float spherecastRadius = 0.1f;		//radius of the spherecast (obviosuly)
	public LayerMask groundLayers;				//what can the frog staand on as ground
	public PhysicMaterial zeroFrictionMaterial;	//deprecated locomotion friction
	public PhysicMaterial highFrictionMaterial;	//deprecated locomotion friction
	#endregion
	#region D. Capsule and Tracking Variables
	//HELPER VARIABLES
	protected float half = 0.5f;
	
	//CAPSULE AND SIZE TRACKING
	protected float originalHeight;
	protected Vector3 originalCenter;
	protected CapsuleCollider capsule;
	protected float frogScale = 1.0f;		//scale for the character
	#endregion
	#region E. Path Finding and AI
	//PATHFINDING
	public bool unlockOnStand;
	protected GameObject pathFindingObject;			
	protected fjPathFindingProxy pathFindingSystem;
	protected bool pathFindingAvailable;			//tracks wether a path is availale or not
	protected Transform myTarget;
	#endregion
	#region F. Ragdoll and Combat Variables
	//jump back
	public bool jumpStraightToRagdoll;				//no transform just rigidbody, may need deprecation

	protected float lastJumpStraightToRagDollTime;	//track last time
	
	//extra move
	public float immediateJumpForce = 1.0f;		//oomph to jump while ragdoll
	public float strafeSpeed = 1.0f;			//strafe speed

	//SCALING
	protected bool isScaling;				//flag to notify scaling, used to prevent knock down

	//PLAYERS
	public bool playersLocal = true;		//players near

	#endregion
	#region core accessors
	public virtual Rigidbody GetBody()
	{
		return rigidbody;
	}

	public virtual fjCharacterInteraction GetCharacterInteraction()
	{
		return characterInteraction;
	}

	public virtual fjCharacterBumper GetCharacterBumper()
	{
		return bumper;
	}

	public virtual fjFrogHandScanner GetHandScanner()
	{
		return handScanner;
	}

	public virtual fjFrogSoundPlayer GetSoundPlayer()
	{
		return soundPlayer;
	}

	public virtual fjFrogData GetFrogData()
	{
		// Frog data is looked up lazily the first time it is needed.
		if (!frogData) frogData = fjFrogData.ScanUpwardForFrogData(transform);
		return frogData;
	}

	#endregion

	#region Main Functions
	public virtual void Init()
	{
		//fake being stood up
		SetStandDelay(0);
		//verify data
		if (!frogData) frogData = fjFrogData.ScanUpwardForFrogData(transform);
		fjFrogSystem data = frogData ? frogData.frog : null;
		if(frogData) immediateJumpForce = frogData.scaleJumpForce;
		if(!frogData) Debug.Log("NO PLAYER DATA FOUND "+frogData);
		if(frogData)
		{
			isNPC = frogData.isNPC;
			characterAnimation = data.fAnimation;
			ragdollController = data.fRagdoll;
			grounder = characterAnimation.gameObject.GetComponentInChildren<Grounder>();
			bumper = gameObject.GetComponentInChildren<fjCharacterBumper>();
			combatController  = gameObject.GetComponentInChildren<fjCombatController>();
			characterInteraction = gameObject.GetComponentInChildren<fjCharacterInteraction>();
			fjNavMeshController nav = gameObject.GetComponentInChildren<fjNavMeshController>();
			soundPlayer = gameObject.GetComponentInChildren<fjFrogSoundPlayer>();
			handScanner = gameObject.GetComponentInChildren<fjFrogHandScanner>();

			startAirTime = Time.time;
			
			capsule = collider as CapsuleCollider;
			originalHeight = capsule.height;
			originalCenter = capsule.center;
			
			characterAnimation.SetJumpStyle(FrogHop.none);
			lookPosSmooth = transform.position+transform.forward*10;
			startCapsuleHeight = capsule.height;
			startCapuleRadius = capsule.radius;
			characterAnimation.SetSoundPlayer(soundPlayer);

			characterAnimation.SetIdle();
		}
	}
	#endregion

	#region NPC/Player Transitions
	public virtual void SetAsNPC()
	{

		// The pathfinding helper is created only once, and only when frogData asks for
		// pathfinding.
		if(frogData.usePathFinding && !pathFindingObject)
		{
			pathFindingObject = Instantiate(Resources.Load("frogs/pathfinding/NPCPathFindingAssistant"),transform.position+new Vector3(0,1,0),transform.rotation) as GameObject;
			npcActions = frogData.gameObject.GetComponent<fjNPCActions>();
			if(!npcActions) npcActions = frogData.gameObject.AddComponent<fjNPCActions>();
			pathFindingObject.transform.parent = transform;
			pathFindingSystem = pathFindingObject.GetComponent<fjPathFindingProxy>();
			pathFindingSystem.SetActions(npcActions);
			pathFindingSystem.UpdatePath();
			pathFindingAvailable = true;
		}
		characterAnimation.character = GetComponent<fjFrogControllerBase>();
		characterAnimation.isNPC = true;
	}

	public virtual bool HasPath()
	{
		bool result = pathFindingAvailable;
		// Without a pathfinder the path system is never queried.
		if(result) result = pathFindingSystem.CheckValidPath();
		return result;
	}

	public virtual Vector3 GetPathfinderMovement()
	{
		return pathFindingSystem.GetMovement();
	}
	public virtual void SetAsPlayer()
	{
		characterAnimation.character = GetComponent<fjFrogControllerBase>();
		characterAnimation.isNPC = false;
	}
	#endregion

	#region Force Spin
	public virtual void ForceSpin(float angle)
	{
		rigidbody.rotation = rigidbody.rotation*Quaternion.AngleAxis(angle, transform.up);
	}

	public virtual void ForceLocation(Transform t)
	{
		rigidbody.rotation = t.rotation;
		rigidbody.position =t.position;
		characterAnimation.Relocate(t);
	}

	public virtual void FaceForward(Vector3 v)
	{
		// Forward is flattened to the horizontal plane before it is turned to v.
		Quaternion r = Quaternion.FromToRotation(Vector3.Scale(transform.forward, new Vector3(1,0,1)).normalized, v); 
		rigidbody.rotation = rigidbody.rotation*r;
	}
	#endregion
	#region Utility Functions
	public virtual Vector3 GetThrowVector()
	{
		return frogData.GetFollowCamera().transform.forward;
	}

	public virtual Vector3 GetThrowVector(bool forceLook)
	{
		return GetThrowVector();
	}
	
	public virtual float GetBottomY()
	{
		// Bottom of the body. It adds half of the capsule's current shrink and how far the center
		// sits from its 0.625 rest height. Example: start height 1, current 0.6, center 0.625
		// gives position.y + 0.2.
		return rigidbody.position.y+((startCapsuleHeight-capsule.height)/2)+(capsule.center.y-0.625f);
	}
	
	public virtual Vector3 BaseLoc()
	{
		return new Vector3(rigidbody.position.x, GetBottomY(), rigidbody.position.z);
	}
	
	public virtual void KillFrog()
	{
		gameObject.tag = "nopickup";
		characterInteraction.DropAllObjects();
	}
	
	
	//debugging bug about odd enabling and disabling of objects with rigid bodies, functions can be removed safely without consequence
	public virtual void OnDisable()
	{
		bool called = false;
	}
	#endregion

	#region Input and Control Hooks
	//each frame the frog system hands the player's input to UpdateState, or runs UpdateNPC; the character types fill these in
	public virtual fjRagdollFrogInput GetInputState() { return null; }
	public virtual void UpdateState(fjRagdollFrogInput _inputState) { }
	public virtual void UpdateNPC() { }
	public virtual void FaceForward() { }
	public virtual bool Jump() { return false; }
	public virtual bool AirJump() { return false; }
	public virtual void Look() { }
	public virtual void LookNPC() { }
	public virtual void EmptyHands() { }
	#endregion

	#region Fixed Update
	public virtual void FixedUpdate()
	{
		// Killed or locked frogs get no physics update.
		if(frogData.HasBeenKilled()) return; //no alteration here
		if(IKOverride) return;

		//update state via ragdoll information, this causes the capsule to mimic the visual mesh
		UpdateRagdollState();
		
		//turn on root motion, sort of...
		//note you may want to disable this depending on how you want the movement to work.
		//deprecated movement support
		if(!characterAnimation.letAnimatorMove || characterAnimation.isStrafing)
			Move(characterAnimation.indeDeltaPosition, characterAnimation.indeDeltaRot);
		
		//scale the capsule collider to have the feeling of interacting with something
		ScaleCapsule();

		//check to see if the body is alive before updating the bumper
		if(bumper)
		{
			if(!ragdollController.IsRagdoll())
				bumper.UpdateBumper();
			else UpdateRagdoll();
		}
	}
	#endregion

	#region Scale Handling
	public virtual void SetScale(float _scale)
	{
		frogScale = _scale;
		transform.localScale = new Vector3(this.frogScale, this.frogScale, this.frogScale);
	}
	#endregion

	#region Layer Handling
	public virtual void InvincibleLayer()
	{
		this.gameObject.layer = LayerMask.NameToLayer("BuildingNoCamera");
		bumper.gameObject.layer = LayerMask.NameToLayer("BuildingNoCamera");
	}
	
	public virtual void NoPhysicsLayer()
	{
		this.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		bumper.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
	}
	
	public virtual void Avatar()
	{
		this.gameObject.layer = LayerMask.NameToLayer("Avatar");
		bumper.gameObject.layer = LayerMask.NameToLayer("Avatar");
	}
	#endregion
	#region collision management
	public virtual void SetCollisionWithFrogStatus(Rigidbody rb, bool _status)
	{
		if(!rb) return;
		Collider[] frogsColliders = gameObject.GetComponentsInChildren<Collider>();
		Collider[] tempColliders = rb.gameObject.GetComponentsInChildren<Collider>();
		foreach(Collider d in frogsColliders)
		{
		foreach(Collider c in tempColliders)
		{
			// Only colliders attached to a rigidbody are paired.
			if(c.attachedRigidbody == null) continue;
			if(d.enabled && c.enabled)
				Physics.IgnoreCollision(d,c,_status == true ? false : true);
		}
		}
	}

	public virtual bool IsPartOfFrog(Rigidbody rb)
	{
		return (rb == rigidbody || rb == bumper.rigidbody);
	}
	#endregion
	public virtual void SetRagdollPosition(Transform t)
	{
	}
	#region Capsule Scaling
	public virtual void ScaleCapsule()
	{
		if(ragdollController.IsRagdoll())
		{
			// In ragdoll the capsule shrinks quickly (20 units/s) toward 0.2, so it stays small
			// while it follows the limbs.
			capsule.height = Mathf.MoveTowards(capsule.height, 0.2f, 20*Time.deltaTime);
			capsule.radius = Mathf.MoveTowards(capsule.radius, 0.2f, 20*Time.deltaTime);
			float tempY = Mathf.MoveTowards(capsule.center.y, 0.1f,20*Time.deltaTime);
			Vector3 newCenter = capsule.center;
			newCenter.y = tempY;
			capsule.center = newCenter;
			isScaling = true;
			bumper.SetScale(0.1f);

		}else if(onGround)
		{
			//scale up and down to have a nice effect, should be gentle
			capsule.height = Mathf.MoveTowards(capsule.height, startCapsuleHeight,5*Time.deltaTime);
			float tempY = Mathf.MoveTowards(capsule.center.y, 0.625f,5*Time.deltaTime);
			Vector3 newCenter = capsule.center;
			newCenter.y = tempY;
			capsule.center = newCenter;
			capsule.radius = Mathf.MoveTowards(capsule.radius, startCapuleRadius,5*Time.deltaTime);

			scaleOffset = startCapsuleHeight-capsule.height;

			//tell combat to pause the last attack so it doesn't evaluate
			isScaling = (capsule.height < startCapsuleHeight*0.95f);
			bumper.SetScale(1);
		}else
		{

			// In the air the capsule is shortened by forward speed. Example: forward 0 gives
			// offset 0.3 and height start - 0.45.
			scaleOffset =forward*0.7f+0.3f;
			capsule.height = (startCapsuleHeight)-scaleOffset*1.5f;
			float tempY = 0.625f;
			Vector3 newCenter = capsule.center;
			newCenter.y = tempY;
			capsule.center = newCenter;
			capsule.radius = capsule.radius;
			
			//tell combat to pause the last attack so it dosen't evaluate
			isScaling = (capsule.height < (startCapsuleHeight-scaleOffset*1.5f)*0.95f);
			bumper.SetScale(1);
		}
	}
	#endregion

	#region IK Frog Locking
	public virtual bool CanForceExitHold()
	{
		// True only while locked to a placement that allows a forced exit.
		return IKOverride ? lockTarget && lockTarget.CanForceExit() : false;
	}

	public virtual void ForceFrogToTarget(fjFrogPlacement placement)
	{
		LockFrogToTarget(placement);
		rigidbody.rotation = lockTarget.transform.rotation;
		rigidbody.position = lockTarget.transform.position;
		characterAnimation.Relocate(lockTarget.transform);
		// Kinematic so physics cannot move the frog off the placement, while collisions are still
		// detected.
		rigidbody.isKinematic = true;
		rigidbody.detectCollisions = true;
		bumper.Fix();
	}

	public virtual void LockFrogToTarget(fjFrogPlacement target)
	{
		IKOverride = true;
		lockTarget = target;
		// Some placements move the frog to a layer that ignores raycasts.
		if(lockTarget.disableAvatarCollision) NoPhysicsLayer();
	}

	public virtual void ReleaseHold(ExitStyle exitStyle)
	{
		IKOverride = false;
		ragdollController.UnlockIK();
		ResetRotation();
		bumper.Release();
		Avatar();
		rigidbody.isKinematic = false;
		rigidbody.detectCollisions = true;

	}

	public virtual void ResetRotation()
	{
		// x is zeroed first, then z, so only the yaw is kept.
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z);
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
	}

	#endregion

	#region Ragdoll Management 
	public virtual void UpdateRagdollState()
	{
	
		if(ragdollController.IsRagdoll())
		{
			// In ragdoll the capsule is kinematic and does not collide. UpdateRagdoll moves it
			// along with the ragdoll.
			rigidbody.isKinematic = true;
			rigidbody.detectCollisions = false;
		}
		else
		{
			if(bumper)
			{
				// Bumper and interaction update the body only below 0.2 forward speed.
				bumper.updateBody = (forward < 0.2f);
				characterInteraction.updateBody = (forward < 0.2f);
			}
			rigidbody.isKinematic = false;
			rigidbody.detectCollisions = true;
			
		}
	}
		
	public virtual void UpdateRagdoll()
	{
		MoveTo(ragdollController.GetTargetTransform());

		characterAnimation.UpdateRagdoll(ragdollController.rootLimb.transform);
	}
		
	public virtual void EnterRagdoll()
	{
		if(characterInteraction)characterInteraction.EnterRagdoll();
		characterAnimation.EnterRagdoll();
	}
		
	public virtual void ExitRagdoll()
	{
		onGround = true;
		if(characterInteraction)characterInteraction.ExitRagdoll();
		characterAnimation.ExitRagdoll();
		// The path is recomputed because the ragdoll may have carried the frog away.
		if(pathFindingAvailable) pathFindingSystem.UpdatePath();
	}


	public virtual void HitByBullet()
	{
		Debug.Log("bullet Impact");
		ragdollController.frogData.GetCharacter().DropHat();
		ragdollController.EnterRagdoll();
		ragdollController.KillMe();
	}
		
	public virtual void ConvertEnergyToRagdoll()
	{
		ConvertEnergyToRagdoll(true);	
	}

	public virtual void ConvertEnergyToRagdoll(bool restrict)
	{
		// Already in ragdoll: nothing is transferred again.
		if(ragdollController.IsRagdoll()) return;

		Vector3 preRagdollVelocity = rigidbody.velocity;
		if(!isNPC)Debug.Log("ragdoll use restrict "+restrict+" "+preRagdollVelocity);
		// With restrict set, speed is capped at 7. Example: 14 along x becomes 7.
		float restrictSpeed = 7.0f;
		if(preRagdollVelocity.magnitude > restrictSpeed)
		{
			if(restrict)preRagdollVelocity = preRagdollVelocity.normalized*restrictSpeed;
		}
		ragdollController.EnterRagdoll();	

		// EnterRagdoll may not switch over. The velocity is handed on only if it did.
		if(!ragdollController.IsRagdoll()) return;
		ragdollController.SetVelocity(preRagdollVelocity);

	}
	
	#endregion
	#region Bumper Ragdoll Strikes
	public virtual void DropHat()
	{
		characterInteraction.LoseHat();
	}
	
	public virtual void OnCollisionEnter(Collision collisionInfo)
	{	
		ProcessCollisionData(collisionInfo);
	}

	public virtual void CheckPlayerProximity()
	{
		TrackPlayer p = null;
		// In ragdoll the distance is measured from the root limb, since the capsule no longer
		// follows the body.
		if(ragdollController.IsRagdoll()) p = fjScan.GetNearestPlayer(ragdollController.rootLimb.transform, 50.0f,180.0f);
		else p = fjScan.GetNearestPlayer(transform, 50.0f,180.0f);
		// GetNearestPlayer is expected to return an object. Players within 50 count as local.
		if(p.inRange)
		{
			playersLocal = true;
		}
		else
		{
			playersLocal = false;
		}
	}

	public virtual void ProcessCollisionData(Collision collisionInfo)
	{
		// A collision with no contacts is ignored.
		if(collisionInfo.contacts.Length < 1) return;
		
		ContactPoint touch = collisionInfo.contacts[0];
		float colMag = collisionInfo.relativeVelocity.magnitude;
		Vector3 normal = touch.normal;
		bool isOnGround = false; //debug run from hit to ground

		if(touch.otherCollider.attachedRigidbody != null)
		{
			Vector3 velocity = collisionInfo.relativeVelocity;

			#region force retrieval of hat... good code
			//we bumped into something that is holdable
			if(playersLocal)
			{
				// A Wearable body bumped outside ragdoll is requested for auto pickup.
				if(touch.otherCollider.attachedRigidbody.gameObject.tag == "Wearable")
				{
					GameObject hat = touch.otherCollider.attachedRigidbody.gameObject;
					//we found a carried item to reacquire attempt to do so
					fjFrogCarriedItem carriedItem = hat.GetComponent<fjFrogCarriedItem>();
					if(carriedItem != null && !ragdollController.IsRagdoll())
					{
						characterInteraction.RequestAutoPickup(carriedItem);
					}
				}
				#endregion
				// Hitting another frog drops the hat, knocks this frog down, and skips the mass
				// checks below.
				bool hitFrog = fjScan.IsFrog(touch.otherCollider.attachedRigidbody.gameObject);
				if(hitFrog)
				{
					DropHat();
					TransferForceToRagdoll(colMag, 0.1f, velocity.normalized);
					return;
				}
			}
			//big object transfer to ragdoll
			if(touch.otherCollider.attachedRigidbody.mass > 25 && isNPC  && playersLocal)
			{
					TransferForceToRagdoll(colMag, 0.1f, velocity.normalized);
			}
			else if(touch.otherCollider.attachedRigidbody.mass > 80 && colMag > 4)
			{
					TransferForceToRagdoll(colMag, 0.1f, velocity.normalized);
			}
		}
		//hit something else
		else
		{
			//this if chain is pure ish application of the sticky ground, so
			//slope is uninfred by this force
			if(onGround && Vector3.Angle(-transform.forward, touch.normal) < 25 && playersLocal)
			{
				TransferForceToRagdoll(colMag, 0.1f, collisionInfo.relativeVelocity.normalized);
			}
			else
			{
			//normal run
			float ragdollMaxVelocity = 15;
			// NPCs take twice the impact speed, 30 instead of 15, before falling.
			if(frogData && this.frogData.isNPC) ragdollMaxVelocity = 30;

			if(colMag > ragdollMaxVelocity && playersLocal)
			{
				Debug.Log("Frog Collision mincol avatar::"+frogData.isNPC+" colMag:"+colMag+"  with::"+touch.otherCollider.name);
				TransferForceToRagdoll(colMag, 0.1f, collisionInfo.relativeVelocity.normalized);
			}
			}
		}
	}
	
	public virtual void HitExplosion()
	{
		// Explosions skip the speed cap and are ignored while locked or kinematic.
		if(!IKOverride && !rigidbody.isKinematic)
			ConvertEnergyToRagdoll(false);
	}

	public virtual void HitFan()
	{
		if(!IKOverride && !rigidbody.isKinematic && !ragdollController.IsRagdoll())
		{
			//pow
			ConvertEnergyToRagdoll(false);
			//sound
			if(soundPlayer) soundPlayer.playSlipUp();
		}
	}
		
	public virtual void TransferForceToRagdoll(float f, float t, Vector3 dir)
	{
		TransferForceToRagdoll(f, t, dir, false);
	}

	/**
	 * Transfer force to ragdoll, denotes the transfer of energy, for example momentum
	 * from a projectile, or collision to the ragdoll only it does so even when the 
	 * frog isn't in ragdoll
	 * @param f powwa
	 * @param t Time, degrade of the x
	 * @param dir Direction of applied force
	 */
	public virtual void TransferForceToRagdoll(float f, float t, Vector3 dir, bool forceit)
	{
		//principal commit of forces from bumping into stuff while Scaling,func meant to apply impact
		//forces, but some are knocked down prematurely
		if(isScaling && !forceit) return;
		if(!ragdollController.IsRagdoll())
		{
			ConvertEnergyToRagdoll();
			ragdollController.StartAddingForce(f,t, dir);
		}
	}
		
	public virtual void OnJointBreak(float breakForce)
	{
		Debug.Log("A joint has just been broken!, force: " + breakForce);
	}
	#endregion

	public virtual void ApplyImpact(fjHoldItemAnimationController animationController)
	{
		if(!ragdollController.IsRagdoll())
			characterInteraction.ApplyImpact(animationController);

	}
	#region Animation/Locomotion

	public virtual void Move(Vector3 deltaPosition, Quaternion deltaRotation)
	{
		if(rigidbody.isKinematic) return;

		//velocity from rotation, a bit edgy at jump end
		rigidbody.rotation = rigidbody.rotation*deltaRotation;
		
		// Animation delta turned into a velocity. Example: 0.02 moved over a 0.02 s step gives 1
		// m/s.
		Vector3 velocity = deltaPosition/Time.deltaTime;
		
		velocity += new Vector3(platformVelocity.x,0,platformVelocity.z);
		
		if(velocity.y > 0 && advancedSettings.velocityToGroundTangentWeight > 0)
		{
			Quaternion rotation = Quaternion.FromToRotation(Vector3.up, normal);
			velocity = Quaternion.Lerp(Quaternion.identity, rotation, advancedSettings.velocityToGroundTangentWeight) * velocity;
		}
		
		// Mathf.Clamp with the current vertical speed as its minimum keeps the physics y speed and
		// drops the y that comes from deltaPosition. On ground it only caps upward speed. Example:
		// y 5 with a cap of 2 gives 2, and y -3 stays -3.
		velocity.y = Mathf.Clamp(rigidbody.velocity.y, rigidbody.velocity.y, 
			onGround ? advancedSettings.maxVerticalVelocityOnGround : rigidbody.velocity.y); 
		rigidbody.velocity = velocity;
		
		// The damper gets the reversed motion vector, so the slope is measured against the
		// direction of travel. In the air it stays 1.
		float slopeDamper = onGround ? GetSlopeDamper(-deltaPosition/Time.deltaTime, normal): 1;
		forwardMlp = Mathf.Lerp(forwardMlp, slopeDamper, Time.deltaTime*5);
		
	}

	public virtual void MoveTo(Transform targetTransform)
	{
		rigidbody.position = targetTransform.position;

	}

	#endregion

	#region Jump and Ground Functionality

	public virtual IEnumerator StartJump()
	{
		
		// For 0.1 s after the jump starts, GroundCheck skips ground snapping, so the frog is not
		// pulled back down.
		jumpEndTime = Time.time+0.1f;
		turnAcceleration = 10;
		
		Vector3 jumpVelocity = rigidbody.velocity;
		Vector3 jumpDir = Vector3.up;
		
		bool isWallJump = false;
		
		if(isOnWall)
		{
			// The wall normal, weighted 1.2, pushes the jump away from the wall as well as up.
			jumpDir = Vector3.up+ragdollController.GetWallNormal()*1.2f;
			isWallJump = true;
		}
		
		accumulatedJumpForce = 0;
		bool jumpHold = true;
		float totalCounts = 0.25f;
		float counts = totalCounts;
		Rigidbody rb = rigidbody;

		// Base jump force. Example: jumpPower 12 straight up gives a magnitude of 1800.
		Vector3 aForce = jumpDir*jumpPower*150;

		if(jumpStraightToRagdoll)
		{
			// Skips the rigidbody jump and launches the ragdoll instead. forceit bypasses the
			// isScaling guard. Example: 1800*0.015 = 27, times immediateJumpForce.
			TransferForceToRagdoll(aForce.magnitude*0.015f*immediateJumpForce, 0.2f, aForce.normalized, true);
			lastJumpStraightToRagDollTime = Time.time;
			yield break;
		}

		// On ground: a wall jump uses wall; otherwise doubleJump if air jumps were made, up when
		// nearly still (forward <= 0.1), else forward.
		if(onGround)
			characterAnimation.SetJumpStyle(!isWallJump?airJumps > 0? FrogHop.doubleJump:forward <= 0.1f?FrogHop.up:FrogHop.forward:FrogHop.wall); 
		else if(isWallJump) characterAnimation.SetJumpStyle(FrogHop.doubleJump);
		else characterAnimation.SetJumpStyle(FrogHop.air);
		
		onGround = false;
		// Runs once per fixed step until the 0.25 s window is used up or the jump is released.
		while(counts > 0)
		{
			float deltaPhysics = fjPhysicsToolBox.GetInstance().GetDeltaPhysics();
			counts-= deltaPhysics;
			// Force falls off from full strength to 30% as the jump window runs out. Example: with
			// 0.125 s left of 0.25, fact = 0.3 + 0.7*0.5 = 0.65.
			float fact = 0.3f+0.7f*(counts/totalCounts);
			rb.AddForce(aForce*fact*deltaPhysics*rigidbody.mass);
			yield return new WaitForFixedUpdate();
			//abort jump, make them come down
			if(counts < totalCounts*0.3f && !isHoldingJump)
				counts = 0;
		
		}
		
		characterAnimation.SetJumpStyle(FrogHop.none);
	}
	
	public virtual RaycastHit GetSpherecastHit()
	{
		Ray ray = new Ray(this.BaseLoc()+Vector3.up*airborneThreshold, -Vector3.up);
		RaycastHit hit = new RaycastHit();
		
		// The cast starts airborneThreshold above the feet and reaches 4 times that distance down.
		// Bodies the frog is carrying are not counted as ground, so a held item cannot hold the
		// frog up.
		bool success = Physics.SphereCast(ray, spherecastRadius, out hit, airborneThreshold*4, groundLayers);
		if(success)
		{
			Rigidbody body = hit.collider.attachedRigidbody;
			if(body != null)
				success = !characterInteraction.IsCarriedObject(body);
		}
		aboveVoid = !success;
		return hit;

	}

	#endregion

	#region Stand Transitions
	public virtual void SetStandDelay(float delay){goLimpTime = Time.time; standUpDelay = delay;}
	protected float goLimpTime;
	protected float standUpDelay;
	public virtual bool CanStand()
	{
		// Stays limp until the delay set by SetStandDelay has passed since going limp.
		if(Time.time-goLimpTime < standUpDelay) return false;
		if(frogData.HasBeenKilled()) return false;
		if(jumpStraightToRagdoll)
			if(Time.time-lastJumpStraightToRagDollTime < 1.0f) return false;
		
		hit = GetSpherecastHit();
		normal = hit.normal;
		Vector3 point = hit.point;

		if(aboveVoid)
		{
			// Over a void the ground point is put 1000 below the frog with an upward normal, so
			// the distance check can never count as landed.
			point = new Vector3(rigidbody.position.x,rigidbody.position.y-1000, rigidbody.position.z);
			normal = new Vector3(0,1,0);
		}

		// Ground that is too steep blocks standing up.
		if(Vector3.Angle(Vector3.up, normal) > maxGroundAngleOffset) return false;

		groundDistance = GetBottomY()-point.y;
		Debug.DrawLine(BaseLoc(), point, Color.red);
		
		//landing check
		float landingThreshold = airborneThreshold*frogScale;
		if(groundDistance < landingThreshold)
		{
			capsule.height = startCapsuleHeight*0.6f;
			float tempY = 0.625f;
			Vector3 newCenter = capsule.center;
			newCenter.y = tempY;
			capsule.center = newCenter;
			capsule.radius = startCapuleRadius*0.5f;
			scaleOffset =  startCapsuleHeight-capsule.height;

			// Snaps the body 0.2 above the ground point after shrinking the capsule for the
			// stand-up.
			rigidbody.position = point+new Vector3(0,0.2f,0);	
			onGround = true;
			return true;
		}
		return false;
	}
	#endregion

	#region Ground Checking
	public virtual void GroundCheck()
	{

		// These locals collect this frame's values. The fields of the same name are eased toward
		// them below.
		Vector3 platformVelocity = Vector3.zero;
		float stickyForce = 0;

		//start the ray higher over the characters collider
		//it helps to keep the character from going up slopes too steeply
		hit = GetSpherecastHit();
		normal = hit.normal;
		Vector3 point = hit.point;

		if(aboveVoid)
		{
			point = new Vector3(rigidbody.position.x,rigidbody.position.y-1000, rigidbody.position.z);
			normal = new Vector3(0,1,0);
		}


		float groundAngle = Vector3.Angle(Vector3.up, normal);
	
		Debug.DrawLine(point, point+normal, Color.blue);

		//This case we are too close to a wall/above ground to high
		if(groundAngle > maxGroundAngleOffset)
		{
			Debug.Log("fall because of slope");
			ConvertEnergyToRagdoll();
		}
		else
		{
		groundDistance = GetBottomY()-point.y;
		Debug.DrawLine(BaseLoc(), point, Color.red);
		
		bool wasOnGround = onGround;
		//horizontal velocity (no effect on vertical velocity)
		Vector3 horizontalVelocity = rigidbody.velocity;
		horizontalVelocity.y = 0;
		float horizontalSpeed = horizontalVelocity.magnitude;
			
		//we only want to get platform velocity and stick to the ground
		//if we ARE NOT actively jumping
		if(Time.time > jumpEndTime)
		{
			bool tempOnGround  = onGround;

			// onGround is cleared on every check and is set again only within the landing
			// distance.
			onGround = false;
			float landThreshold = tempOnGround ? airborneThreshold*frogScale:(airborneThreshold*frogScale);

			if(groundDistance < landThreshold)
			{
				//the magnitude of sticky force relates to horizontal velocity
				stickyForce = advancedSettings.groundStickyEffect*horizontalSpeed*landThreshold;
				
				if(hit.rigidbody)
					platformVelocity = hit.rigidbody.GetPointVelocity(point);
					
				onGround = true;
			}else if(wasOnGround) startAirTime = Time.time;
		}
		
		// Eases the platform velocity instead of jumping to it. platformFriction sets the rate.
		this.platformVelocity = Vector3.Lerp(this.platformVelocity, platformVelocity, Time.deltaTime*advancedSettings.platformFriction);
		this.stickyForce = Mathf.Lerp(this.stickyForce, stickyForce, Time.deltaTime*5);
		//landing
		if(!wasOnGround && onGround)
		{
			CheckLanding();
		}
		
		if(!onGround)
		{
			lastAirTime = Time.time;
		}
		}
		
	}
	
	public virtual void CheckLanding()
	{
		//frog just got into contact with the ground
		//Do an "Impact" Here

		airJumps = 0;
		Vector3 horizontalVelocity = rigidbody.velocity;
		float yVelocity = horizontalVelocity.y;
		horizontalVelocity.y = 0;
		float horizontalSpeed = horizontalVelocity.magnitude;
		
		characterAnimation.SetJumpStyle(FrogHop.none);
		// A hard landing style (2) only when moving faster than 10 horizontally and falling faster
		// than 3.
		characterAnimation.SetLandStyle(horizontalSpeed > 10 && rigidbody.velocity.y < -3f ? 2 : 0);
	
		// Landing while moving more than 20 degrees off the facing direction at over 5 speed, or
		// falling faster than 10, switches to ragdoll.
		if(Vector3.Angle(horizontalVelocity, transform.forward) > 20 && horizontalSpeed > 5)
		{
			Debug.Log("bad land angle to Ragdoll");
			ConvertEnergyToRagdoll();
		}
		else if(yVelocity < -10)
		{
			Debug.Log("hit floor to hard to ragdoll");
			ConvertEnergyToRagdoll();
		}
	}
	#endregion
	#region Slopes
	
	public virtual float GetAngleFromForward(Vector3 worldDirection)
	{
		
		Vector3 groundTransform = transform.InverseTransformDirection(worldDirection);
		
		// Signed yaw of a direction relative to facing, positive to the right. Example: local
		// (1,0,1) gives 45.
		return (Mathf.Atan2(groundTransform.x, groundTransform.z)*(180/Mathf.PI));
		
	}
	public virtual void HighFriction()
	{
		collider.material = highFrictionMaterial;
	}
	
	public virtual void ZeroFriction()
	{
		collider.material = zeroFrictionMaterial;
	}
	
	public virtual float GetSlopeDamper(Vector3 velocity, Vector3 groundNormal)
	{
		// The angle between the motion and the ground normal, turned into a slope angle. It maps
		// slopeStartAngle..slopeEndAngle onto 1..0. Example with 50 and 85: a 67.5 degree slope
		// gives 17.5/35 = 0.5, so the damper is 0.5.
		float angle = 90-Vector3.Angle(velocity, groundNormal);
		angle -= slopeStartAngle;
		
		float sloped = slopeEndAngle-slopeStartAngle;
		
		return 1-Mathf.Clamp(angle/sloped,0,1);
	}

	public virtual void RigidbodyRotateAround(Vector3 point, Vector3 axis, float angle)
	{
		Quaternion rotation = Quaternion.AngleAxis(angle, axis);
		Vector3 newPos = rigidbody.position - point;
		// Turns the offset from the pivot, so the body moves around the point as well as turning.
		rigidbody.MovePosition(point + rotation * newPos);
		rigidbody.MoveRotation(rotation * rigidbody.rotation);
	}
	#endregion
}
