/*
 * Every hook has a neutral default here: it does nothing or returns zero, false, this object's own
 * position or its Animator. A subclass overrides only the hooks it animates. Start fills character
 * when it is unassigned, and StartFrog just runs Start again.
 */
using UnityEngine;

/// <summary>
/// Base of the character animation components (fjCharacterAnimationFrog): the character it
/// animates, the strafe and grounded flags, and the hooks the controller and ragdoll call.
/// </summary>
[System.Serializable]
public class fjCharacterAnimationBase : MonoBehaviour {

	public fjFrogControllerBase character;
	public bool isStrafing;
	public bool animationGrounded = true;
	/// <summary>
	/// The base never writes this; the frog subclass stores the animator's root motion here and
	/// compares against it in GetJumpAngleChange.
	/// </summary>
	protected Vector3 lastAnimatorDelta;

	public virtual void Start()
	{
		// GetComponentInParent also searches this object itself, so a controller on the same
		// object is found.
		if(!character) character = GetComponentInParent<fjFrogControllerBase>();
	}

	public virtual void StartFrog()
	{
		Start();
	}

	/// <summary>
	/// Signed yaw of a world direction relative to facing, positive to the right.
	/// </summary>
	public virtual float GetAngleFromForward(Vector3 worldDirection)
	{
		Vector3 local = transform.InverseTransformDirection(worldDirection);
		// Atan2(x, z) on the local direction: for example, straight right (1,0,0) gives 90, left
		// gives -90, and straight behind (0,0,-1) gives 180.
		return Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
	}

	public virtual void SetScale(float _scale) { }
	public virtual void SetIdle() { }
	public virtual float GetScaleOffsetCapsule() { return 0; }
	public virtual float GetAnimatedTime() { return 0; }
	public virtual void UpdateRagdoll(Transform _root) { }
	public virtual void EnterRagdoll() { }
	public virtual void ExitRagdoll() { }
	public virtual void SetFightRunTimeAnimationController(RuntimeAnimatorController rtc) { }
	public virtual Animator GetAnimator() { return GetComponent<Animator>(); }
	public virtual Vector3 GetPivotPoint() { return transform.position; }
	public virtual bool IsJumpAnimation() { return false; }
	public virtual void ResetController() { }
	public virtual void UpdateState(fjAnimState _state) { }
	public virtual void Relocate(Transform t) { }
	public virtual float GetJumpAngleChange() { return 0; }
	public virtual void StartJump() { }
	public virtual void SetLandStyle(int ls) { }
	public virtual void SetJumpStyle(int js) { }
	public virtual bool AnimationControlsMovement() { return false; }
	public virtual bool NavigationControlsMovement() { return false; }
	public virtual void UpdateStrafe() { }
	public virtual void OnAnimatorMove() { }
	public virtual void SetSoundPlayer(fjFrogSoundPlayer sp) { }
	public virtual void handleFootSteps() { }
	public virtual void playFootStep() { }
	public virtual void MakeStep(string theValue) { }
}
