/*
 * Places the point the camera looks at. StartFrog must run first to resolve frogData, ragdoll and
 * character and to seat the point at head height. In Oculus mode, StartFrog also turns off the
 * listed cameras and the frog's camera. In Oculus mode, each LateUpdate puts the point at a fixed
 * transform while locked, or at the head facing the follow camera's level heading. Otherwise it
 * blends toward a standing head height, a ragdoll IK point or the head limb. Its blend timer
 * restarts whenever the chosen target changes.
 */
using UnityEngine;

[System.Serializable]
public class fjCameraFocusTarget : MonoBehaviour {
	
	public bool useOculus;
	
	public fjFrogData frogData;
	[Range( 0.0f, 4.0f)]
	public float headHeight = 1.6f;
	protected float smooth = 30f;
	protected fjRagdollController ragdoll;
	protected fjCharacterRagdollFrog character;
	
	protected Vector3 lastTarget;
	
	protected float changeTime;
	protected float changeInterval = 1.0f;
	
	/// <summary>
	/// Which target is active: 2 standing head height, 1 ragdoll IK camera position, 0 head limb.
	/// </summary>
	protected int lookAtHead = 1;
	
	protected Vector3 headTarget;
	protected Vector3 avatarTarget;	
	
	public Transform targetOculusTransform;
	public Camera[] deactivateCameras;
	public virtual void StartFrog()
	{
		if( frogData == null) frogData = fjFrogData.ScanUpwardForFrogData( transform);
		if( !ragdoll){
			ragdoll = frogData.GetRagdoll();
			character = frogData.GetCharacter();
		}
		// Starting the timer one interval in the past makes the first blend factor already 1.
		changeTime = Time.time - changeInterval;
		transform.position = character.transform.position + new Vector3( 0, headHeight, 0);
		lastTarget = transform.position;
		
		headTarget = ragdoll.headLimb.transform.position;
		avatarTarget = character.transform.position + new Vector3( 0, headHeight, 0); 
		
		
		if(useOculus){
			
			foreach(Camera cam in deactivateCameras){
				cam.enabled = false;
			}
			
			frogData.DeactivateCamera();
			fjFollowCamera follow = frogData.GetFollowCamera();
			follow.SetForOculus();
			
		}
		
	}
	
	public void LateUpdate() {
		UpdatePosition();
	}
	
	public virtual void UpdatePosition()
	{
		if( !frogData) return;
		
		if(useOculus){
			if(frogData.IsLocked()){
				transform.position =targetOculusTransform.position;
				transform.rotation = targetOculusTransform.rotation;
			}else{
				transform.position = ragdoll.headLimb.transform.position;
				fjFollowCamera follow = frogData.GetFollowCamera();
				Vector3 forward = new Vector3();
				forward = follow.transform.forward;
				// Zeroing the vertical part keeps the view level while still turning with the
				// follow camera.
				forward.y=0;
				transform.LookAt(transform.position + forward.normalized * 10, new Vector3(0,1,0));

			}
			return;
		}
		
		if( !ragdoll.headLimb) return;
		float alpha = 0;
		Vector3 target = new Vector3();
		
		if( !ragdoll.IsRagdoll() && !character.IKOverride) {
			changeInterval = 1.0f;
			if( lookAtHead != 2){
				changeTime = Time.time;
				lookAtHead = 2;
			}
			
			// Example: 0.5 s after switching to standing, alpha is 0.5, so this frame moves
			// halfway to the target; from 1 s on it snaps.
			alpha = ( Time.time - changeTime) / changeInterval;
			alpha = ( alpha <= 1) ? alpha : 1;
			target = character.transform.position + new Vector3( 0, headHeight, 0);
		} else {
			
			if( ragdoll.hasIKPosition && character.IKOverride) {
				if( lookAtHead != 1){
					// An interval of 0 makes the division give infinity or NaN; both fail the <= 1
					// test, so alpha becomes 1 and the point jumps straight to the IK position.
					changeInterval = 0;
					changeTime = Time.time;
					lookAtHead = 1;
				}
				
				alpha = ( Time.time - changeTime) / changeInterval;
				alpha = ( alpha <= 1) ? alpha : 1;
				target = ragdoll.cameraIKPosition;
			} else {
				
				
				changeInterval = 0.5f;
				if( character.IKOverride) changeInterval = 0;
					
				if( lookAtHead != 0){
					changeTime = Time.time;
					lookAtHead = 0;
				}
				
				alpha = ( Time.time - changeTime) / changeInterval;
				alpha = ( alpha <= 1) ? alpha : 1;
				target = ragdoll.headLimb.transform.position;
			}
			
		}
		
		transform.position = Vector3.Lerp( transform.position, target, alpha);
		// Rotation always copies the character, whichever target is used.
		transform.rotation = character.transform.rotation;
	}
}
