/*
 * Holds the per-character state of a frog or pig character and drives its life cycle. Awake calls
 * AwakenFrog, which loads sound prefabs from Resources and registers with fjFrogManager; it then
 * either activates at once or leaves the character waiting for a jump press, which FixedUpdate
 * polls. ActivateFrog finds or instantiates the character system prefab as a child, starts it, and
 * places it at startPlacement through FixToStartPosition. Kill, respawn and mount flows share the
 * isKilled, isDoneFor, isWaiting and was* snapshot fields. The ragdoll, character and camera
 * accessors all dereference frog, so they only work once ActivateFrog has set it.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang;

[Serializable]
public class fjFrogData : MonoBehaviour {
	/// <summary>
	/// Set to Time.time in Awake and set again each time KillFrog runs.
	/// </summary>
	public float deathTime;
	public GameObject threeDSounds;
	public GameObject twoDSounds;
	public bool enableSounds = true;
	/// <summary>
	/// Resources path of the system prefab that ActivateFrog instantiates. It also picks which
	/// sound prefabs AwakenFrog loads, and only "frogs/FrogSystem" makes isFrog return true.
	/// </summary>
	public string loadSystem = "frogs/FrogSystem";
	public Material frogMaterial;
	public bool useSunshine = true;
	public fjFrogSystem frog;
	public fjFrogCustomizer frogCustomizer;
	public float frogScale = 1.0f;
	public bool isNPC;
	public bool usePathFinding;
	public bool objectInteractionEnabled = true;
	public bool pixelFrog;
	public Transform pixelCam;
	public bool use2DControls;
	public bool cameraEnabled = true;
	public FrogScales scales;
	/// <summary>
	/// Split-screen slot passed to calculateCameraFrame. ActivatePlayerControl copies it from the
	/// rider.
	/// </summary>
	public int cameraReference = 1;
	/// <summary>
	/// Selects whose buttons the press waits and FixedUpdate read, and which costume UpdateMaterial
	/// applies.
	/// </summary>
	public int playerNum = 1;
	public bool interactionEnabled = true;
	public bool suspended;
	protected fjSplitScreenCamera splitScreenCamera;
	protected fjSplitScreenCamera tempCamera;
	protected bool hasTempCamera;
	/// <summary>
	/// Last count given to SetCameraRect. Update turns this camera off while it is above 1.
	/// </summary>
	protected int activeCameras = 0;
	public bool useSimpleRagDoll;
	public float nullInteractionTime;
	public fjFrogPlacement startPlacement;
	/// <summary>
	/// CheckFallToLow resets non-network characters whose rigidbody drops below this height.
	/// </summary>
	public float lowestY = -500;
	/// <summary>
	/// While true, AwakenFrog registers the character without activating it, FixedUpdate activates
	/// it on a jump press, and IsUsingCameraChannel reports false.
	/// </summary>
	public bool waitForActivation;
	public float scaleJumpForce = 1.0f;
	public bool zombieEnabled = false;
	public float scanDistance = 10.0f;
	public float chaseSpeed = 1.0f;
	protected bool frogActivated;
	public bool useCameraBlend;
	public bool canBeKilled = false;
	/// <summary>
	/// Counted by TakeHit and cleared by ActivateFrog.
	/// </summary>
	protected int killShots=0;
	protected bool isDoneFor;
	public bool frogStarted;
	protected bool isWearingOculus;
	public bool forceWideAngle=false;

	public bool isNetworkPlayer = false;
	public GameObject networkPrefab;
	public Transform networkLocation;
	public int frogId;
	public string networkGameName = "Cascade";
	
	/// <summary>
	/// Starts at t's parent, so a component on t itself is never returned. It yields the nearest
	/// ancestor holding fjFrogData, or null once the root is passed.
	/// </summary>
	public static fjFrogData ScanUpwardForFrogData(Transform t){
		bool doContinue=true;
		while(doContinue){
			if(t.parent){
				t=t.parent;
				fjFrogData frogData=t.gameObject.GetComponent<fjFrogData>();
			   if(frogData!=null) return frogData;
			}else doContinue=false;
			
		}
		return null;
	}
	
	protected bool isBuilding;
	public fjSharkController shark;
	protected bool isKilled;
	/// <summary>
	/// wasNPC, wasPathFinding and wasPlayerNum are snapshots taken when another character takes
	/// control. DeactivatePlayerControl or KillFrog restores them.
	/// </summary>
	protected bool wasNPC;
	protected bool wasPathFinding;
	protected int wasPlayerNum = 1;
	/// <summary>
	/// Shared by WaitForPressY and WaitForPressJump. While one wait is running, any new call ends
	/// at once, so a caller that yields on it continues without a press.
	/// </summary>
	protected bool isWaiting;
	
	virtual public void Awake(){
		deathTime=Time.time;
		useSimpleRagDoll = isNPC;
		
		AwakenFrog();
		
		
		
	}
	
	virtual public void UpdateMaterial(){
		// Guards against a second rebuild starting while one is under way.
		if (isBuilding) return;
		
		isBuilding=true;
		
		// When frogMaterial is not a ProceduralMaterial the cast gives null and nothing is
		// rebuilt.
		ProceduralMaterial material=frogMaterial as ProceduralMaterial;
		
		if(material){
			Debug.Log("update material");
			fjCostumeManager.GetInstance().GetPlayerCostume(material,playerNum);
			int i;
			if(material as ProceduralMaterial){
				ProceduralPropertyDescription[] properties = material.GetProceduralPropertyDescriptions();
			 for (i=0;i<properties.Length;i++){
					ProceduralPropertyDescription property=properties[i];
					
					// Each call flips "debugspot", so two successive calls leave it at its
					// starting value.
					if (property.name == "debugspot")
					{
					    bool boolValue = material.GetProceduralBoolean(property.name);
						boolValue = !boolValue;
						material.SetProceduralBoolean(property.name, boolValue);
					}
					
				}
			}
			
			material.RebuildTexturesImmediately();
		}
		
		isBuilding=false;
	}
	
	
	
	virtual public void AwakenFrog(){
		// Pathfinding is switched off when the scene has no object named WaypointPathfinder.
		if(usePathFinding){
			GameObject waypoint=GameObject.Find("WaypointPathfinder");
		   if(waypoint==null) usePathFinding=false;
		}
		
		
		// Only these two systems have sound defaults. Prefabs assigned in advance are kept, and
		// any other loadSystem leaves both fields as they are.
		if(loadSystem=="frogs/FrogSystem"){
		if(!threeDSounds)
			threeDSounds=Resources.Load("frogs/sounds/_FrogSounds_3D")as GameObject;
		if(!twoDSounds)
			twoDSounds=Resources.Load("frogs/sounds/_FrogSounds_2D")as GameObject;
		}
		if(loadSystem=="pigs/PigSystem"){
		if(!threeDSounds)
		   threeDSounds=Resources.Load("pigs/sounds/_PigSounds_3D")as GameObject;
		if(!twoDSounds)
		   twoDSounds=Resources.Load("pigs/sounds/_PigSounds_2D")as GameObject;
		}
		
		
		
		// Registered with the manager even when activation is deferred, so waiting characters are
		// still known to it. A respawn registers the character again.
		fjFrogManager.GetInstance().AddFrog(gameObject.GetComponent<fjFrogData>());
		if(waitForActivation) return;
		
		Debug.Log("ACtivate frog by awaken");
		ActivateFrog();
		
		
		
	}
	
	virtual public bool GetIsWearingOculus(){
	  return isWearingOculus;
	}
	
	virtual public void SetIsWearingOculus(bool b){
	  // The customizer is changed only on a false-to-true change. Setting false later does not
	  // undo it.
	  if(b && !isWearingOculus){
		  frogCustomizer.SetAsOculusFrog();
	  }
	 isWearingOculus=b;
	}
	
	
	virtual public void CollectPeptide(){
	}
	
	virtual public bool IsHoldingCookie(){
		// The carried item is recognised only by its name string.
		return GetCharacter().GetCharacterInteraction().IsHolding() && GetCharacter().GetCharacterInteraction().GetCarriedName()=="cookie_PRE";
	}
	
	virtual public bool IsHoldingTV(){
		return GetCharacter().GetCharacterInteraction().IsHolding() && GetCharacter().GetCharacterInteraction().GetCarriedName()=="tv_PRE";
	}
	
	virtual public bool isFrog(){
		return loadSystem=="frogs/FrogSystem";
		
	}

	
	
	virtual public void AwaitReset(){
		StartCoroutine("AutoReset");
	}
	
	
	/// <summary>
	/// Waits 8 seconds in total, switches to the shared camera and disables this one, then waits
	/// for a jump press. After that it takes a fresh seat from the network manager and places the
	/// character there.
	/// </summary>
	virtual public IEnumerator AutoReset(){
		Debug.Log("Await reset");
		yield return new WaitForSeconds(3);
		Debug.Log(" reset");
		yield return new WaitForSeconds(5);
		
		// need to set shared  camera again...
		fjCameraManager.GetInstance().SetUseSharedCamera(true);
		
		DeactivateCamera();
		// Yielding on the started coroutine suspends this one until the jump wait ends.
		yield return StartCoroutine(WaitForPressJump());
		
		fjCameraManager.GetInstance().SetUseSharedCamera(false);
		
		
		
		// get the start placement...
		startPlacement=fjNetworkManagerScript.GetInstance().MakeFrogSeat();
		
		Debug.Log("start placement "+startPlacement);
		
		StartCoroutine(FixToStartPosition());
		Debug.Log("Network activate frog");
		
	}

	virtual public void ActivateFrog(){
		// are we a network player?
		

			if(isNetworkPlayer){
			   Debug.Log("Network activate frog");
				// Network players always take a new seat from the network manager, which replaces
				// any placement set in the inspector.
				startPlacement=fjNetworkManagerScript.GetInstance().MakeFrogSeat();
		
			}
		
		
		
		
		
		
		isKilled=false;
		isDoneFor=false;
		waitForActivation=false;
		killShots=0;
		
		// An existing child system is reused. Otherwise the prefab is created at this object's
		// pose and parented so the GetComponentInChildren lookup can find it.
		if(!frog)frog=gameObject.GetComponentInChildren<fjFrogSystem>();
		if(!frog){
			GameObject newSystem=Instantiate(Resources.Load(loadSystem),transform.position,transform.rotation)as GameObject;
			newSystem.transform.parent=transform;
			frog=gameObject.GetComponentInChildren<fjFrogSystem>();
		}
		if(!frogCustomizer)frogCustomizer=gameObject.GetComponentInChildren<fjFrogCustomizer>();
		if(!isNPC)gameObject.tag="Player"; else gameObject.tag="NPC";
		
		// StartFrog must run before placement so that frog and the split-screen camera are in
		// place.
		StartFrog();
		
		
		
		StartCoroutine(FixToStartPosition());
		
	}
	
	virtual public bool UseQualaViogdoll(){
		return !useSimpleRagDoll;
	}
	
	virtual public void StartFrog(){
		frogStarted=true;
		StartSplitScreenCapability();
		CheckForAudioListener();
		// Started on this component, so the coroutine runs for as long as this behaviour does.
		StartCoroutine(frog.StartFrog());
	}
	
	virtual public void EnterShark(fjSharkController _shark){
		shark=_shark;
		SetIsDoneFor(true);
		
	}
	
	virtual public void EscapeShark(){
		// Escape succeeds only while done-for, with a shark set, and not yet killed.
		if(!GetIsDoneFor())return;
		if(!shark)return;
		
		if(isKilled)return;
		SetIsDoneFor(false);
		shark.ReleaseFrog();
		
	}
	
	virtual public bool GetIsDoneFor(){
		return isDoneFor;
	}
	
	virtual public void SetIsDoneFor(bool b){
		isDoneFor=b;
	}
	
	virtual public Vector3 GetLocation(){
		// Uses the ragdoll's target transform while ragdolled and the character transform
		// otherwise.
		return GetRagdoll().IsRagdoll()?GetRagdoll().GetTargetTransform().position:GetCharacter().transform.position;
	}
	
	
	
	virtual public bool IsSubmerged(){
		return GetRagdoll().IsSubmerged();
		
	}
	
	virtual public bool HasBeenKilled(){
		return isKilled;
	}
	
	virtual public void GoLimp(bool forceExit){
		GoLimp ();
	}


	/// <summary>
	/// The stand delay is set first. A character held in a placement is released limp by its frame,
	/// a standing one is converted to ragdoll, and one already ragdolled gets only the new delay.
	/// </summary>
	virtual public void GoLimp(float standDelay){
		GetCharacter().SetStandDelay(standDelay);
		
		if(GetRagdoll().ragdollState==RAGDOLL_STATE.PLACEMENT){
			fjFrogPlacement frame;
			 frame=GetRagdoll().GetFrogFrame();
			if(frame){
				
				Debug.Log("has frame .."+frame.gameObject.name);
				frame.ReleaseLimp();
			}
		}else
		if(!GetRagdoll().IsRagdoll()){
			GetCharacter().ConvertEnergyToRagdoll(false);
		}
	}
	
	virtual public void GoLimp(){
		GoLimp (0);
	}
	
	
	virtual public IEnumerator Vaperize(float inTime){
		// This check comes before the wait; the second check inside Vaperize() covers a kill that
		// happens during the wait.
		if(isKilled)yield break;
		yield return new WaitForSeconds(inTime);
		StartCoroutine(Vaperize());
	}
	
	virtual public IEnumerator Vaperize(){
		Debug.Log("vapo ");
		
		if(isKilled)yield break;
		// Set before any yield so that overlapping calls stop at the check above.
		isKilled=true;
		Debug.Log("is kill ");
		
		if(!GetRagdoll().IsRagdoll()){
			
			GetCharacter().ConvertEnergyToRagdoll(false);
		}
		// Lets one physics step pass after the ragdoll conversion before ForceKill runs.
		yield return new WaitForFixedUpdate();
		Debug.Log("force kills ");
		ForceKill();
		
	}
	
	/// <summary>
	/// Waits 0.75 s and then for a jump press. It reloads the level when the stored preference
	/// "useOculus" is 1, otherwise it rebuilds the character in place.
	/// </summary>
	virtual public IEnumerator WaitForResetFrog(){
		yield return new WaitForSeconds(0.75f);
		
		yield return StartCoroutine(WaitForPressJump());

		
		if(PlayerPrefs.GetInt("useOculus",0)==1){
		Application.LoadLevel(Application.loadedLevel);
		}else{
			DeleteFrogData();
			// Destroy takes effect after the current frame's update, so waiting here stops
			// ActivateFrog from finding the old system as a child.
			yield return new WaitForEndOfFrame();
			Debug.Log("activate frog by WaitForResetFrog");
			ActivateFrog();
			// Registers again because KillFrog removed the character from the manager.
			fjFrogManager.GetInstance().AddFrog(this);
		}
		
	}
	
	virtual public IEnumerator RespawnPlayer(){
		DeleteFrogData();
		yield return new WaitForEndOfFrame();
		Debug.Log("activate frog by Respawn");
		ActivateFrog();
		fjFrogManager.GetInstance().AddFrog(this);
		
		
	}
	
	virtual public void DeleteFrogData(){
		if(frog)Destroy(frog.gameObject);
	}
	
	virtual public void TakeHit(){
		// Kills count only when the manager allows them and canBeKilled is set. Starting from 0,
		// the fourth hit makes killShots 4 (>3) and starts KillFrog.
		if(!fjFrogManager.GetInstance().CanKillPlayers())return;
		if(canBeKilled){
			killShots++;
			if(killShots>3)StartCoroutine(KillFrog());
			
		}
	}
	
	virtual public void ForceKill(){
		StartCoroutine(KillFrog());
	}
	
	
	virtual public IEnumerator KillFrog(){
		isKilled=true;
		// Every placement is released. If any was occupied, a character that was an NPC before
		// being ridden returns to NPC state; otherwise the saved player number comes back.
		if(ReleasePeople()){
			Debug.Log ("drop frog");
			if(wasNPC){
				isNPC=true;
				useSimpleRagDoll = true;
				GetRagdoll().SetSimple();
				usePathFinding=wasPathFinding;
				frog.fControls.SetAsNPC();
				gameObject.tag="NPC";
				interactionEnabled=false;
				DeactivateControls();
				DeactivateCamera();
				
			}else playerNum=wasPlayerNum;
			
		}
		
		deathTime=Time.time;
		
		fjNPCManager.GetInstance().RemoveNPC(gameObject.GetComponent<fjFrogData>());
		
		 frog.fControls.KillFrog();
		GetCharacter().KillFrog();
		GetRagdoll().KillFrog();
		
		fjFrogManager.GetInstance().RemoveFrog(gameObject.GetComponent<fjFrogData>());
		
		// Player characters only notify their follow camera and stay alive. NPCs, including
		// restored ones, are destroyed after 30 seconds.
		if(!wasNPC && !isNPC){
			GetFollowCamera().gameObject.SendMessage("KillFrog",SendMessageOptions.DontRequireReceiver);
			// Clearing this keeps a later jump press in FixedUpdate from reactivating the dead
			// character.
			if(waitForActivation)waitForActivation=false;
			
		}else{
			yield return new WaitForSeconds(30);
			Debug.Log ("no reset for NPC");
			Destroy(gameObject);	
		}
		
	}
	
	
	
	virtual public bool HasPeople(){
		bool has=false;
		
		
		
		// Checks every child placement without stopping early; true if any is occupied.
		foreach(fjFrogPlacement placement in gameObject.GetComponentsInChildren<fjFrogPlacement>()){
			if(placement.occupied)has=true;
		}

		return has;
	}

	virtual public  bool ReleasePeople(){
		bool has=false;
		// Starts ReleaseHold on every placement, occupied or not, and reports whether any was
		// occupied.
		foreach(fjFrogPlacement placement in gameObject.GetComponentsInChildren<fjFrogPlacement>()){
			if(placement.occupied)has=true;
			StartCoroutine(placement.ReleaseHold());
		}
		return has;
	}

	virtual public fjRagdollController GetRagdoll(){
		return frog.fRagdoll;
	}
	
	
	
	virtual public fjCharacterRagdollFrog GetCharacter(){
		return (fjCharacterRagdollFrog)frog.fCharacter;
	}
	
	virtual public fjFollowCamera GetFollowCamera(){
		return frog.followCamera;
	}

	virtual public fjExoSkeleton GetExoSkeleton(){
		return frog.exoSkeleton;
	}

	virtual public void DeactivateCamera(){
		cameraEnabled=false;
	}

	virtual public void DeactivateControls(){
		interactionEnabled=false;
	}

	virtual public void ActivateControls(){
		interactionEnabled=true;
	}

	virtual public void DeactivatePlayer(){
		DeactivateControls();
		DeactivateCamera();
	}

	virtual public void ActivateCamera(){
		// NPCs and pixel characters never get their camera turned on here.
		if(!isNPC)if(!pixelFrog)cameraEnabled=true;
	}

	virtual public bool IsUsingCameraChannel(){
		
		if(waitForActivation)return false;
		bool b=cameraEnabled;
		if(!b){
			// A temporary camera counts as using a channel even while the own camera is off.
			b=hasTempCamera;
		}
		return b;
	}
	
	virtual public void SuspendCharacter(){
		cameraEnabled=false;
		suspended=true;
	}
	
	virtual public void ActivateCharacter(){
		ActivateCamera();
		suspended=false;
	}


	/// <summary>
	/// Runs on the ridden character, with the rider in _data["frog"]. The local frog hides the
	/// field, which is why the system is reached through this.frog.
	/// </summary>
	virtual public void ActivatePlayerControl(Hashtable _data){
		Debug.Log("Activate controls fjFrogData");
		fjFrogData frog=_data["frog"]as fjFrogData;
		fjFrogPlacement placement=_data["placement"]as fjFrogPlacement;
		// Only a character that was player-controlled saves its player number.
		if(!isNPC)wasPlayerNum=playerNum;
		
		if(!pixelFrog){
			wasNPC=isNPC;
			useSimpleRagDoll=false;
			GetRagdoll().SetComplex();
			wasPathFinding=usePathFinding;
			if(wasNPC){
				isNPC=false;
				usePathFinding=false;
				this.frog.fControls.SetAsPlayer();
				gameObject.tag="Player";
			}
			
			
			
		}
		
		ActivateControls();
		// Takes the rider's number so the rider's buttons drive this character.
		playerNum=frog.playerNum;
		if(!pixelFrog){
			
			// this is actually resetting the whole camera alllows us to take over the follow camera
			frog.DeactivateCamera();
			ActivateCamera();
			
			cameraReference=frog.cameraReference;
			GetRagdoll().AddChildRagdoll(frog.GetRagdoll());
		}
		// While the IK override is active, the hold on startPlacement is released.
		if(IsLocked())StartCoroutine(startPlacement.ReleaseHold());
		
		
	}
	
	virtual public void DeactivatePlayerControl(Hashtable _data){
		fjFrogData frog=_data["frog"]as fjFrogData;
		fjFrogPlacement placement=_data["placement"]as fjFrogPlacement;
		// Undoes ActivatePlayerControl. The NPC snapshot is restored, or else the controls, camera
		// and player number come back. The placement is then released, and the rider's ragdoll and
		// camera are returned.
		if(wasNPC){
			isNPC=true;
			useSimpleRagDoll = true;
			GetRagdoll().SetSimple();
			usePathFinding=wasPathFinding;
			this.frog.fControls.SetAsNPC();
			gameObject.tag="NPC";
			interactionEnabled=false;
			DeactivateControls();
			DeactivateCamera();
			
		}else{
			ActivateControls();
			if(!pixelFrog) ActivateCamera();
			playerNum=wasPlayerNum;
		}
		
		StartCoroutine(placement.ReleaseHold());
		
		if(!pixelFrog){
		Debug.Log("DeactivatePlayerControl");
		
		GetRagdoll().RemoveChildRagdoll(frog.GetRagdoll());
	
		frog.ActivateCamera();
		}
	}



	virtual public IEnumerator WaitForPressY(){
		if(isWaiting)yield break;
		
		// Four frames pass first, so a button-down from the frame the wait began in is not seen.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		
		isWaiting=true;
		while(isWaiting){
			// Polled once per frame for this character's playerNum.
			if(fjButtonControls.GetInstance().GetAction4Down(playerNum))isWaiting=false;
			yield return null;
		}
	}
	
	virtual public IEnumerator WaitForPressJump(){
		if(isWaiting)yield break;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		isWaiting=true;
		while(isWaiting){
			if(fjButtonControls.GetInstance().GetAction1Down(playerNum))isWaiting=false;
			yield return null;
		}
	}

	virtual public void StartSplitScreenCapability(){
		// Cached for SetCameraRect. If no child camera exists it stays null and SetCameraRect does
		// nothing.
		splitScreenCamera=(fjSplitScreenCamera)gameObject.GetComponentInChildren(typeof(fjSplitScreenCamera));
	}

	virtual public void CheckForAudioListener(){
		if(pixelFrog)return;
	}

	virtual public void LockFrogToTarget(fjFrogPlacement placement){
		LockFrogToTarget(placement,false);
	}
	
	virtual public void LockFrogToTarget(fjFrogPlacement placement,bool immediate){
		
		// The character is locked before the ragdoll. Only the ragdoll receives immediate.
		GetCharacter().LockFrogToTarget(placement);
		GetRagdoll().LockFrogToTarget(placement,immediate);
	}

	virtual public void ForceExitHold(){
		GetCharacter().CanForceExitHold();
	}

	virtual public void ReleaseHold(ExitStyle exitStyle){
		// Restores the camera and controls before the character and ragdoll let go.
		ActivateCamera();
		ActivateControls();	 
		GetCharacter().ReleaseHold(exitStyle);
		GetRagdoll().ReleaseHold(exitStyle);
	}

	virtual public bool IsLocked(){
		return GetCharacter().IKOverride;
	}

  virtual public IEnumerator FixToStartPosition(){
	if(startPlacement!=null){
		Debug.Log("FIX TO START POSITION");
		// true is passed as StartHold's second argument. A null startPlacement is only logged, and
		// the material is still updated for players.
		StartCoroutine(startPlacement.StartHold(gameObject.GetComponent<fjFrogData>(),true));
	}else Debug.Log("cannot be reset");
	
	yield return new WaitForEndOfFrame();
	if(!isNPC)UpdateMaterial();
  }
  	virtual public void ResetFrog(){
		StartCoroutine(FixToStartPosition());
	}
	
	virtual public void CheckFallToLow(Rigidbody rb){
		// Network players are never reset by falling.
		if(!isNetworkPlayer)if(rb.position.y<lowestY){
			ResetFrog();
		}
	}


	virtual public void FixedUpdate () {
		if(waitForActivation){
			//we may still have a connection
			if(PlayerPrefs.GetInt("useOculus",0)==1 && fjScan.GetActivePlayers()>=1)return;
		   if(fjButtonControls.GetInstance().GetAction1Down(playerNum)){
				Debug.Log("ACTIVATE THE FROG by button");
				ActivateFrog();
		   }
		}
	}
	
	
	
	
	virtual public void Update(){
		if(!pixelFrog && !isNPC){
		// Runs every frame for local player characters only.
		fjCameraManager.GetInstance().init();
		
		if(interactionEnabled && cameraEnabled){
		// Example: with activeCameras 2 and nullInteractionTime 0, an enabled camera is turned
		// off.
		if(interactionEnabled && cameraEnabled && nullInteractionTime<=300 && activeCameras>1)cameraEnabled=false;
		}
		}
	}



	public virtual void SetCameraRect(int cams){
		activeCameras=cams;
		// A temporary camera, when present, gets the frame instead of the own split-screen camera.
		if(splitScreenCamera!=null){
			if(hasTempCamera){
				tempCamera.calculateCameraFrame(cameraReference,cams);
			}else{
				splitScreenCamera.calculateCameraFrame(cameraReference,cams);
			}
		}
	}
	
	
	public virtual void SetTempCamera(fjSplitScreenCamera tCam){
		// Only one temporary camera at a time; a second one is logged and ignored.
		if(hasTempCamera){
			Debug.Log ("Warning temp camera already asssigned");
		}else{
			
			hasTempCamera=true;
			tempCamera=tCam;
		   splitScreenCamera.Deactivate();
			tempCamera.Activate();
			
		}
	}
	
	public virtual void RemoveTempCamera(){
		// Clears only the flag. SetCameraRect then targets splitScreenCamera again, and nothing is
		// reactivated here.
		hasTempCamera=false;
		
	}


	public virtual fjSplitScreenCamera GetFrogCamera(){
		return splitScreenCamera;
	}


	public virtual Transform GetCameraLookAtTransform(){
	   // Looks at the center body while ragdolled and at the head limb otherwise.
	   return GetRagdoll().IsRagdoll()?GetRagdoll().centerBody.transform:GetRagdoll().headLimb.transform;	
	}
}
