/*
 * Moves this transform every LateUpdate to the point the avatar should look at. A timed or
 * open-ended override transform comes first. Otherwise it follows a tracked target: the detected
 * object for a player, or the nearest player within 150 units for an NPC. With no target, it goes
 * to a point ahead of the follow camera or ahead of the NPC. StartFrog must resolve frogData
 * first, or LateUpdate does nothing. The timed StartOverride keeps one earlier override to return
 * to.
 */
using UnityEngine;
using System.Collections;
       
[System.Serializable]
public class fjAvatarFocusTarget : MonoBehaviour {
	
	
	public fjFrogData frogData;
	protected Transform followTargetTransform;
	protected bool hasFollowTarget;
	
	public float releaseFocusDistance = 6.0f;
	

	public bool overrideFocus = false;
	public Transform overrideTransform;

	protected Transform oldFocus;
	/// <summary>
	/// True only while oldFocus holds an override that a timed StartOverride displaced and
	/// SetOldFocus should bring back.
	/// </summary>
	protected bool hasReturnPoint = false;
	
	public float checkDistance = 500.0f;
	
	public virtual void StartFrog()
	{
		if( frogData == null) frogData = fjFrogData.ScanUpwardForFrogData( transform);
		if(frogData.isNPC){
				}
	}
	
	/// <summary>
	/// If an override is already active, it is saved so that SetOldFocus can restore it after duration
	/// seconds.
	/// </summary>
	public IEnumerator StartOverride(Transform t, float duration){
		if(overrideFocus){
			oldFocus = overrideTransform;
			hasReturnPoint = true;
		}
		overrideFocus=true;
		overrideTransform = t;
		yield return new WaitForSeconds(duration);
		SetOldFocus();
	}
	
	/// <summary>
	/// Restores the saved override if there is one, otherwise ends overriding; either way the saved
	/// point is used up, so a second call ends the override.
	/// </summary>
	public  void SetOldFocus(){
		if(hasReturnPoint) overrideTransform = oldFocus;
		else overrideFocus = false;
		hasReturnPoint = false;
	}
	
	/// <summary>
	/// Drops any saved return point, so the next SetOldFocus turns the override off instead of
	/// restoring an older one.
	/// </summary>
	public void StartOverride(Transform t){
		if(hasReturnPoint) hasReturnPoint = false;
		overrideFocus=true;
		overrideTransform = t;
	}
	
	
	public void LateUpdate()
	{
		if( !frogData) return;
		
		// A demanded focus wins over everything the frog looks at.
		if( overrideFocus && overrideTransform){
			transform.position = overrideTransform.position;
			return;
		}
		
		// A destroyed target compares equal to null, so following stops instead of reading a dead
		// transform.
		if( hasFollowTarget && followTargetTransform == null) hasFollowTarget = false;
		
		fjCharacterRagdollFrog character = frogData.GetCharacter();
		fjRagdollController ragdoll = frogData.GetRagdoll();
		fjFollowCamera followCam = frogData.GetFollowCamera();
		
		// Aim point checkDistance units along the follow camera's forward (500 by default), used
		// whenever there is nothing nearer to look at.
		Vector3 camPosition = followCam.transform.position + followCam.transform.forward * checkDistance;
		Vector3 camForward = -transform.forward;
		fjCharacterInteraction ci = character.GetCharacterInteraction();
		// While holding something or ragdolling, the focus snaps to the camera aim point with no
		// smoothing and no target tracking.
		if(ci && ci.IsHolding()) {
			transform.position = camPosition;
		} else if( ragdoll.IsRagdoll()) {
			transform.position = (camPosition);
		} else {

			if(!frogData.isNPC){
				// Players drop a target once it is more than 5 units from the character; NPCs use
				// 260 instead.
				releaseFocusDistance = 5f;
				if( ci.IsObjectDetected()) {
					if( !hasFollowTarget){
						followTargetTransform = ci.GetDetectedObject().transform;
						hasFollowTarget = true;
					}
					else{
						Vector3 toTarget = ( - ragdoll.headLimb.transform.position + followTargetTransform.position);
						float angle = Vector3.Angle(character.transform.forward,toTarget);
						// The detected object replaces the current target when it is closer to the
						// character, or when the current target lies more than 80 degrees off the
						// character's forward.
						if( (Vector3.Distance(character.transform.position, (ci.GetDetectedObject().position)) < (Vector3.Distance(character.transform.position,followTargetTransform.position))) || angle > 80f){
							followTargetTransform = ci.GetDetectedObject().transform;
							hasFollowTarget = true;
						}
					}
				}
			}else{
				hasFollowTarget = false;
				float range = 150.0f;
				// NPCs search afresh every frame: the target is cleared above and set again only
				// while a player is within 150 units.
				TrackPlayer trackPlayer = fjScan.GetNearestPlayer(frogData.GetCharacter().transform,range);
				releaseFocusDistance = 260.0f;
				if(trackPlayer.inRange){
					hasFollowTarget = true;
					followTargetTransform = trackPlayer.target;
				}
				
			}
			
			// Example: a player whose target is 7 units away exceeds the 5-unit release distance,
			// so the focus falls back to the camera aim point.
			if( hasFollowTarget && Vector3.Distance( character.transform.position, followTargetTransform.position) > releaseFocusDistance) hasFollowTarget = false;
			
			// Fallbacks: NPCs look 10 units ahead and 2.3 up from the character; players ease
			// toward the aim point, covering about a sixth of the gap per frame at 60 fps.
			if( hasFollowTarget) transform.position = followTargetTransform.position;
			else if(frogData.isNPC) transform.position = ( character.transform.position + character.transform.forward * 10 + new Vector3( 0, 2.3f, 0));
			else transform.position = Vector3.Lerp( transform.position, camPosition, Time.deltaTime * 10);

		}
	}
}
