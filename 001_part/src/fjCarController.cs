/*
 * Drives a spawned car that stands in for a parked dummy body. The dummy starts it through
 * EnterFrog, which copies the skin, damage and lost parts onto it and seats the player. While the
 * car is controlled and enabled, FixedUpdate turns that player's pad or keyboard input into gear,
 * motor, brake, steer and handbrake values on Car. When nobody is seated, Update checks every five
 * seconds for a nearby player. If none is in range, it hands pose, velocity, damage and detached
 * parts back to the dummy and destroys this object. returnDummy links the two paths and must be
 * set before the car can park.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class fjCarController : MonoBehaviour
{
	public string vehicleType = "standard";
		
	//vehicle inputs
	public CarControl Car;
	
	//for bikes mainly
	public bool reverseRequiresStop = false;
	
	/// <summary>
	/// In stop-before-reverse mode this is set when the vehicle is nearly stopped with no input.
	/// While it is set, SendInput may pick a new gear, and any braking output clears it again.
	/// </summary>
	public bool brakeRelease = false;
	
	public bool isControlled = false;
	
	
	/// <summary>
	/// Used two ways: against squared forward speed, squared sideways speed and raw angular speed
	/// in the stop-before-reverse logic (a squared speed of 0.2 is a forward speed of about 0.45),
	/// and against raw speed and input levels in the car-like branch.
	/// </summary>
	private float GEARSPEEDMIN = 0.2f;
	
	protected fjFrogPlacement hostPlacement;
	
	public int playerNum = 1;
	
	//cloned objs
	public GameObject ExplodedCar;
	public GameObject parkedCar;
	public GameObject myParticleDisplay;
	
	public Transform ExplosionPos;
	
	public bool flipSteering = false;
	
	public bool vEnabled = true;
	
	//exchange data
	public Material carSkin;
	public Renderer[] skinElements;
	protected fjCarDummyBody returnDummy;
	
	
	/// <summary>
	/// FixedUpdate keeps refreshing this while the car is driven, so the five-second wait in Update
	/// starts from the last controlled physics step.
	/// </summary>
	protected float lastInactiveCheck = 0f;
		
	/// <summary>
	/// Names of parts that broke off while this car was live; SwitchToParked passes them to the
	/// dummy so it removes the same parts.
	/// </summary>
	protected List<string> detachedObjects = new List<string>();

	public bool useCamera = false;
	public fjBlimpCamera blimpCamera;
	
	/// <summary>
	/// Guards Explode so joint breaking and seat release happen at most once.
	/// </summary>
	protected bool isExploded = false;
	protected bool isWaiting = false;
	
	public virtual void Update()
	{
		// While a player drives an enabled car, the parking check is skipped entirely.
		if(isControlled && vEnabled) return;
		
		bool foundOccupant = false;
		
		// Any occupied placement anywhere in the hierarchy keeps the car live, even with no
		// controlling player.
		foreach(fjFrogPlacement ud in gameObject.GetComponentsInChildren<fjFrogPlacement>())
			if(ud.occupied) foundOccupant = true;
		//see if any players are nearby, if so reactivated
		if(!foundOccupant && Time.time-lastInactiveCheck > 5.0f){

			// Looks for a player within 3.0; if none is in range the car is handed back to the
			// dummy, and the timer is reset either way.
			TrackPlayer ud = fjScan.GetNearestPlayer(transform,3.0f);
			if(!ud.inRange) SwitchToParked();
			
			lastInactiveCheck = Time.time;
		}
	}
	
	
	public virtual void FixedUpdate()
	{
		if(isControlled && vEnabled) {
			lastInactiveCheck = Time.time;
			SendInput();
		}
	}
	
	public virtual void ObjectDetached(string n){
		detachedObjects.Add(n);
	}
	
	/// <summary>
	/// Order matters: the dummy is placed and given the car's velocities before it is activated, so
	/// it carries on the motion. Damage and detached parts are copied while both objects still
	/// exist, and only then is this car destroyed. Without a dummy or a Car the call does nothing
	/// and the car stays live.
	/// </summary>
	public virtual void SwitchToParked()
	{			
		if(!returnDummy) return;
		if(!Car) return;
		
		returnDummy.transform.position = Car.transform.position;
		returnDummy.transform.rotation = Car.transform.rotation;
		
		returnDummy.rigidbody.velocity = Car.rigidbody.velocity;
		returnDummy.rigidbody.angularVelocity = Car.rigidbody.angularVelocity;
		
		returnDummy.gameObject.SetActive(true);
		
		CollectCarMeshes();
		returnDummy.ResolveAttachments(detachedObjects);
		returnDummy.SetParked();
		
		Destroy(gameObject);
		
	}
	
	public virtual void SetActive(bool b)
	{
		vEnabled = b;
	}
	
	/// <summary>
	/// Copies dummy deformation onto the car, pairing CarDamage.DeformMeshes with the dummy's
	/// matchDeformMeshes by index. A slot is skipped when the dummy array is shorter or its entry
	/// is null, so extra car meshes keep their own shape. Needs returnDummy and a CarDamage on Car.
	/// </summary>
	public virtual void SetCarMeshes()
	{
		//reset meshes
		CarDamage carDamage = Car.gameObject.GetComponent<CarDamage>();
					
		//reset meshes
		int i = 0;
		foreach(MeshFilter ud in  carDamage.DeformMeshes)
		{
			if(ud.gameObject && returnDummy.matchDeformMeshes.Length > i && returnDummy.matchDeformMeshes[i])
			{
				ud.mesh.vertices = returnDummy.matchDeformMeshes[i].mesh.vertices;
				ud.mesh.RecalculateNormals();
				ud.mesh.RecalculateBounds();
			}
			i++;
		}
		
		i = 0;
		// The center of mass is saved before the collider meshes are replaced and written back
		// afterwards, so the new collider shapes do not move the body's balance point.
		Vector3 oldCoM =  Car.rigidbody.centerOfMass;
		foreach(MeshCollider up in  carDamage.DeformColliders)
		{
			if(up && returnDummy.matchDeformColliders.Length > i && returnDummy.matchDeformColliders[i])
			{
				// A fresh Mesh is built from copied vertices and triangles, so the car's collider
				// gets its own mesh object instead of the dummy's.
				Mesh newMesh = new Mesh();
				newMesh.vertices =  returnDummy.matchDeformColliders[i].sharedMesh.vertices;
				newMesh.triangles = returnDummy.matchDeformColliders[i].sharedMesh.triangles;

				newMesh.RecalculateNormals();
				newMesh.RecalculateBounds();
				up.sharedMesh = newMesh;
			}
			i++;
		}
		Car.rigidbody.centerOfMass = oldCoM;
	}
	
	/// <summary>
	/// Reverse of SetCarMeshes: car deformation is written into the dummy with the same index
	/// pairing and skip rules, and the dummy body's center of mass is kept across the collider
	/// swap.
	/// </summary>
	public virtual void CollectCarMeshes()
	{
		//return with mesh
		CarDamage carDamage = Car.gameObject.GetComponent<CarDamage>();
					
		//assuming dummy has all these elements
		//recieve mesh behaviours
		int i = 0;
		foreach(MeshFilter ud in  carDamage.DeformMeshes)
		{
			if(returnDummy.matchDeformMeshes.Length > i && returnDummy.matchDeformMeshes[i])
			{
				returnDummy.matchDeformMeshes[i].mesh.vertices = ud.mesh.vertices;
				returnDummy.matchDeformMeshes[i].mesh.RecalculateNormals();
				returnDummy.matchDeformMeshes[i].mesh.RecalculateBounds();
			}
			i++;
		}
		
		i = 0;
		Vector3 oldCoM =  returnDummy.dummyBody.centerOfMass;
		foreach(MeshCollider up in  carDamage.DeformColliders)
		{
			if(returnDummy.matchDeformColliders.Length > i && returnDummy.matchDeformColliders[i])
			{
				Mesh newMesh = new Mesh();
				newMesh.vertices = up.sharedMesh.vertices;
				newMesh.triangles = up.sharedMesh.triangles;

				newMesh.RecalculateNormals();
				newMesh.RecalculateBounds();
				returnDummy.matchDeformColliders[i].sharedMesh = newMesh;
			}
			i++;
		}
		
		

		returnDummy.dummyBody.centerOfMass = oldCoM;
	}
	
	/// <summary>
	/// Started as a coroutine by the dummy, but every step runs before its only yield, so all setup
	/// finishes during the StartCoroutine call. Order matters: parts the dummy lost are removed and
	/// CarDamage tidies meshes before the car starts, and the dummy's deformation is copied in
	/// before ReadyMeshes. Each door's StartDoor is guarded by hasStartedDoor, so a door that
	/// already ran Start is not locked twice.
	/// </summary>
	public virtual IEnumerator EnterFrog(fjCarDummyBody dummy, fjFrogData frogData, fjCarDoorId doorID)
	{
		CarDamage carDamage = Car.gameObject.GetComponent<CarDamage>();
			
		
		returnDummy = dummy;
		carSkin = dummy.GetCarSkin();
		
		//set skins
		for(int i = 0; i < skinElements.Length;i++){
			// Renderers with three or more material slots get the skin in slots 1 and 2 only,
			// leaving the other slots as they are; all others get it as their single material.
			if(skinElements[i].sharedMaterials.Length >= 3){
				Material[] mats = skinElements[i].sharedMaterials;
				mats[1] = carSkin;
				mats[2] = carSkin;
				skinElements[i].sharedMaterials = mats;
			}else{
				skinElements[i].sharedMaterial = carSkin;
			}
		}

		//destroy all non attached meshse
		for(int i = 0; i < Car.gameObject.GetComponentsInChildren<fjJointLeaveParent>().Length;i++){
			// Destroy takes effect later in the frame, so the child array looked up again on each
			// pass keeps its length and order while this loop runs.
			if(returnDummy.isDetached(Car.gameObject.GetComponentsInChildren<fjJointLeaveParent>()[i].gameObject.name)) {
				Debug.Log("destroy " + Car.gameObject.GetComponentsInChildren<fjJointLeaveParent>()[i].gameObject.name);
				Destroy(Car.gameObject.GetComponentsInChildren<fjJointLeaveParent>()[i].gameObject);
			}
		}
		carDamage.TidyUnwantedMeshes();
		
		Car.StartCar();	 //Ensure inputs are zero before a vehicle-start
		
		SetCarMeshes();
		carDamage.ReadyMeshes();
		
		//set up doors
		for(int i = 0; i < Car.gameObject.GetComponentsInChildren<fjCarDoor>().Length; i++)
			if( Car.gameObject.GetComponentsInChildren<fjCarDoor>()[i]) Car.gameObject.GetComponentsInChildren<fjCarDoor>()[i].StartDoor();
		
		//place frog
		
		fjCarSeatPlacement[] seatPlacements = gameObject.GetComponentsInChildren<fjCarSeatPlacement>();
		fjCarSeatPlacement seatToStartIn = null;
		bool foundSeat = false;
		// The first seat whose doorID matches wins; with no match the player is not placed,
		// although the car is still set up.
		foreach(fjCarSeatPlacement ud in seatPlacements)
		{
			if(ud.doorID == doorID){
				seatToStartIn = ud;
				foundSeat = true;
				break;
			}
		}
			
		if(foundSeat && !frogData.GetIsDoneFor() && !frogData.HasBeenKilled()) {
			fjFrogPlacement placement = seatToStartIn.placementSlot;
			if(placement != null ) {
                	placement.StartHold(frogData);
			} else {
				Debug.Log("WARNING NO PLACEMENT ASSIGNED");
			}
		}

		yield return new WaitForEndOfFrame();
		
	}
	
	/// <summary>
	/// Expects the player's fjFrogData under "frog" and its fjFrogPlacement under "placement".
	/// Setting isControlled starts input in FixedUpdate and stops the parking check in Update.
	/// </summary>
	public virtual void ActivatePlayerControl(Hashtable _data)
	{
		Debug.Log("Activate car controls");
		fjFrogData hostFrog = _data["frog"] as fjFrogData;
		hostPlacement = _data["placement"] as fjFrogPlacement;
		
		isControlled = true;
		playerNum = hostFrog.playerNum;
	}
	
	public virtual void DeactivatePlayerControl(Hashtable _data)
	{
		fjFrogData hostFrog = _data["frog"] as fjFrogData;
		hostPlacement = _data["placement"] as fjFrogPlacement;
		
		//set camera rotations to remain
		if(useCamera && blimpCamera){
			hostFrog.GetFollowCamera().SetViewUpRot(blimpCamera.viewUpRot);
			hostFrog.GetFollowCamera().SetViewXRot(blimpCamera.viewXRot);
		}
		
		StartCoroutine(hostPlacement.ReleaseHold());
		DeactivateControls();
	}
	
	/// <summary>
	/// Neutral gear, no throttle and full brake and handbrake, so a car left without a driver holds
	/// still; clearing isControlled lets Update resume its parking checks.
	/// </summary>
	public virtual void DeactivateControls()
	{
		isControlled = false;
		Car.gearInput = 0;
		Car.motorInput = 0;
		Car.brakeInput = 1;
		Car.handbrakeInput = 1;
	}
	
	
	/// <summary>
	/// Releases every placement, occupied or not, and reports whether at least one was occupied.
	/// </summary>
	public virtual bool ReleasePeople()
	{
		bool foundOccupant = false;
		foreach(fjFrogPlacement ud in gameObject.GetComponentsInChildren<fjFrogPlacement>()){
			if(ud.occupied) foundOccupant=true;
			StartCoroutine(ud.ReleaseHold());
			}
		DeactivateControls();
		return foundOccupant;
	}
	
	public virtual void ExplosionEvent(){
		Explode();
	}
	
	/// <summary>
	/// Breaking each fjJointLeaveParent joint and releasing all placements happens once; later
	/// calls return at once because of isExploded.
	/// </summary>
	public virtual void Explode()
	{
		if(isExploded) return;		
		
		Debug.Log("explode car etc");
		isExploded = true;
		
		//kill scripts
		foreach(fjJointLeaveParent ud in gameObject.GetComponentsInChildren<fjJointLeaveParent>())
		{  
			ud.OnJointBreak();
		}
		
		
		foreach(fjFrogPlacement ud in gameObject.GetComponentsInChildren<fjFrogPlacement>())
			StartCoroutine(ud.ReleaseHold());
		
		DeactivateControls();
	}
	
	public virtual void LateUpdate()
	{
		// Runs after Update, so the vehicle camera follows this frame's car pose, driven with this
		// car's playerNum.
		if(isControlled && useCamera){
			blimpCamera.UpdateCamera(playerNum);
		}
	}
	
	/// <summary>
	/// Reads the player's axes on each physics step and writes steer, motor, brake and handbrake
	/// onto Car, choosing the gear from forward speed and input.
	/// </summary>
	public virtual void SendInput()
	{	
		float steerInput =0;
		float accepInput = 0;
		float reverseInput = 0;
		float brakeInput = 0;
		float triggerInput = 0;
		float reverseBInput = 0;
		
		//ovverride inputs with controller settings
		steerInput = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.HORIZONTAL);
		accepInput = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.VERTICAL);
		reverseInput = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LEFTTRIGGER);
		brakeInput = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RIGHTTRIGGER);
		// The D-pad axis is negated: an axis of 0.6 gives -0.6, which becomes a reverse level of
		// 0.6 below. A D-pad down press is used instead only when the axis reads exactly 0.
		reverseBInput = -fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.DPADUPDOWN);
		triggerInput = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.TRIGGERS);
		
		if(reverseBInput==0){
			reverseBInput = fjButtonControls.GetInstance().GetDPADDOWN(playerNum)?-1:0;
		}	
	
		// The right bumper gives full forward input only when the TRIGGERS axis reads exactly 0.
		if(triggerInput==0){
			triggerInput = fjButtonControls.GetInstance().RightBumper(playerNum)?1:0; 
		}
		
		//flip controls
		steerInput = flipSteering?-steerInput:steerInput;
		
		bool handbrakeInput = fjButtonControls.GetInstance().GetAction1(playerNum);

		//bounds of input
		float finalSteerInput = Mathf.Clamp(steerInput, -1.0f,1.0f);
		// finalBrakeInput is the forward request and finalReverseInput the backward request, each
		// from 0 to 1; which one drives the motor and which one brakes depends on the gear chosen
		// below.
		float finalBrakeInput = Mathf.Clamp(triggerInput, 0, 1);
		float finalReverseInput = -1*Mathf.Clamp(reverseBInput, -1, 0);
		
		//hacker keyboards
		if(fjButtonControls.GetInstance().IsMainKeyboard(playerNum)){
			finalBrakeInput = Mathf.Clamp(accepInput, 0, 1);
			finalReverseInput = -1*Mathf.Clamp(accepInput, -1, 0);
		}
		
		//handbrake applied
		int finalHandbrakeInput = Mathf.Clamp(handbrakeInput?1:0,0,1);
						
		//brakelogic, from http://wiki.unity3d.com/index.php?title=Car_Tutorial
		float speed = Vector3.Dot(Car.rigidbody.velocity, Car.transform.forward);
		float sidewaysSpeed = Vector3.Dot(Car.rigidbody.velocity, Car.transform.right);
		float aspeed = Car.rigidbody.angularVelocity.magnitude;
		
		

		float speedSquared = speed*speed;
		// Squared in place, so the later comparison with GEARSPEEDMIN uses sideways speed squared.
		sidewaysSpeed *=  sidewaysSpeed;
		
		float outputMotorInput = 0;
		float outputBrakeInput = 0;
		//reverse or not
		if(reverseRequiresStop)
			{
				// Once the vehicle is nearly stopped (squared speed below 0.2) with no input, the
				// gear goes to neutral and brakeRelease allows a new direction to be chosen.
				if(!(speedSquared >= GEARSPEEDMIN) && finalBrakeInput == 0 && finalReverseInput == 0){
					brakeRelease = true;
					Car.gearInput = 0;
				}
				if(brakeRelease)
				{
					//basic motion
					if(!(speedSquared >= GEARSPEEDMIN)){
						
						// From a standstill, reverse input picks gear -1 and forward input picks
						// gear 1; forward wins if both are held.
						if(!(finalReverseInput <= 0)) Car.gearInput = -1;
						if(!(finalBrakeInput <= 0))  Car.gearInput = 1;

					}else 	if(!(sidewaysSpeed >= GEARSPEEDMIN) && !(aspeed >= GEARSPEEDMIN))//spinning with inertia
					{
						//going forward with null input
						if(!(speed <= 0) && Car.gearInput <= 0) if(finalBrakeInput > 0 || !(finalReverseInput <= 0))Car.gearInput = 1;
						//going reverse with null input
						if(!(speed >= 0) && Car.gearInput >= 0) if(finalBrakeInput > 0 || !(finalReverseInput <= 0))Car.gearInput = -1;
					}
				}
				
				// In reverse gear the reverse request drives the motor and the forward request
				// brakes; in any other gear it is the opposite. Example: rolling forward in gear 1
				// with reverse held at 0.8 gives motor 0 and brake 0.8. After stopping and
				// releasing both inputs, reverse at 0.8 gives gear -1 and motor 0.8.
				if(Car.gearInput < 0) {
					outputMotorInput = finalReverseInput;
					outputBrakeInput = finalBrakeInput;
				}else{
					outputMotorInput = finalBrakeInput;
					outputBrakeInput = finalReverseInput;
				}
				if(!(outputBrakeInput <= 0)) brakeRelease = false; //once braking is initiated, no longer elegible for reverse
		}else{ //if this is a car-like rear motor controller that doesnt need to stop before running reverse
		
			// Car-like mode: moving forward faster than 0.2 keeps gear 1 and treats reverse as
			// brake. At lower speed, a reverse request above 0.2 selects gear -1 with no brake.
			// Example: speed 0.1, reverse 0.6 and forward 0 give gear -1 and motor 0.6.
			if(!(speed <= GEARSPEEDMIN))
			{ Car.gearInput = 1;
				outputMotorInput = finalBrakeInput;
				outputBrakeInput = finalReverseInput;
			}else if(!(speed > GEARSPEEDMIN) && !(finalReverseInput <= GEARSPEEDMIN))
			{Car.gearInput = -1;
				outputMotorInput = finalReverseInput;
				outputBrakeInput = 0;
			}else if(!(finalBrakeInput <= GEARSPEEDMIN) && !(finalReverseInput > 0))
			{Car.gearInput = 1;
				outputMotorInput = finalBrakeInput;
				outputBrakeInput = 0;
			}else if(!(finalBrakeInput <= GEARSPEEDMIN)){
				// Reached at low speed when forward input is above 0.2 but a small reverse input
				// is also held; the gear is set, but motor and brake stay 0.
				Car.gearInput = 1;				
			}else if(!(finalReverseInput <= GEARSPEEDMIN))
			{Car.gearInput = -1;}
			else{Car.gearInput = 0;}
			// Only the stop-before-reverse path uses this flag; here it is kept cleared.
			brakeRelease = false;
		}
		//make inputs available to hand controlled car cs
		Car.steerInput = finalSteerInput;
		// Motor and brake stay 0 whenever no branch above assigned them.
		Car.motorInput = outputMotorInput;
		Car.brakeInput = outputBrakeInput;
		Car.handbrakeInput = finalHandbrakeInput;

	}
}
