/*
 * Drives the frog's Animator from each frame's fjAnimState. It picks the ragdoll, strafe or
 * grounded-run controller and writes turn, forward, strafe and jump parameters. When animation
 * controls movement, it passes root motion to character.Move in OnAnimatorMove. It also fires
 * footstep sounds from the "Footstep" curve. StartFrog must run first, since it assigns the
 * animator and the first lastForward used for turning. The controller flags set here
 * (animationEnabled, isStrafing, letAnimatorMove) decide through AnimationControlsMovement whether
 * root motion moves the character.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof (Animator))]
public class fjCharacterAnimationFrog : fjCharacterAnimationBase {

	public float turnSensitivity = 0.2f;
	public float turnSpeed = 5.0f;

	public float runCycleLegOffset = 0.2f;
	
	[Range( 0.1f, 3.0f)]
	public float animSpeedMultiplier = 1;
	
	private float airSpeed;
	public float minimumSpeed;
	
	
	private Animator animator;
	private Vector3 lastForward;
	
	public bool letAnimatorMove = true;
	
	
	public RuntimeAnimatorController ragdollController;
	public RuntimeAnimatorController groundedRunController;
	public RuntimeAnimatorController strafeController;
	protected RuntimeAnimatorController fightController;
	
	public Vector3 indeDeltaPosition = new Vector3( 0, 0, 0);
	public Quaternion indeDeltaRot = Quaternion.identity;
	
	protected float animationControlTime;
	public bool animationEnabled = true;
	
	
	public bool groundedAnimation;
	public float runSpeed;
	protected bool isFighting = false;
	
	public bool isNPC = false;
	public NavMeshAgent agent;
	
	protected float frogScale = 1.0f;
	
	protected float strafeSpeed = 1.0f;
	protected int currentAttackLevel;
	
	protected bool hasSounds;
	protected fjFrogSoundPlayer soundPlayer;
	protected float lastStep = 1.0f;
	protected bool isPlayingFootStep;
	
	public override void StartFrog()
	{
		animationControlTime = Time.time;
		animator = GetComponent< Animator >();
		base.Start();
		lastForward = transform.forward;
	}
	
	
	/// <summary>
	/// Scales the frog uniformly, then passes the same factor to every fjInvertScale child so each
	/// can counter it.
	/// </summary>
	public override void SetScale( float _scale)
	{
		frogScale = _scale;
		transform.localScale = new Vector3( frogScale, frogScale, frogScale);
		fjInvertScale[] invscale = gameObject.GetComponentsInChildren< fjInvertScale >();
		
		foreach( fjInvertScale ud in invscale){
			ud.InvertScale( frogScale);
		}
	}
	
	
	public override void SetIdle()
	{
		animator.SetBool( "OnGround", true);
		animator.SetFloat( "Turn", 0);
		animator.SetFloat( "Forward", 0);
		
		animator.SetFloat( "MovementX", 0);
		animator.SetFloat( "MovementZ", 0);
		
		// Jump -1 is the not-jumping value, the same one UpdateState writes when state.jump is
		// false.
		animator.SetFloat( "Jump", -1);
	}
	
	public override float GetScaleOffsetCapsule()
	{
		return animator.GetFloat( "ScaleOffsetCapsule");
	}
	
	public override float GetAnimatedTime()
	{
		// Seconds since StartFrog or the last ExitRagdoll.
		return Time.time - animationControlTime;
	}
	
	
	public override void UpdateRagdoll( Transform _root)
	{
		animator.rootPosition = _root.position;
	}
	
	
	
	public override void EnterRagdoll()
	{
		// Clearing this makes AnimationControlsMovement false, so OnAnimatorMove stops moving the
		// character until ExitRagdoll.
		animationEnabled = false;
		animator.runtimeAnimatorController = ragdollController;
	}
	
	public override void ExitRagdoll()
	{
		animationEnabled = true;
		animationControlTime = Time.time;
		animator.runtimeAnimatorController = groundedRunController;
		
		animator.SetBool( "OnGround", true);
		animator.SetFloat( "Jump", 0);
		animator.SetInteger( "JumpStyle", FrogHop.none);
		animator.SetInteger( "LandStyle", 0);
		
		// SetIdle runs last, so Jump ends at -1, overriding the 0 set above.
		SetIdle();
	}
	
	public override void SetFightRunTimeAnimationController( RuntimeAnimatorController rtc)
	{
		fightController = rtc;
	}
	
	public override Animator  GetAnimator()
	{
		if( !animator){
			animator = GetComponent< Animator >();
		}
		return animator;
	}
	
	public override Vector3 GetPivotPoint()
	{
		return animator.pivotPosition;
	}
	
	
	public override bool IsJumpAnimation()
	{
		return animator.GetCurrentAnimatorStateInfo( 0).IsName( "Jumping");
	}

	public override void ResetController(){
		if(!isStrafing) animator.runtimeAnimatorController = groundedRunController;
		if(isStrafing) animator.runtimeAnimatorController = strafeController;
	}
	
	public override void UpdateState ( fjAnimState _state)
	{
		// A zero frame time is skipped because the turn rate below divides by Time.deltaTime.
		if(Time.deltaTime == 0) return;
		fjAnimState state = _state;
		

		// Ragdoll wins; during an attack the current controller is left alone; otherwise strafe
		// and grounded run are swapped to match state.strafe.
		if(state.ragdoll){
			if(animator.runtimeAnimatorController != ragdollController)
				animator.runtimeAnimatorController = ragdollController;
		}else if(!state.attack){

			if(isStrafing && !state.strafe){
				animator.runtimeAnimatorController = groundedRunController;
			}
			
			if(!isStrafing && state.strafe){
				animator.runtimeAnimatorController = strafeController;
			}
			isStrafing = state.strafe;
			
			
			if(isStrafing){
				if(animator.runtimeAnimatorController != strafeController)
					animator.runtimeAnimatorController = strafeController;
			}else{
				if(animator.runtimeAnimatorController != groundedRunController)
					animator.runtimeAnimatorController = groundedRunController;
			}
			
		}
		
		// global 
		animationGrounded = animator.GetCurrentAnimatorStateInfo( 0).IsName( "Grounded") || isStrafing || isFighting;
		groundedAnimation = state.onGround;
		
		animator.SetBool( "OnGround", state.onGround);
		
		// Turn comes from how far the facing moved since last frame, so it follows rotation
		// already applied rather than the stick.
		float turn = -GetAngleFromForward( lastForward);
		float markerforward;
		if( !letAnimatorMove)
		{
			//idle hack
			state.forward = ( state.forward >= minimumSpeed) ? state.forward : minimumSpeed;
			// Forward is floored at minimumSpeed, and the character is pushed 0.08 units per unit
			// of forward each frame.
			indeDeltaPosition = transform.forward * state.forward * 0.08f;
			markerforward = -GetAngleFromForward( state.move);
			markerforward *= turnSensitivity * 0.002f;
			indeDeltaRot = Quaternion.AngleAxis( markerforward, new Vector3( 0, 1, 0));
		}
		
		turn *= turnSensitivity * 0.01f;
		// Example: turnSensitivity 0.2 and a 5 degree change at 60 fps give 5 × 0.002 / 0.0167 ≈
		// 0.6 in magnitude; larger rates clamp to ±1.
		turn = Mathf.Clamp( ( turn / Time.deltaTime), -1.0f, 1.0f);
		
		
		if (letAnimatorMove) {
			
			if(isStrafing){
				strafeSpeed = character.strafeSpeed;
				
				float sx = state.stick.x * strafeSpeed * 2.5f;
				float sy = state.stick.z * strafeSpeed * 2.5f;
				Vector2 sv =  new Vector2(sx,sy);
				float mag = sv.magnitude;
				// The dot with (0,1) is the cosine to straight ahead; above 0.78 (within about 39
				// degrees) the strafe snaps to pure forward or back, otherwise to pure sideways,
				// keeping magnitude. Example: stick (0.5,1) at strafeSpeed 1 gives (1.25,2.5), dot
				// 0.89, so it becomes (0, 2.8).
				float dot = Vector2.Dot(sv.normalized,new Vector2(0,1.0f));
				
				if(dot >= 0){
					if(dot > 0.78f){
						sv.x = 0;
						sv = sv.normalized * mag;
					}else{
						sv.y = 0;
						sv = sv.normalized * mag;
					}
				}else{
					if(dot < -0.78f){
						sv.x = 0;
						sv = sv.normalized * mag;
					}else{
						sv.y = 0;
						sv = sv.normalized * mag;
					}
					
				}
				animator.SetFloat( "MovementX", sv.x);
				animator.SetFloat( "MovementZ", sv.y);
				
				
				
				runSpeed = state.stick.magnitude / 2.0f * strafeSpeed;
				// Stick magnitude is never negative, so in effect runSpeed runs from 0 to
				// strafeSpeed.
				runSpeed = runSpeed <= strafeSpeed ? (runSpeed >= -strafeSpeed ? runSpeed : -strafeSpeed) : strafeSpeed;
				// While strafing, the character's move comes from here at 5.75 × runSpeed units
				// per second along state.move, not from root motion.
				indeDeltaPosition = state.move * runSpeed * Time.deltaTime * 5.75f;
				
				indeDeltaRot = Quaternion.identity;
			}else{
				// Turn eases toward the new rate at turnSpeed per second instead of jumping,
				// smoothing the turn blend.
				animator.SetFloat( "Turn", Mathf.Lerp( animator.GetFloat( "Turn"), turn, Time.deltaTime * turnSpeed));
				animator.SetFloat( "Forward", state.forward);
				runSpeed = state.forward;
			}
			
			if( state.jump) animator.SetFloat( "Jump", 1.0f);
			else animator.SetFloat( "Jump", -1.0f);
		} else {
			animator.SetFloat( "Forward", state.forward);
			runSpeed = state.forward;
		}
		
		handleFootSteps();
		
		lastForward = transform.forward;
		
		// The speed multiplier applies only when grounded and moving forward; every other case
		// plays at normal speed.
		if( state.onGround && ( state.forward > 0)) animator.speed = animSpeedMultiplier;
		else animator.speed = 1;
	}
	
	
	public override void Relocate( Transform t)
	{
		animator.rootRotation = t.rotation;
		animator.rootPosition = t.position;
		
		animator.SetFloat( "Turn", 0.0f);
		animator.SetFloat( "Forward", 0.0f);
	}
	
	public override float GetJumpAngleChange()
	{
		// Root motion of 0.1 or less counts as no change; otherwise it is the angle between this
		// frame's root delta and the last one OnAnimatorMove recorded.
		return ( animator.deltaPosition.magnitude <= 0.1f) ? 0 : Vector3.Angle( animator.deltaPosition, lastAnimatorDelta);
	}
	
	
	public override void StartJump()
	{
	}

	public override void SetLandStyle(int ls){
		animator.SetInteger("LandStyle",ls);
	}
	
	
	public override void SetJumpStyle(int js)
	{
		animator.SetInteger("JumpStyle",js);
	}
	
	
	
	public override bool AnimationControlsMovement()
	{
		// Root motion moves the character only outside ragdoll, on the ground, with
		// letAnimatorMove set and not strafing.
		return animationEnabled && groundedAnimation && letAnimatorMove && !isStrafing;
	}
	
	public override bool NavigationControlsMovement()
	{
		return isNPC;
	}
	
	
	public override void UpdateStrafe()
	{
		Quaternion deltaRot = animator.deltaRotation;
		if(isStrafing) deltaRot = Quaternion.identity;
	}
	
	public override void OnAnimatorMove()
	{
		Quaternion deltaRot = new Quaternion();
		if( AnimationControlsMovement()) {
			lastAnimatorDelta = animator.deltaPosition;
			deltaRot = animator.deltaRotation;
			if(isStrafing) deltaRot = Quaternion.identity;
			character.Move( animator.deltaPosition, deltaRot);
		} else if( NavigationControlsMovement()) {
		}
	}
	
	
	public override void SetSoundPlayer( fjFrogSoundPlayer sp)
	{
		soundPlayer = sp;
		// soundPlayer may be null; hasSounds records whether one was given.
		hasSounds = ( soundPlayer != null);
	}
	
	/// <summary>
	/// Hysteresis on the absolute "Footstep" value: one sound per rise above 0.2; it must fall
	/// below 0.2 again before the next sound.
	/// </summary>
	public override void handleFootSteps()
	{
		float st = animator.GetFloat( "Footstep");
		if( st < 0) st = -st;
		
		if(!isPlayingFootStep){
			if(st > 0.2f){
				isPlayingFootStep = true;
				playFootStep();
			}
		}else{
			if(st < 0.2f)
				isPlayingFootStep = false;
		}
	}
	
	public override void playFootStep()
	{
		if( !soundPlayer) return;
		// Value passed to footStep: runSpeed 1 gives 0.25; from runSpeed 2 upward it stays at 0.5.
		float mod = runSpeed * 0.5f;
		soundPlayer.footStep( (mod <= 1) ? (mod * 0.5f) : 0.5f);
		lastStep = Time.time;
	}
	
	public override void MakeStep( string theValue)
	{
	}
}
