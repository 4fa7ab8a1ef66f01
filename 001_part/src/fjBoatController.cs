/*
 * Drives a player-piloted motorboat. Start samples the water surface height, and Update re-parks
 * an empty boat into its linked fjBoatDummyBody when no player is near. FixedUpdate runs SendInput
 * only while the boat has a body, is controlled and is enabled. SendInput turns pilot input into a
 * steer angle, engine sound, a yawed outboard and propeller spin, then pushes the rigidbody only
 * while the propeller is below baseWaterLevel, scaled by its depth. ActivatePlayerControl and
 * DeactivatePlayerControl start and stop the motor sound together with control.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fjBoatController : MonoBehaviour {
	
	public bool useSteerFact=false;
	public float steerfactor=90;
	
	public Transform steeringWheel;
	public bool hasReverse;
	public string vehicleType="standard";
	public float engineSpeed=10;
	public bool isControlled=false;
	public Transform forceLocation;
	public Transform revForceLocation;
	
	public Transform propelTransform;
	
	public Rigidbody engineBody;
	public GameObject engineGo;
	
	
	public float maxSteer=30;
	public float steerDirection=0;
	
	public bool flipSteering=false;
	
	protected fjFrogPlacement hostPlacement;
	
	public int playerNum=1;
	public  Rigidbody boatBody;
	
	public bool vEnabled=true;
	
	public float baseWaterLevel=0;
	
	
	/// <summary>
	/// Raises baseWaterLevel, so the propeller counts as submerged sooner and sits deeper in the
	/// thrust curve.
	/// </summary>
	public float enginePenetration =0;//drive down prop into water
	public AudioSource boatMotorSound;
	

	
	public float enginePitchMin=1;
	public  float enginePitchMax=1.5f;
	
	
	
	/// <summary>
	/// Rate at which forwardSpeed and reverseSpeed chase the pilot's input.
	/// </summary>
	public float engineAccelerationSpeed=5;
	protected float forwardSpeed=0;
	protected float reverseSpeed=0;
	
	public float enginePower=800;
	
	
	
	//-----------------
	protected fjBoatDummyBody parkedBoat=null;
	protected float lastEmptyCheck=0;
	//-----------------
	
	protected bool isExploded=false;
	protected bool isWaiting=false;

      IEnumerator Start () {
		lastEmptyCheck=Time.time;
		
		// Waits for the end of the frame before looking up the object tagged WaterSurface; if
		// there is none, baseWaterLevel keeps its default of 0.
		yield return new WaitForEndOfFrame();
		
		
		GameObject waterObject=GameObject.FindWithTag("WaterSurface");
		if(waterObject!=null)
			baseWaterLevel=waterObject.transform.position.y-0.3f+enginePenetration;
		
	}
	
	 public void Recalculate () {
		
	}
	


	
	void Update () {
		
		bool constantTrue=true;
		
		
		if(boatBody){
			//-------------------
			bool controlled=false;
			if(boatBody.gameObject.activeInHierarchy==constantTrue){
				
				fjFrogPlacement[] placements=this.gameObject.GetComponentsInChildren<fjFrogPlacement>(); 
					
				foreach(fjFrogPlacement ud  in placements){
					if(ud.occupied)controlled=true;
				}
				
			}
			
			// Only a boat with no occupied seat and a linked dummy is checked, every 2 seconds;
			// when no player is within reactivateRange, the dummy takes this pose and the live
			// boat is destroyed.
			if(controlled==false && parkedBoat!=null ){
				if(Time.time-lastEmptyCheck>2){
					TrackPlayer plTrack=fjScan.GetNearestPlayer(boatBody.transform,parkedBoat.reactivateRange,180);
				
					if(!plTrack.inRange){
						parkedBoat.ReParkBoat(boatBody.transform);
						Destroy(this.gameObject);
						
					}
				
					lastEmptyCheck=Time.time;
				}
			}
			//-------------------
			
		}
	}
	
	public void SetParkedVersion(fjBoatDummyBody _parked){
		parkedBoat=_parked;
		
	}
	
	
	void FixedUpdate () {
		
		if(boatBody &&  isControlled && vEnabled){
			SendInput();
		}
	}
	
	public void SetActive(bool b){
		
		vEnabled=b;
	
	}
	
	public void ActivatePlayerControl(Hashtable _data){
		
		fjFrogData fData=_data["frog"] as fjFrogData;	
		hostPlacement=_data["placement"] as fjFrogPlacement;
		isControlled=true;
		playerNum=fData.playerNum;
		
		// The motor sound starts silent at minimum pitch, and SendInput fades it in.
		boatMotorSound.volume=0;
		boatMotorSound.pitch=enginePitchMin;
		
		boatMotorSound.Play();
		
	}
	
	public void DeactivatePlayerControl(Hashtable _data){
		
		fjFrogData fData=_data["frog"] as fjFrogData;	
		hostPlacement=_data["placement"] as fjFrogPlacement;
		DeactivateControls();
		
		boatMotorSound.Stop();
		
		StartCoroutine(hostPlacement.ReleaseHold());
	}
	
	public void DeactivateControls(){
		isControlled=false;
	}
	
	public void HitByBullet(){
		Debug.Log("hitbybullet fjCarController");
	}
	
	public bool ReleasePeople(){
		bool releaseSomebody=false;
		fjFrogPlacement[] placements=this.gameObject.GetComponentsInChildren<fjFrogPlacement>();
		
		
		foreach(fjFrogPlacement ud in placements){
			if(ud.occupied)releaseSomebody=true;
			StartCoroutine(ud.ReleaseHold());
		}
		DeactivateControls();
		return releaseSomebody;
	}
	
	
	public void SendInput()
	{
			
		float fwdAxis=0;
		float fwdKey=0;
		float revKey=0;
		
		float leftTrigger=0;
		float rightTrigger=0;
		float revAxis=0;
		fwdAxis=fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.FWD_AXIS);
		revAxis=fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.REV_AXIS);
			
		fwdKey=	fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.FWD_BUTTON);
		revKey=	fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.REV_BUTTON);
		
		rightTrigger=-fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.ACCEL_AXIS);
		leftTrigger=fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.ACCEL_BUTTON);
			
		fwdAxis=!flipSteering?fwdAxis:-fwdAxis;
			
		bool isSteering=fjButtonControls.GetInstance().GetAction1(playerNum);
		
		float tForward=Mathf.Clamp(fwdAxis,-1,1);
		float tBack=Mathf.Clamp(leftTrigger,0,1);
		float tUpReverse=-1*Mathf.Clamp(rightTrigger,-1,0);
	
	
		
		if(fjButtonControls.GetInstance().IsMainKeyboard(playerNum)){
			
			tBack=Mathf.Clamp(revAxis,0,1);
			
			// Keyboard reverse is scaled to 30% of the axis, so it is gentler than trigger
			// reverse.
			tUpReverse=-1*Mathf.Clamp(revAxis,-1,0)*0.3f;
		}
		
		
		if(fwdAxis==0){
			steerDirection*=0.9f;
			
		}
		steerDirection+=tForward*Time.deltaTime*90;
		steerDirection=steerDirection<=maxSteer?(steerDirection>=-maxSteer?steerDirection:-maxSteer):maxSteer;
		
		
		if(steeringWheel){
			
			float angZ=-tForward*steerfactor;
			
			Vector3 steeringEulerAngles=steeringWheel.localEulerAngles;
			
			steeringEulerAngles.z=angZ;
			
			steeringWheel.localEulerAngles=steeringEulerAngles;
		
		}
		
		float steeringScaleFactor=steerDirection/maxSteer;
		steeringScaleFactor=(steeringScaleFactor>=0)?steeringScaleFactor:-steeringScaleFactor;
		// With useSteerFact, thrust shrinks as steering grows: straight ahead gives 1.0, half lock
		// 0.65 and full lock 0.3.
		if(useSteerFact)steeringScaleFactor=0.3f+(1-steeringScaleFactor)*0.7f;
		else steeringScaleFactor=1;
		
		
		//mess with engine sound
		
		bool defaultIdle=true;
		
		// Volume chases 0.4 of forward throttle, or 0.3 of reverse when the boat has reverse.
		// Otherwise it idles toward 0.05 and pitch falls toward enginePitchMin, while any throttle
		// raises pitch toward enginePitchMax.
		if(tBack>0.05f){
				
			boatMotorSound.volume=Mathf.Lerp(boatMotorSound.volume,tBack*0.4f,Time.deltaTime*1);
			
			defaultIdle=false;
			
		}else if(hasReverse && tUpReverse>0.05f){
			
			boatMotorSound.volume=Mathf.Lerp(boatMotorSound.volume,tUpReverse*0.3f,Time.deltaTime*1);
			defaultIdle=false;
			
		}  
		//else fade to default
		if(defaultIdle){
			boatMotorSound.volume=Mathf.Lerp(boatMotorSound.volume,0.05f,Time.deltaTime*3);
			boatMotorSound.pitch=Mathf.Lerp(boatMotorSound.pitch,enginePitchMin,Time.deltaTime*5);
		}else boatMotorSound.pitch=Mathf.Lerp(boatMotorSound.pitch,enginePitchMax,Time.deltaTime*5);
		
		//steering force stuff
		
		if(!engineBody){
			// The outboard is yawed by the steer angle, on engineGo when no engineBody is set.
			engineGo.transform.localEulerAngles=new Vector3(engineGo.transform.localEulerAngles.x,-steerDirection,engineGo.transform.localEulerAngles.z);
		}
		else engineBody.gameObject.transform.localEulerAngles=new Vector3(engineBody.gameObject.transform.localEulerAngles.x,-steerDirection,engineBody.gameObject.transform.localEulerAngles.z);
		
		// Propeller spin per second is (tBack*5, plus tUpReverse*2 with reverse)*450 degrees, so
		// full forward spins 2250 degrees a second.
		propelTransform.localEulerAngles=new Vector3(propelTransform.localEulerAngles.x,propelTransform.localEulerAngles.y,propelTransform.localEulerAngles.z+(tBack*5+((!hasReverse)?0:tUpReverse*2))*Time.deltaTime*450);
		
		Vector3 velocity=boatBody.velocity;
		
		float dFacto=1;
		// rPos is the propeller's depth below baseWaterLevel. Thrust ramps from 0 at the surface
		// to full at 0.8, stays full up to 1.2, then falls to 0 at 1.5, so a depth of 0.4 or 1.35
		// gives half.
		float rPos=-propelTransform.position.y+baseWaterLevel;
		
		if(rPos<0)dFacto=0;
		
		if(rPos<0.8f)dFacto=rPos/0.8f;
		if(rPos>1.2f){
			dFacto=(1.5f-rPos)/0.3f;
			dFacto=dFacto>=0?dFacto:0;
		}

		
		Vector3 mForward=forceLocation.forward;
		
		float facingForward=Vector3.Dot(forceLocation.up,new Vector3(0,1,0));
		
		facingForward=(facingForward>=0)?facingForward:-facingForward;
		
		float modForward=facingForward;
		
		// The throttles are smoothed so force builds up over time instead of jumping with the
		// input.
		forwardSpeed=Mathf.Lerp(forwardSpeed,tBack,Time.deltaTime*engineAccelerationSpeed);
		reverseSpeed=Mathf.Lerp(reverseSpeed,tUpReverse,Time.deltaTime*engineAccelerationSpeed);
		// Force is applied only while the propeller is under water; reverse pushes at
		// revForceLocation with half power and ignores depth.
		if(propelTransform.position.y<baseWaterLevel){
			boatBody.AddForceAtPosition(forceLocation.forward*forwardSpeed*enginePower*engineSpeed*steeringScaleFactor*dFacto,forceLocation.position);
			if(hasReverse)boatBody.AddForceAtPosition(revForceLocation.forward*reverseSpeed*enginePower*0.5f*engineSpeed*steeringScaleFactor,revForceLocation.position);
		}
		
	}
	
	
	
	
	
	
}
