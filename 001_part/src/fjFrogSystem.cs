using UnityEngine;
using System.Collections;

/// <summary>
/// Root of the character system prefab ("frogs/FrogSystem", "pigs/PigSystem") that fjFrogData
/// spawns under itself. StartFrog starts the parts; every frame it turns the player's pad into
/// the controller's input, or runs the NPC logic.
/// </summary>
[System.Serializable]
public class fjFrogSystem : MonoBehaviour {

	public fjCharacterAnimationFrog fAnimation;
	public fjRagdollController fRagdoll;
	public fjFrogControllerBase fCharacter;
	public fjFollowCamera followCamera;
	public fjExoSkeleton exoSkeleton;
	public fjCameraFocusTarget cameraFocus;
	protected fjFrogData frogData;
	protected bool started;

	/// <summary>
	/// The controller that takes the input; the same component as fCharacter.
	/// </summary>
	public virtual fjFrogControllerBase fControls {
		get { return fCharacter; }
	}

	/// <summary>
	/// The animation comes first (the controller idles it), then the controller, which the
	/// ragdoll, the focus targets and the camera read.
	/// </summary>
	public virtual IEnumerator StartFrog()
	{
		frogData = fjFrogData.ScanUpwardForFrogData(transform);
		fAnimation.StartFrog();
		fCharacter.Init();
		// Tagged like its limbs, so scans tell players' bodies from NPCs'.
		fCharacter.gameObject.tag = frogData.isNPC ? "NPCController" : "PlayerController";
		if(frogData.isNPC) fCharacter.SetAsNPC(); else fCharacter.SetAsPlayer();
		fRagdoll.StartFrog();
		fCharacter.SetScale(frogData.frogScale);
		fAnimation.SetScale(frogData.frogScale);
		// The animation is a child of the character, which already scales it: it keeps its own
		// scale at 1 once its fjInvertScale children have countered the frog's scale.
		fAnimation.transform.localScale = Vector3.one;
		fRagdoll.SetScale(frogData.frogScale);
		if(cameraFocus) cameraFocus.StartFrog();
		foreach(fjAvatarFocusTarget focus in GetComponentsInChildren<fjAvatarFocusTarget>()) focus.StartFrog();
		if(followCamera) followCamera.SetScale(frogData.frogScale);
		if(followCamera) followCamera.StartFrog();
		foreach(fjVehicleCamera vehicleCamera in GetComponentsInChildren<fjVehicleCamera>()) vehicleCamera.StartFrog();
		started = true;
		yield return null;
	}

	public virtual void Update()
	{
		if(!started || !frogData) return;
		if(frogData.isNPC){
			fCharacter.UpdateNPC();
			return;
		}
		fCharacter.UpdateState(frogData.interactionEnabled ? ReadInput() : new fjRagdollFrogInput());
		if(frogData.interactionEnabled) fCharacter.GetCharacterInteraction().UpdateInteraction();
	}

	/// <summary>
	/// The left stick moves relative to the follow camera's heading; Action1 jumps, and in
	/// ragdoll asks to stand up.
	/// </summary>
	public virtual fjRagdollFrogInput ReadInput()
	{
		fjButtonControls controls = fjButtonControls.GetInstance();
		int playerNum = frogData.playerNum;
		fjRagdollFrogInput input = new fjRagdollFrogInput();
		Vector3 camForward = followCamera ? followCamera.transform.forward : fCharacter.transform.forward;
		camForward.y = 0;
		camForward = camForward.sqrMagnitude > 0 ? camForward.normalized : Vector3.forward;
		Vector3 camRight = Vector3.Cross(Vector3.up, camForward);
		input.camForward = camForward;
		input.stick = new Vector3(controls.GetAxis(playerNum, fjPlayAxis.LS_X), 0, controls.GetAxis(playerNum, fjPlayAxis.LS_Y));
		input.move = Vector3.ClampMagnitude(camForward * input.stick.z + camRight * input.stick.x, 1);
		input.lookInput = camForward;
		input.lookPos = fCharacter.transform.position + camForward * 10;
		input.strafe = controls.LeftBumper(playerNum);
		input.jump = controls.GetAction1(playerNum);
		input.jumpDown = controls.GetAction1Down(playerNum);
		input.exitRagdoll = input.jump;
		return input;
	}
}
