/*
 * Takes hold of a frog, keeps it locked to this transform and lets it go under one of several exit
 * rules. StartHold is the entry point. It refuses when the spot is occupied or the frog is locked,
 * marks the spot occupied and locks the frog here. It then hands the frog on, drops it at this
 * spot, or waits in WaitForPressY, WaitForActive, WaitForPressJump or a fixed delay before calling
 * Release. Release and ReleaseLimp tell objectsToActivate that control has ended and run
 * ReleaseHold, which frees the frog and keeps occupied set through a cooldown of at least two
 * seconds. The flags occupied, releasing, isWaiting and cancelNextAction are shared by these
 * coroutines and OnDisable, and they stop a second hold or release from overlapping one in
 * progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RootMotion.FinalIK;

//=======================================================================================
[System.Serializable]
public class ExitStyle
{
	/// <summary>
	/// Passed to fjFrogData.ReleaseHold to choose how the frog is placed on exit.
	/// </summary>
	public ExitPlacementStyle exitPlacementStyle = ExitPlacementStyle.STAND; 
}

//=======================================================================================
public class fjFrogPlacement : MonoBehaviour
{
	public bool deactivateControls = false;				// turns off all player inputts
	public bool disableAvatarCollision = false;
	/// <summary>
	/// StartHold refuses a frog while this is true. It is cleared at the end of the ReleaseHold
	/// cooldown, at a teleporter handoff and in OnDisable.
	/// </summary>
	public bool occupied = false;
	protected fjFrogLimbPlacer[] limbs;						// limb placement targets
	public GameObject[] objectsToActivate;

	public Renderer editorVisual;							// visual turned off in game that is just for level design
	protected fjFrogData frogData;							// frog to be animated
	public ExitStyle exitStyle;

	//logic for exiting hold

	public bool useExitKey = true;				// waits for player key action to exit
	public bool jumpToExit = false;				// waits for player key action to exit
	public bool autoExitIfActive = false;		// waits for player to move, then exits
	/// <summary>
	/// A teleport target moves the frog to this transform and releases it at once, with no waiting.
	/// </summary>
	public bool isTeleportTarget = false;
	/// <summary>
	/// A teleporter waits teleporterDelay seconds and then passes the frog to nextPlacement, or
	/// releases it here when nextPlacement is null.
	/// </summary>
	public bool isTeleporter = false;
	public float teleporterDelay=0;
	public fjFrogPlacement nextPlacement;
	public bool delayRelease = false;
	/// <summary>
	/// ReleaseHold raises this to at least 2 and writes the result back. For example, 0.5 becomes 2
	/// and 3 stays 3.
	/// </summary>
	public float delayTilNextHold = 0;
	
	//camera parameters
	public bool smoothCamera = false;							// blends the camera when exiting seat
	public bool detectUpsidedown = false;						// if true, waiting for a press also ends when upsidedown
	public bool setCameraToHead = false;						// if true, sets camera to head when enter
	protected fjFollowCamera followCamera = null;				// camera on player frog

	/// <summary>
	/// Pose recorded at the last HasChanged call and compared against on the next call.
	/// </summary>
	protected Vector3 lastAskPosition;							
	protected Vector3 lastEular;
	protected bool justEntered = true;
	/// <summary>
	/// Built in Start, so ReleaseLimp relies on Start having run.
	/// </summary>
	protected ExitStyle limpStyle;

	public bool forceLimbUpdate = false;

	/// <summary>
	/// Set by CancelWaitRelease and checked after each wait in StartHold. A release begun elsewhere
	/// therefore keeps StartHold from calling Release a second time. ReleaseHold clears it at the
	/// end of the cooldown.
	/// </summary>
	protected bool cancelNextAction = false;
	protected bool forceLimp=false;
	protected bool releasing=false;

	//=========================================================================================
	public virtual bool CanForceExit()
	{
		// A seat the player leaves with the exit key can also be left by force.
		return useExitKey;
	}

	//=========================================================================================
	public virtual bool HasChanged()
	{
		// forceLimbUpdate makes every call report a change. Otherwise the first call after
		// StartHold reports true, then later calls report true only when position or Euler angles
		// differ from the recorded ones. Two calls with no movement return true, then false.
		if(forceLimbUpdate)
		{
			return true;
		}
		else if(lastAskPosition != transform.position || lastEular != transform.eulerAngles || justEntered)
		{
			lastAskPosition = transform.position;
			lastEular = transform.eulerAngles;
			justEntered = false;
			return true;
		}
		else
		{
			return false;
		}
	}

	//=========================================================================================
	public virtual void Start()
	{
		limpStyle = new ExitStyle();
		limpStyle.exitPlacementStyle = ExitPlacementStyle.LIMP;
		// turn off visual
		if(editorVisual)
			editorVisual.enabled=false;
		// cache limb placement targets
		limbs = gameObject.GetComponentsInChildren<fjFrogLimbPlacer>();

	}

	//=========================================================================================
	public virtual fjFrogLimbPlacer[] GetLimbs()
	{
		if(limbs == null)
			limbs = gameObject.GetComponentsInChildren<fjFrogLimbPlacer>();
		return limbs;
	}

	//=========================================================================================
	// follows full frog path
	public virtual void EnterHold(fjFrogData _frogData)
	{
		// Uses immediate true. The teleporter handoff uses this entry point.
		StartCoroutine(StartHold(_frogData,true));
	}

	//=========================================================================================
	public virtual void StartHold(fjFrogData _frogData)
	{
		StartCoroutine(StartHold(_frogData,false));
	}

	//=========================================================================================
	public virtual void CancelWaitRelease()
	{
		// Clearing isWaiting ends whichever wait loop is running on its next check, and
		// cancelNextAction stops StartHold from releasing after that wait returns.
		isWaiting = false;
		cancelNextAction = true;
	}

	//=========================================================================================
	public virtual IEnumerator StartHold(fjFrogData _frogData, bool immediate)
	{
		Debug.Log("occupied sh:" + occupied);
		// A spot holds one frog at a time, and a frog that is already locked elsewhere is not
		// taken.
		if(occupied)
			yield break;
		if(_frogData.IsLocked())
			yield break;
		// Makes the next HasChanged call report a change for the new occupant.
		justEntered = true;
		AudioSource myAudio = gameObject.GetComponent<AudioSource>();
		if(myAudio != null )
		{
		  	myAudio.Play();
		}

		frogData = _frogData;
		occupied = true;
		if(setCameraToHead)
		{
			followCamera = _frogData.GetFollowCamera();
			followCamera.SetCameraToHead();
		}
		if(deactivateControls)
			frogData.DeactivateControls();
		fjFrogPlacement placement = gameObject.GetComponent<fjFrogPlacement>();

		if(smoothCamera)
			frogData.useCameraBlend = true;
		else
			frogData.useCameraBlend = false;
		// A ragdolled frog is forced out of ragdoll and always locked with immediate true,
		// whatever argument was passed.
		if(frogData.GetRagdoll().IsRagdoll())
		{
			frogData.GetRagdoll().ForceExitRagdoll();
			frogData.LockFrogToTarget(placement,true);
		}
		else
			frogData.LockFrogToTarget(placement,immediate);
		if(isTeleporter)
		{
			yield return new WaitForSeconds(teleporterDelay);
			// attempt to go to next location
			if(nextPlacement != null)
			{
				// occupied is cleared and the frog unlocked before handing over, so this teleporter
				// can be used again at once and the next spot can take the frog.
				occupied = false;
				// The frog is released straight through fjFrogData rather than Release, so
				// objectsToActivate get no deactivate message and no cooldown runs here.
				frogData.ReleaseHold(exitStyle);
				nextPlacement.EnterHold(frogData);
			}
			else
				Release();
			yield break; 

		}
		
		// Teleport targets place the frog where they stand and release it straight away.
		if(isTeleportTarget)
		{
			_frogData.GetCharacter().ForceLocation(transform);
			Release();
			yield break; 
		}
						
		//analize activation messages
		foreach(GameObject go in objectsToActivate)
		{
			if(go != null)
			{
				fjFrogPlacement fpl = gameObject.GetComponent<fjFrogPlacement>();
				if(fpl != null && frogData != null)
					go.SendMessage("ActivatePlayerControl",new Hashtable(){{"frog",frogData},{"placement",fpl}},SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// wait for press Y, then release
		if(useExitKey)
		{
			_frogData.GetCharacter().ForceLocation(transform);
				yield return StartCoroutine(WaitForPressY(frogData));
				// After any wait, a set cancelNextAction means a release already ran through
				// ReleaseHold, so the flag is consumed and nothing more is done.
				if(cancelNextAction==true)
				{
					cancelNextAction=false;
					yield break;
				}
				Release();
				yield break; 
		}
		if(autoExitIfActive)
		{
			yield return StartCoroutine(WaitForActive(frogData));
			if(cancelNextAction==true)
			{
				cancelNextAction=false;
				yield break;
			}
			else
			{
				Release();
				yield break;
			}
		}
		
		// wait for frog to jump, then release
		if(jumpToExit)
		{
			yield return StartCoroutine(WaitForPressJump(frogData));
			if(cancelNextAction==true)
			{
				cancelNextAction=false;
				yield break;
			}
			else
			{
				Release();
				yield break;
			}
		}
		
		// throw away body driver, then release
		if(delayRelease)
		{
			yield return new WaitForSeconds(1);
			if(cancelNextAction==true)
			{
				cancelNextAction=false;
				yield break;
			}
			Release();
			List<Rigidbody> bodies = frogData.GetRagdoll().GetRigidbodysForThrow();
			frogData.GetRagdoll().DelayCollision();
			foreach(Rigidbody rb in bodies)
				fjPhysicsToolBox.GetInstance().StartAddingForceDecreasing(rb,50,0.3f,new Vector3(1,-0.5f,0));
		}
	}

	//=========================================================================================
	public virtual void OnDisable()
	{
		// Disabling the spot releases the frog unless it was killed, so it is not left locked to
		// an inactive spot. Its wait stops with it, so the next frog waits afresh.
		isWaiting = false;
		if(occupied)
		{
			occupied = false;
			// A release already under way has freed the frog; only its cooldown is cut short.
			if(releasing)
			{
				releasing = false;
				return;
			}
			AudioSource myAudio;
			foreach(GameObject go in objectsToActivate)
				if(go)
					go.SendMessage("DeactivatePlayerControl",new Hashtable(){{"frog",frogData},{"placement",gameObject.GetComponent<fjFrogPlacement>()}},SendMessageOptions.DontRequireReceiver);		
			if(frogData != null)
			{
				Debug.Log("drop me");
				if(followCamera)
				{
					followCamera.RevertCamera();
					followCamera = null;
				}
				// A killed frog stays as it is, and only the camera and control state are reset.
				if(!frogData.HasBeenKilled())
				{
					frogData.ReleaseHold(exitStyle);
					myAudio = gameObject.GetComponent<AudioSource>();
					if(myAudio != null )
					  	myAudio.Play();
				}
			}
		}
	}

	//=========================================================================================
	public virtual void Release()
	{
		// Sends DeactivatePlayerControl with the same keys as the activation message, then starts
		// the release coroutine.
		foreach(GameObject go in objectsToActivate)
			if(go)
				go.SendMessage("DeactivatePlayerControl",new Hashtable(){{"frog",frogData},{"placement",gameObject.GetComponent<fjFrogPlacement>()}},SendMessageOptions.DontRequireReceiver);		
		StartCoroutine(ReleaseHold());
	}

	//=========================================================================================
	public virtual void ReleaseLimp()
	{
		// ReleaseHold reads and clears this flag. It stays set if ReleaseHold exits at its guard,
		// so the next release that gets past the guard exits limp.
		forceLimp = true;
		foreach(GameObject go in objectsToActivate)
			if(go)
				go.SendMessage("DeactivatePlayerControl",new Hashtable(){{"frog",frogData},{"placement",gameObject.GetComponent<fjFrogPlacement>()}},SendMessageOptions.DontRequireReceiver);		
		StartCoroutine(ReleaseHold());
	}
	//=========================================================================================
	public virtual void SetController()
	{
	}
	//=========================================================================================
	public virtual IEnumerator ReleaseHold()
	{
		// Stops a second release from running while one is in progress, or when no frog is held.
		if(!occupied || releasing)
			yield break;
		releasing = true;
		if(frogData != null)
		{
			// Ends any wait loop and marks the pending StartHold step as cancelled, so StartHold
			// does not call Release again.
			CancelWaitRelease();
			Debug.Log("drop me");
			if(followCamera)
			{
				followCamera.RevertCamera();
				followCamera = null;
			}

			if(forceLimp)
			{
				// Resets the style to LIMP before use, so the limp exit does not depend on
				// whatever limpStyle held before.
				limpStyle.exitPlacementStyle=ExitPlacementStyle.LIMP;
				frogData.ReleaseHold(limpStyle);
				forceLimp = false;
			}
			else
				frogData.ReleaseHold(exitStyle);
			AudioSource myAudio = gameObject.GetComponent<AudioSource>();
			if(myAudio != null )
				myAudio.Play();
		}


		// Lets three frames end before the cooldown starts.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		delayTilNextHold = (delayTilNextHold >=2 )? delayTilNextHold : 2;
		if(delayTilNextHold > 0)
			yield return new WaitForSeconds(delayTilNextHold);
		Debug.Log("occupied sf " + occupied);
		cancelNextAction = false;
		// occupied is cleared last, so StartHold keeps refusing frogs through the whole cooldown.
		occupied = false;
		releasing = false;
	}

	//=========================================================================================
	protected bool isWaiting = false;
	public virtual IEnumerator WaitForActive(fjFrogData frogData)
	{
		// isWaiting is shared by all three wait coroutines. A call made while one is waiting
		// returns at once, and setting the flag false from anywhere ends the loop.
		if(isWaiting == true)
			yield break;
		isWaiting = true;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		while(isWaiting)
		{
			int player = frogData.playerNum;
		
			// Polled once per frame until the frog's interactionEnabled becomes true.
			if(frogData.interactionEnabled==true)
			{
				isWaiting = false;
			}		
			yield return null;
		}

	}
	//=========================================================================================
	public virtual IEnumerator WaitForPressJump(fjFrogData frogData)
	{
		if(isWaiting == true)
			yield break;
		isWaiting = true;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
	
		while(isWaiting)
		{
			int player = frogData.playerNum;
		
			if(detectUpsidedown)
				if(Vector3.Angle(new Vector3(0,1,0),transform.up)>95)
				{
					isWaiting = false;
				}		

			// Input is checked after each physics step. The loop still finishes the current step
			// after isWaiting turns false.
			yield return new WaitForFixedUpdate();
			// When the integer preference useOculus is 1 and nochangeOculus is false, the jump
			// press counts only while fjScan.GetActivePlayers() returns less than 1.
			if(PlayerPrefs.GetInt("useOculus",0)==1&&!nochangeOculus)
			{
			 	if(fjScan.GetActivePlayers() < 1 && fjButtonControls.GetInstance().GetAction1Down(player)) 
				{
					isWaiting = false;
				}	
			}
			else
			if(fjButtonControls.GetInstance().GetAction1Down(player)) 
			{
				isWaiting = false;
			}		
			
		}

	}

	//=========================================================================================
	// wait for press yellow button
	public virtual IEnumerator WaitForPressY(fjFrogData frogData)
	{
		if(isWaiting == true)
			yield break;
		isWaiting = true;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
	
		while(isWaiting)
		{
			int player = frogData.playerNum;
		
			if(detectUpsidedown)
				if(Vector3.Angle(new Vector3(0,1,0),transform.up)>95)
				{
					isWaiting = false;
				}		

			yield return new WaitForFixedUpdate();
			// Here the exit press is Action4, while WaitForPressJump listens for Action1.
			if(fjButtonControls.GetInstance().GetAction4Down(player)) 
			{
				isWaiting = false;
			}		
			
		}
	}

	/// <summary>
	/// Read only by WaitForPressJump, where it turns off the player-count condition tied to the
	/// useOculus preference.
	/// </summary>
	public bool nochangeOculus=false;
}
