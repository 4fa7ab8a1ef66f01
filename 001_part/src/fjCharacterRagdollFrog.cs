/*
 * Drives a frog body's movement each frame in one of two modes: UpdateState applies an input
 * supplied from outside, while UpdateNPC builds its own input from zombie targets or a
 * path-finding system. Both modes turn the body, check the ground, set friction and add air
 * forces. Both convert the frog to ragdoll when it is submerged or falls too long; in UpdateState
 * an air jump or too much steering while airborne also does it. Both then pass an fjAnimState
 * snapshot to the character animation. inputState is shared with Look, Jump, AirJump and
 * GetThrowVector, so those read whatever the last update stored; the physics, timing and tuning
 * members come from fjFrogControllerBase.
 */
using System;  // For [Serializable]
using UnityEngine;

[Serializable]
public class fjCharacterRagdollFrog : fjFrogControllerBase
{
    protected fjRagdollFrogInput inputState;
    protected fjAnimState animState;
    /// <summary>
    /// Time of the last ragdoll entry or stand-up attempt; UpdateNPC waits 4 s from it.
    /// </summary>
    protected float lastStand;
    /// <summary>
    /// Time the path target was last set or the path last refreshed; both are limited to once per 5
    /// s.
    /// </summary>
    protected float lastSetPath;
    /// <summary>
    /// True while the NPC pursues meat or a player, so that the path is refreshed once after the
    /// chase ends.
    /// </summary>
    protected bool chasingFrog;
    protected bool isWaiting = false;

    public fjCharacterRagdollFrog()
    {
        // Built here so that GetInputState never returns null before the first update.
        inputState = new fjRagdollFrogInput();
    }
	
    public override fjRagdollFrogInput GetInputState()
    {
        return inputState;
    }

    public override void FaceForward()
    {
        base.FaceForward(inputState.camForward);
    }
	
    public override void EnterRagdoll()
    {
        lastStand = Time.time;
        base.EnterRagdoll();
    }

    public override void UpdateNPC()
    {
        // The proximity check runs even for a killed frog.
        CheckPlayerProximity();
        if (frogData.HasBeenKilled()) { return; }
  
        if (ragdollController.IsRagdoll())
        {
            // A ragdoll entered at t=20 first tries to stand after t=24. A submerged frog stays
            // ragdolled, and the timer reset means it retries 4 s later.
            if (Time.time-lastStand <= 4f) return;
            if (!ragdollController.IsSubmerged())
                ragdollController.ExitRagdoll();
            lastStand = Time.time;
            return;
        }
        
        // A fresh input each frame, so movement from an earlier frame never carries over.
        inputState = new fjRagdollFrogInput();
        bool zombieMode = false;
        if (frogData.zombieEnabled)
        {
            Vector3 goal = new Vector3();
            GameObject[] meatObjects = GameObject.FindGameObjectsWithTag("Meat");
            // check for zombies
            float dist = frogData.scanDistance*frogData.scanDistance;
            for (int i = 0; i < meatObjects.Length; i++)
            {
                Vector3 targetPos = -frogData.GetLocation() + meatObjects[i].transform.position;
                float distance = targetPos.sqrMagnitude;
                if (distance >= dist) continue;
                goal = meatObjects[i].transform.position;
                zombieMode = true;
                dist = distance;
            }

            // Players are considered only when no meat is within range.
            if (!zombieMode)
            {
                TrackPlayer player = fjScan.GetNearestPlayer(ragdollController.rootLimb.transform,
                    frogData.scanDistance,180f);
                if (player.inRange)
                {
                    goal = player.target.position;
                    zombieMode = true;
                }
            }

            if (zombieMode)
            {
                if (pathFindingAvailable)
                {
                    // The target is set again at most every 5 s during a chase, and at once when a
                    // chase begins.
                    if (Time.time - lastSetPath > 5f || !chasingFrog)
                    {
                        pathFindingSystem.SetNewTarget(goal);
                        lastSetPath = Time.time;
                    }

                    Vector3 pathPos = pathFindingSystem.GetNextPosition(transform.position);
                    Vector3 m1 = -transform.position + pathPos;
                    Vector3 m2 = -transform.position + goal;
                    // The path's next point replaces the goal only when it is nearer than the goal
                    // itself.
                    if (m1.magnitude < m2.magnitude)
                        goal = pathPos;
                }

                chasingFrog = true;
                Vector3 toGoal = -transform.position + goal;
                // The vertical part is dropped, so the NPC steers only on the ground plane.
                toGoal = Vector3.Scale(toGoal, new Vector3(1, 0, 1));
                float moveScale = toGoal.magnitude;
                // The distance is clamped to [0.1, 1]: 0.05 becomes 0.1, 0.6 stays, 3 becomes 1.
                // It is then halved and scaled by chaseSpeed, so at chaseSpeed 2 a far goal gives
                // a move of length 1.
                moveScale = moveScale >= 0.1f ? moveScale <= 1f ? moveScale : 1f : 0.1f;
                inputState.move = toGoal.normalized * moveScale * 0.5f * frogData.chaseSpeed;
            }
            
        }

        if (pathFindingAvailable && !zombieMode)
        {
            // The first frame without a target, once 5 s have passed, refreshes the path and ends
            // the chase.
            if (Time.time - lastSetPath > 5f && chasingFrog)
            {
                pathFindingSystem.UpdatePath();
                lastSetPath = Time.time;
                chasingFrog = false;
            }

            if (pathFindingSystem.CheckValidPath())
                inputState.move = pathFindingSystem.GetMovement() * pathFindingSystem.GetSpeed() * 0.5f;
        }

        // NPCs never hold jump.
        isHoldingJump = false;
        turnAcceleration = Mathf.Lerp(turnAcceleration, 1f, 5f * Time.deltaTime);
        animState = new fjAnimState();
        forward = Mathf.Lerp(forward, inputState.move.magnitude, Time.deltaTime * forwardAcceleration);
        animState.forward = forward * forwardMlp;
        animState.move = inputState.move;
        animState.stick = inputState.stick;
        animState.yVelocity = 1f;
        LookNPC();
        GroundCheck();
        if (ragdollController.IsSubmerged())
        {
            ConvertEnergyToRagdoll();
            return;
        }

        // More than 1.5 s falling over 3 units of ground turns the frog to ragdoll.
        if (groundDistance > 3)
        {
            fallTime += Time.deltaTime;
            if (fallTime > 1.5f)
            {
                ConvertEnergyToRagdoll();
                return;
            }
        }
        else
            fallTime = 0;

        animState.onGround = onGround;
        animState.strafe = onGround ? inputState.strafe : false;

        // NPCs use half the airborne threshold here; UpdateState uses the full threshold.
        if (inputState.move == Vector3.zero && 
            (groundDistance < airborneThreshold*0.5f))
            HighFriction();
        else
            ZeroFriction();

        if (onGround)
        {
            ragdollController.SnapLegs();
            grounder.weight = 1f;
            animState.jump = false;
        }
        else
        {
            animState.jump = false;
            // airFade grows from 0 to 1 over 3 s, so the steering factor 1.3 − airFade is 1.3 at
            // take-off, 0.8 after 1.5 s and 0.3 from 3 s on. Gravity is applied seven-fold.
            float airFade = (Time.time - startAirTime) / 3f;
            airFade = airFade <= 1f ? airFade : 1f;
            rigidbody.rotation = rigidbody.rotation * characterAnimation.GetAnimator().deltaRotation;
			 
            rigidbody.AddForce(Physics.gravity * 7f +
                               inputState.move * forward * airSpeed * (1.3f - airFade) * rigidbody.mass);
        }

        if (animState != null)
        {
            animState.ragdoll = ragdollController.IsRagdoll();
            characterAnimation.UpdateState(animState);
        }
        
    }
    
    public override void UpdateState(fjRagdollFrogInput _inputState)
    {
        // A killed frog returns before storing the input, so inputState keeps the last input it
        // received while alive.
        if (frogData.HasBeenKilled()) { return; }
        inputState = _inputState;
        // The IK override pins the body, kinematic, to lockTarget and skips all movement logic.
        if (IKOverride)
        {
            rigidbody.rotation = lockTarget.transform.rotation;
            rigidbody.position = lockTarget.transform.position;
            characterAnimation.Relocate(lockTarget.transform);
            
            rigidbody.isKinematic = true;
            rigidbody.detectCollisions = true;
            bumper.Fix();
        }
        else
        {
            animState = new fjAnimState();
            animState.ragdoll = ragdollController.IsRagdoll();

            if (!animState.ragdoll)
            {
                isHoldingJump = inputState.jump;
                turnAcceleration = Mathf.Lerp(turnAcceleration, 1f, 5f * Time.deltaTime);
                forward = Mathf.Lerp(forward, inputState.move.magnitude, Time.deltaTime * forwardAcceleration);
                animState.forward = forward * forwardMlp;
                animState.move = inputState.move;
                animState.stick = inputState.stick;
                animState.yVelocity = 1f;
                
                
                Look();
                GroundCheck();
                if (ragdollController.IsSubmerged())
                {
                    Debug.Log("Submerge to ragdoll");
                    ConvertEnergyToRagdoll();
                    return;
                }

                if (groundDistance > 3)
                {
                    fallTime += Time.deltaTime;
                    if (fallTime > 1.5f)
                    {
                        Debug.Log("fall to ragdoll");
                        ConvertEnergyToRagdoll();
                        return;
                    }
                }
                else
                    fallTime = 0;
                animState.onGround = onGround;
                animState.strafe = onGround ? inputState.strafe : false;
				
                if (inputState.move == Vector3.zero && (groundDistance < airborneThreshold))
                    HighFriction();
                else
                    ZeroFriction();
                if (onGround)
                {
                    ragdollController.SnapLegs();
                    if (grounder)
                        grounder.weight = 1f;
                    animState.jump = Jump();
                    // Records the move input at the moment of a grounded jump.
                    jumpVector = inputState.move;
                }
                else
                {
                    // Forward animation is halved while airborne.
                    animState.forward *= 0.5f;
                    animState.jump = AirJump();
                    if (grounder)
                        grounder.weight = 1f;

                    if (characterAnimation.IsJumpAnimation())
                        ragdollController.FreeLegs();
                    accumulatedJumpForce += inputState.move.magnitude * Time.deltaTime;
                    float airFade = (Time.time - startAirTime) / 3f;
                    airFade = airFade <= 1f ? airFade : 1f;
                    rigidbody.rotation = rigidbody.rotation * characterAnimation.GetAnimator().deltaRotation;
                    // Mass is 80 − |move|·forward·airSpeed·(1.3 − airFade)·75, floored at 5. With
                    // 1, 1, 0.5 and 0 this gives 80 − 48.75 = 31.25, and the force on the next
                    // line then uses that mass.
                    rigidbody.mass = 80 - inputState.move.magnitude * forward * airSpeed * (1.3f - airFade) * 75 >= 5f
                        ? 80 - inputState.move.magnitude * forward * airSpeed * (1.3f - airFade) * 75
                        : 5f;
                    rigidbody.AddForce(Physics.gravity * 7f +
                                       inputState.move * forward * airSpeed * (1.3f - airFade) * rigidbody.mass);

                    // Grows by |move|·dt on each airborne frame, so at full stick about 0.3 s of
                    // steering in the air turns the frog to ragdoll.
                    if (accumulatedJumpForce > 0.3f)
                    {
                        ConvertEnergyToRagdoll();
                        return;
                    } 
                }
                characterAnimation.UpdateState(animState);
            }
            else
            {
                // In ragdoll the animation receives a state with only the ragdoll flag set, and
                // the input goes to the ragdoll controller.
                characterAnimation.UpdateState(animState);
                ragdollController.UpdateState(inputState);
            }
        }
    }
	
    public override Vector3 GetThrowVector(bool forceLook)
    {
        Vector3 v;
        // When strafing, throws follow the camera's forward, and the body optionally turns to face
        // it first when not ragdolled; otherwise the body's forward is used.
        if (inputState.strafe)
        {
            if (!frogData.GetRagdoll().IsRagdoll())
            {
                if (forceLook) FaceForward();
            }

            v = frogData.GetFollowCamera().transform.forward;
        }
        else
            v = transform.forward;
        return v;
    }

    public override Vector3 GetThrowVector() {
        return GetThrowVector(false);
    }
	
    public override bool Jump()
    {
        // Needs the jump input, a grounded animation, and the repeat delay passed since
        // lastAirTime; it resets the air-jump count and the wall flag.
        if (!inputState.jump) return false;
        if (!characterAnimation.animationGrounded) return false;
        if (Time.time < lastAirTime + advancedSettings.jumpRepeatDelayTime) return false;

        airJumps = 0;
        isOnWall = false;
        StartCoroutine(StartJump());
        return true;
    }

    public override bool AirJump()
    {
        // Off a wall, or whenever jumpStraightToRagdoll is set, the frog goes ragdoll, yet it
        // still counts and starts the jump unless airJumps has reached doubleJumpMax. A wall
        // contact without that flag jumps with no limit check.
        if (Time.time < jumpEndTime) return false;
        if (!inputState.jumpDown) return false;

        isOnWall = ragdollController.isContactingWall();
        if ((!isOnWall||jumpStraightToRagdoll))
        {
            soundPlayer.playFart(ragdollController.fartTransform);
            Debug.Log("airJump to ragdoll");
            ConvertEnergyToRagdoll();
            if (airJumps > doubleJumpMax-1)
                return false;
        }
        
        airJumps++;
        StartCoroutine(StartJump());
        return true;
    }
	
    public override void LookNPC()
    {
        // Head look is smoothed every frame, but the body turns only toward a non-zero move
        // direction.
        lookPosSmooth = Vector3.Lerp(lookPosSmooth, inputState.lookPos, Time.deltaTime * 
                                                                    advancedSettings.headLookResponseSpeed);
        bool canMove = inputState.move != Vector3.zero;
        if (!canMove)
            return;

        Vector3 v = inputState.move;
        float mlp = 1f;
        float turnAngle = GetAngleFromForward(v) * turnAcceleration * mlp;
        rigidbody.rotation = rigidbody.rotation *
                             Quaternion.AngleAxis(turnAngle * Time.deltaTime * advancedSettings.movingTurnSpeed, transform.up);
    }
	
    public override void Look()
    {
        lookPosSmooth = Vector3.Lerp(lookPosSmooth, inputState.lookPos, Time.deltaTime * 
                                                                    advancedSettings.headLookResponseSpeed);
        Vector3 inputDirection = (!inputState.strafe) 
            ? inputState.move 
            : inputState.lookInput;
        bool canMove = inputState.move!=Vector3.zero;
        Vector3 v = (!canMove) ? inputState.lookPos - rigidbody.position : inputDirection;
        v.Normalize();
        float mlp = 1f;
        // Strafing aims at the body's own forward, and while moving the turn rate drops to 0.3.
        if (inputState.strafe)
        { 
            if (canMove)
                mlp = 0.3f;
            v = transform.forward;
        }
        float turnAngle = GetAngleFromForward(v) * turnAcceleration * mlp;
        // Standing turns shrink as the angle grows: 90° gives a factor of 0.51 (45.9°) and 180°
        // gives 1.8°, before stationaryTurnSpeedMlp.
        if (!canMove)
            turnAngle *= (1.01f - Mathf.Abs(turnAngle) / 180f) * advancedSettings.stationaryTurnSpeedMlp;
        rigidbody.rotation = rigidbody.rotation *
                             Quaternion.AngleAxis(turnAngle * Time.deltaTime * advancedSettings.movingTurnSpeed, transform.up);
    }

    public override void EmptyHands()
    {
        // Passes straight to the interaction component.
        characterInteraction.EmptyHands();
    }
}

/// <summary>
/// A one-frame animation snapshot; both update paths build a new one each frame rather than reusing
/// it.
/// </summary>
[Serializable]
public class fjAnimState
{
    public float forward;
    public bool jump;
    public bool attack;
    public bool strafe;
    public bool onGround;
    public float yVelocity;
    public Vector3 move;
    public Vector3 stick;
    public bool ragdoll;
}
