/*
 * Drives a player-piloted blimp. A static registry groups controllers by type string so
 * SetActivated can switch them together. Update animates the door, lowers or re-parks an empty
 * craft, and applies vertical lift through the buoyancy component. FixedUpdate reads the pilot's
 * input in SendInput to set the two fans and push the body. ActivatePlayerControl and
 * DeactivatePlayerControl flip isControlled, which gates both the input path and the camera in
 * LateUpdate, and the destroyed flag set by ExplosionEvent stops all three per-frame methods.
 */
using System.Collections;
using UnityEngine;

public class fjBlimpController : MonoBehaviour {
	/// <summary>
	/// Keys are vehicle type strings and values are ArrayLists of controllers; AddVehicle creates
	/// the table lazily and WipeData replaces it with an empty one.
	/// </summary>
	static public Hashtable boats;
	
	public fjBlimpCamera blimpCamera;
	public Transform doorTransform;
	public float doorEularTarget=135;
	public Transform steeringWheel;
	public bool hasReverse;
	public string vehicleType="standard";
	public float engineSpeed=10;
	public float enginePower=2000;
	public bool isControlled=false;
	public Transform forceLocation;
	public Rigidbody engineBody;
	public float maxSteer=30;
	public float steerDirection=0;
	public bool flipSteering=false;
	
	protected fjFrogPlacement hostPlacement;
	protected bool destroyed;
	
	public fjBuoyancy buoyancy;
	
	public int playerNum=1;
	public  Rigidbody boatBody;
	
	public bool vEnabled=true;
	
	public float baseWaterLevel=0;
	public fjFanController leftFan;
	public fjFanController rightFan;
	
	public float enginePitchMin=1;
	public  float enginePitchMax=1.5f;
	
	
	protected fjBoatDummyBody parkedBoat;
	protected  float lastEmptyCheck=0;
	
	public Transform seekFloor;
	public  LayerMask groundLayers;
	
	/// <summary>
	/// Sets vEnabled on each registered controller of type tp; a missing table or unknown type
	/// returns without doing anything.
	/// </summary>
	static public void SetActivated(string tp,bool b){
		if(boats==null)return;
		if(boats[tp]==null)return;
		ArrayList arBoatsOfSameType=boats[tp] as ArrayList;
		if(arBoatsOfSameType!=null){
			Debug.Log(arBoatsOfSameType+" ar thing "+arBoatsOfSameType.Count +" "+ tp +string.Empty+b);
			for(int i=0;i<arBoatsOfSameType.Count;i++){
				fjBlimpController boat=arBoatsOfSameType[i] as fjBlimpController;
				if(boat!=null) //if unset vehcile has been removed from scene it will still be in list but be a null
					boat.SetActive(b);
			}	
		}else Debug.Log("no array");
	}
	
	static public void AddVehicle(fjBlimpController v,string tp){
		
		if(boats==null){
			boats=new Hashtable();
		}
		// The first vehicle of a type creates its list and later ones append to it, so the same
		// controller added twice appears twice.
		if(boats[tp]==null)boats[tp]=new ArrayList();
		 ArrayList arBoatsOfSameType=boats[tp] as ArrayList;
		arBoatsOfSameType.Add(v);
	}
	
	static public void WipeData(){
		Debug.Log("wipe data boats");
		boats=new Hashtable();
	}
	
	
      void Start () {
		
		lastEmptyCheck=Time.time;
	}
	
	 public void Recalculate () {
		
	}
	
	
	public void SetParkedVersion(fjBoatDummyBody _parked){
		parkedBoat=_parked;
		
	}
	
	/// <summary>
	/// Counts the blimp as landed when buoyancy is already at or below its minimum offset.
	/// Otherwise it casts 20 units straight down from seekFloor and counts as landed only when a
	/// ground-layer hit lies within 3 units, so a hit at 5 units or no hit means airborne.
	/// </summary>
	public bool GetLanded(){
		RaycastHit seekGround=new RaycastHit();
		
		if(buoyancy.submergeOffset>buoyancy.minSubmergeOffset){
			
			Ray grndRay=new Ray(seekFloor.position,new Vector3(0,-1,0));
			return (Physics.Raycast(grndRay,out seekGround,20,groundLayers ))?(seekGround.distance>3?false:true):false;
		}else return true;
		
	}
	

	void LateUpdate () {
		if(destroyed)return;
		if(isControlled)blimpCamera.UpdateCamera(playerNum);
	}
	// Update is called once per frame
	void Update () {
		bool constantTrue=true;
		
		if(destroyed)return;
		bool controlled=false;
		
		
		// Eases the door's z angle toward doorEularTarget by a deltaTime fraction of the remaining
		// gap; going from 0 toward 135 at 0.02 s per frame, the first step reaches 2.7.
		float newDoorRotation=doorTransform.localEulerAngles.z+(-doorTransform.localEulerAngles.z+doorEularTarget)*Time.deltaTime;
		
		Vector3 dtLocalEulerAngles= doorTransform.localEulerAngles;
			
		dtLocalEulerAngles.z= newDoorRotation;
			
		doorTransform.localEulerAngles=dtLocalEulerAngles;
		
		if(boatBody){
			
			// Seats are checked for occupants only when the body's active state matches vEnabled
			// and the body is active; otherwise controlled stays false.
			if(boatBody.gameObject.activeInHierarchy==vEnabled){
				controlled=false;
				
				if(boatBody.gameObject.activeInHierarchy==constantTrue){
				
					fjFrogPlacement[] placements=this.gameObject.GetComponentsInChildren<fjFrogPlacement>();
					
					
					foreach(fjFrogPlacement placement  in placements){
						if(placement.occupied)controlled=true;
					}
					
				}
			}
			
			if(!controlled && !isControlled){
				bool isLowering=false;
				// An unpiloted blimp with fallToGround sinks by lowering the buoyancy offset 0.5
				// each frame until GetLanded reports ground, and re-parking waits until it stops
				// lowering.
				if(fallToGround && !GetLanded()){
					buoyancy.ChangeOffset(-0.5f);
						
					isLowering=true;
						
					
				}
				if(parkedBoat && isLowering==false){
					// Every 2 seconds, if no player is within the dummy's reactivateRange, the
					// dummy is moved to this pose and shown again, and this live blimp is
					// destroyed.
					if(Time.time-lastEmptyCheck>2){
						TrackPlayer plTrack=fjScan.GetNearestPlayer(boatBody.transform,parkedBoat.reactivateRange,180);
					
						if(!plTrack.inRange){
							parkedBoat.ReParkBoat(boatBody.transform);
							Destroy(this.gameObject);
						}
				
						lastEmptyCheck=Time.time;
					}
				}
			}
			if(isControlled){
				// A positive UdFact always raises the craft, but a zero or negative one is applied
				// only while the blimp is off the ground.
				if(UdFact>0)buoyancy.ChangeOffset(UdFact);
				else if (!GetLanded()) buoyancy.ChangeOffset(UdFact);

			}
		}
	}
	
	
	public void SetActive(bool b){
		
		vEnabled=b;
		
	}
	
	/// <summary>
	/// Takes the pilot's player number from the "frog" entry, closes the door by targeting 0, and
	/// stops all motion so control starts from rest.
	/// </summary>
	public void ActivatePlayerControl(Hashtable _data){
		fjFrogData fData=_data["frog"] as fjFrogData;	
		hostPlacement=_data["placement"] as fjFrogPlacement;
		isControlled=true;
		playerNum=fData.playerNum;
		
		
		doorEularTarget=0;
		boatBody.velocity=new Vector3(0,0,0);
		boatBody.angularVelocity=new Vector3(0,0,0);
		
		
	}
	
	public void DeactivatePlayerControl(Hashtable _data){
		
		fjFrogData fData=_data["frog"] as fjFrogData;	
		hostPlacement=_data["placement"] as fjFrogPlacement;
		// Reopens the door, stops input, then starts the seat's release coroutine.
		doorEularTarget=130;
		
		DeactivateControls();
		StartCoroutine(hostPlacement.ReleaseHold());
	}
	
	public void DeactivateControls(){
		isControlled=false;
	}
	
	
	
	/// <summary>
	/// Setting destroyed stops Update, LateUpdate and FixedUpdate before the occupants are
	/// released.
	/// </summary>
	public void ExplosionEvent(){
		destroyed=true;
		ReleasePeople();
	}
	
	public void HitByBullet(){
		Debug.Log("hitbybullet fjCarController");
	}
	
	/// <summary>
	/// Starts a release coroutine on every seat, occupied or not, and returns whether any seat was
	/// occupied.
	/// </summary>
	public bool ReleasePeople(){
		bool releaseSomebody=false;
		fjFrogPlacement[] placements=this.gameObject.GetComponentsInChildren<fjFrogPlacement>();
		
		
		foreach(fjFrogPlacement placement  in placements){
			if(placement.occupied)releaseSomebody=true;
			StartCoroutine(placement.ReleaseHold());
		}
		DeactivateControls();
		return releaseSomebody;
	}
	
	/// <summary>
	/// Vertical lift demand; SendInput smooths it and Update passes it to buoyancy.ChangeOffset.
	/// </summary>
	public float UdFact=0;
	public bool fallToGround=false;
	
	protected bool isExploded=false;
	protected bool isWaiting=false;
	
	void FixedUpdate () {
		
		if(destroyed)return;
		
		if(isControlled){
			SendInput();
		}
	}
	
    public void SendInput()
	{
			
		float fwdAxis=0;
		float revAxis=0;
		float fwdKey=0;
		float revKey=0;
		
		float leftTrigger=0;
		float rightTrigger=0;
		
		fwdAxis=fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.FWD_AXIS);
		revAxis=fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.REV_AXIS);
			
		fwdKey=	fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.FWD_BUTTON);
		revKey=	fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.REV_BUTTON);
		
		// ACCEL_AXIS is negated so that a positive reading becomes tUpReverse below; with nothing
		// on ACCEL_BUTTON, the right bumper counts as full back thrust.
		rightTrigger=-fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.ACCEL_AXIS);
		leftTrigger=fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.ACCEL_BUTTON);
			
		fwdAxis=!flipSteering?fwdAxis:-fwdAxis;
		
		
		bool isSteering=fjButtonControls.GetInstance().GetAction1(playerNum);
		
		if(leftTrigger==0){
			leftTrigger=(fjButtonControls.GetInstance().RightBumper(playerNum))?1:0;	
		}
		
		float tForward=Mathf.Clamp(fwdAxis,-1,1);
		float tBack=Mathf.Clamp(leftTrigger,0,1);
		float tUpReverse=-1*Mathf.Clamp(rightTrigger,-1,0);
		
		// On the main keyboard the single REV_AXIS replaces both triggers: its positive half
		// drives tBack and its negative half drives tUpReverse.
		if(fjButtonControls.GetInstance().IsMainKeyboard(playerNum)){
			
			tBack=Mathf.Clamp(revAxis,0,1);
			
			tUpReverse=-1*Mathf.Clamp(revAxis,-1,0);
		}
		
		
		float tUp=0;
		
		// Action2 asks to rise and Action1 asks to sink; holding both cancels to zero.
		if(fjButtonControls.GetInstance().GetAction2(playerNum)){
			tUp=1;
		}
		
		
		if(fjButtonControls.GetInstance().GetAction1(playerNum)){
			tUp-=1;
		}
		
		// Steering decays by 10% on each call without input and grows by 90 degrees per second at
		// full input, clamped to ±maxSteer; with maxSteer at 30 it saturates after about a third
		// of a second.
		if(fwdAxis==0){
			steerDirection*=0.9f;
			
		}
		steerDirection+=tForward*Time.deltaTime*90;
		steerDirection=steerDirection<=maxSteer?(steerDirection>=-maxSteer?steerDirection:-maxSteer):maxSteer;
		
		
		if(steeringWheel){
			
			float angZ=-tForward*90;
			
			Vector3 steeringEulerAngles=steeringWheel.localEulerAngles;
			
			steeringEulerAngles.z=angZ;
			
			steeringWheel.localEulerAngles=steeringEulerAngles;
		
		}
		
		float steeringScaleFactor=steerDirection/maxSteer;
		steeringScaleFactor=(steeringScaleFactor>=0)?steeringScaleFactor:-steeringScaleFactor;
		steeringScaleFactor=1;
		
		float ldThrottle=fwdAxis;
		
		
		
		float rdThrottle=-fwdAxis;
		
		
		// The fans are driven differentially by the steer axis: with fwdAxis 0.5 and full tBack,
		// the left fan gets 0.5+0.5=1.0 and the right gets −0.5+0.5=0, which turns the craft.
		leftFan.SetVariableFanPower( ldThrottle*tBack-tUpReverse*ldThrottle+tBack*0.5f-tUpReverse*0.55f);
		rightFan.SetVariableFanPower(rdThrottle*tBack-tUpReverse*rdThrottle+tBack*0.5f-tUpReverse*0.55f);

		// The halving affects only the thrust below, not the fan powers already set.
		tUpReverse=tUpReverse*0.5f;
		
		float accelFact=5;
		// With no lift request the smoothing rate rises from 5 to 20, so UdFact returns to zero
		// faster than it builds up.
		if(tUp==0)accelFact=20;
		
		UdFact=Mathf.Lerp(UdFact,tUp*2,accelFact*Time.deltaTime);
		
		Vector3 mForward=forceLocation.forward;
		// Thrust is scaled by how upright forceLocation is, |up·world up|, so a blimp tipped onto
		// its side gets little push.
		float facingForward=Vector3.Dot(forceLocation.up,new Vector3(0,1,0));
		
		facingForward=(facingForward>=0)?facingForward:-facingForward;
		
		float modForward=facingForward;
		
		
		// The thrust direction is yawed by the current steer angle about the craft's own up axis
		// before it is applied at forceLocation.
		Quaternion steerRotation= Quaternion.AngleAxis(-steerDirection,forceLocation.up);
		
		mForward=steerRotation*mForward;
		
		Debug.DrawLine(forceLocation.position,forceLocation.position+mForward*30,Color.blue);
		
		boatBody.AddForceAtPosition(mForward*(tBack-tUpReverse)*enginePower*engineSpeed*modForward,forceLocation.position);
	}
	
	
}
