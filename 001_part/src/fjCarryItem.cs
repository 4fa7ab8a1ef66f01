/*
 * Binds a held item to a frog's body. The StartCarry coroutine caches the frog's parts, copies an
 * exo-skeleton definition onto the frog, and freezes the item's rigidbody. After one fixed update
 * it fires the activation callbacks and sets activated. From then on, FixedAiming drives the
 * rigidbody each physics tick toward an aim or hold point, or applies torque while the frog is a
 * ragdoll. That pass also sets canShoot, which UpdateCarriedItem clears. StopCarry shuts off the
 * cameras and fires the deactivation callbacks.
 */
using System;
using System.Collections;
using UnityEngine;

#pragma warning disable 108

[Serializable()]
public class fjCarryItem : MonoBehaviour
{
    public IEnumerator StartCarry(fjFrogData fd)
    {
        frogData = fd;
        character = frogData.GetCharacter();
        characterInteraction = character.GetCharacterInteraction();
        itemPlacement = gameObject.GetComponent(typeof(fjFrogItemPlacement)) as fjFrogItemPlacement;
        exoSkeleton = frogData.GetExoSkeleton();
        // The definition's fjExoSkeleton copies its settings onto the frog's own exo-skeleton.
        if (exoSkeletonDefinition)
        {
            fjExoSkeleton clone = exoSkeletonDefinition.GetComponent(typeof(fjExoSkeleton)) as fjExoSkeleton;
            clone.Clone(exoSkeleton);
        }
        playerNum = fd.playerNum;
        // Without a rigidbody the coroutine ends here, so activated stays false and no callbacks
        // run.
        if (rigidbody != null)
        {
            rigidbody.detectCollisions = false;
            rigidbody.mass = 1;
            rigidbody.angularDrag = 0.1f;
            rigidbody.isKinematic = true;
            // Callbacks fire one physics tick after the body is frozen.
            yield return new WaitForFixedUpdate();
            ActivateCallBacks();
            activated = true;
            yield break;
        }
    }
    public virtual void Start()
    {
        fjAmazingFrogCamera afc = gameObject.GetComponentInChildren(typeof(fjAmazingFrogCamera)) as fjAmazingFrogCamera;
        if (afc)
        {
            // Only an override camera enables the sight-camera handling; a movie camera instead
            // links the fjCameraMaker on this object.
            if (afc.cameraType == AmazingFrogCameraType.OVERRIDE_CAM)
                replaceCamera = afc;
            if (afc.cameraType == AmazingFrogCameraType.MOVIE_CAMERA)
                cameraMaker = gameObject.GetComponent(typeof(fjCameraMaker)) as fjCameraMaker;
        }
        if (replaceCamera != null)
        {
            hasSightCamera = true;
            replaceCamera.SetCameraEnabled(false);
        }
    }
    public virtual bool CanShoot()
    {
        // True only after activation and only if the latest aiming pass allowed shooting since
        // UpdateCarriedItem last cleared the flag.
        bool ready = activated;
        if (ready)
        {
            ready = canShoot;
        }
        return ready;
    }
    public virtual void RequestShootPosition(bool b)
    {
        forceShootPosition = b;
    }
    public virtual void StopCarry()
    {
        if (hasSightCamera)
            replaceCamera.StopOverrideCamera();
        if (cameraMaker)
            cameraMaker.DropCamera();
        DeActivateCallBacks();
        activated = false;
    }
    public virtual void FixedUpdate()
    {
        if (!activated)
        {
            return;
        }
        FixedAiming();
    }
    public virtual void EnterRagdoll()
    {
        fjScan.RemoveAllJoints(gameObject);
    }
    public virtual void UpdateCarriedItem()
    {
        if (!activated)
            return;
        // Cleared here and set again only by FixedAiming, so CanShoot depends on which of the two
        // ran last.
        canShoot = false;
        if (hasSightCamera)
        {
            float axis = 0;
            bool lb = false;
            bool rb = false;
            axis = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LeftTrigger);
            lb = fjButtonControls.GetInstance().LeftBumper(playerNum);
            rb = fjButtonControls.GetInstance().RightBumper(playerNum);
            // The sight view needs the left trigger past 0.3 and the left bumper held together.
            if (axis > 0.3f && lb != false)
            {
                replaceCamera.SetAsCameraOverride(frogData);
            }
            else
            {
                replaceCamera.StopOverrideCamera();
            }
        }
        // if locked, just lock to the limb
        if (frogData.IsLocked())
        {
            rigidbody.isKinematic = true;
            rigidbody.detectCollisions = false;
            // While locked, the item is frozen and snapped to the placement's lead limb instead of
            // being aimed.
            frogData.GetRagdoll().PlaceOnLimb(rigidbody, itemPlacement.leadLimb);
        }
    }
    public virtual void FixedAiming()
    {
        if (characterInteraction)
        {
            bool isRagDoll = frogData.GetRagdoll().IsRagdoll();
            Transform target = frogData.GetRagdoll().lookAtTarget;
            if (frogData.IsLocked())
            {
                rigidbody.isKinematic = true;
                rigidbody.detectCollisions = false;
            }
            else
            {
                // make sure its not kinematic when free!
                if (isRagDoll)
                {
                    rigidbody.isKinematic = false;
                    rigidbody.detectCollisions = true;
                }
                else
                {
                    rigidbody.isKinematic = false;
                    rigidbody.detectCollisions = true;
                }
                fjRagdollFrogInput cInput = character.GetInputState();
                bool targetState = false;
                Vector3 anAngleVector = -transform.position + target.position;
                float targetDist = anAngleVector.magnitude;
                anAngleVector = anAngleVector.normalized;
                Vector3 forwardVector = character.transform.forward;
                float ang = Vector3.Angle(forwardVector, anAngleVector);
                // Strafing or ragdoll counts as aiming and allows shooting.
                if (cInput.strafe || isRagDoll)
                {
                    targetState = true;
                    canShoot = true;
                }
                Vector3 deltaPos = new Vector3();
                Quaternion deltaRot = new Quaternion();
                if (isRagDoll)
                {
                    if (targetState)
                    {
                        Vector3 lookTowards = anAngleVector;
                        float angC = Vector3.Angle(transform.forward, lookTowards);
                        Vector3 rotforce = Vector3.Cross(transform.forward, lookTowards);
                        // Torque grows with the angle off target. Example: 90 degrees with a unit
                        // cross product and angleForce 4 gives 360.
                        rigidbody.AddTorque(rotforce * angC * angleForce);
                    }
                }
                else if (targetState)
                {
                    frogData.GetRagdoll().AimFactorTarget(1);
                    if (useAimDirection)
                        exoSkeleton.aimPosition.LookAt(target.position, new Vector3(0, 1, 0));
                    deltaPos = (-rigidbody.position + exoSkeleton.aimPosition.position);
                    // Being more than 2.5 units from the aim point knocks the frog into ragdoll
                    // and skips this tick.
                    if (deltaPos.magnitude > 2.5f)
                    {
                        Debug.Log("gun made you fall");
                        character.ConvertEnergyToRagdoll();
                        return;
                    }
                    // Example: 1.0 unit away with maxFrameMove 0.3 moves only 0.3 this tick.
                    if (deltaPos.magnitude > maxFrameMove)
                        deltaPos = deltaPos.normalized * maxFrameMove;
                    // Inverse(current) times the target is a local-space delta, so Move's current
                    // times delta lands on the target. RotateTowards caps each tick at rotSpeed
                    // times the step: 500 times 0.02 gives 10 degrees.
                    deltaRot = Quaternion.Inverse(transform.rotation) * Quaternion.RotateTowards(transform.rotation, exoSkeleton.aimPosition.rotation, rotSpeed * Time.deltaTime);
                    ang = Vector3.Angle(transform.forward, exoSkeleton.aimPosition.forward);
                    Move(rigidbody, deltaPos, deltaRot);
                }
                else
                {
                    frogData.GetRagdoll().AimFactorTarget(0);
                    Transform destination = null;
                    if (forceShootPosition)
                    {
                        // A shoot-position request points the aim point 100 units along the
                        // character's facing and allows shooting without strafing.
                        exoSkeleton.aimPosition.LookAt(exoSkeleton.aimPosition.position + forwardVector * 100, new Vector3(0, 1, 0));
                        destination = exoSkeleton.aimPosition;
                        canShoot = true;
                    }
                    else
                    {
                        destination = exoSkeleton.holdPosition;
                    }
                    deltaPos = (-rigidbody.position + destination.position);
                    if (deltaPos.magnitude > 2.5f)
                    {
                        Debug.Log("gun made you fall");
                        character.ConvertEnergyToRagdoll();
                        return;
                    }
                    if (deltaPos.magnitude > maxFrameMove)
                        deltaPos = deltaPos.normalized * maxFrameMove;
                    ang = Vector3.Angle(transform.forward, destination.forward);
                    deltaRot = Quaternion.Inverse(transform.rotation) * Quaternion.RotateTowards(transform.rotation, destination.rotation, rotSpeed * Time.deltaTime);
                    Move(rigidbody, deltaPos, deltaRot);
                }
            }
        }
    }
    // run in fixedupdate
    public virtual void Move(Rigidbody rb, Vector3 deltaPosition, Quaternion deltaRotation)
    {
        // A kinematic body is placed directly. A dynamic body gets a velocity that covers the
        // offset in one step, for example 0.3 / 0.02 = 15 units per second.
        if (rb.isKinematic)
        {
            rb.transform.rotation = rb.transform.rotation * deltaRotation;
            rb.transform.position = rb.transform.position + deltaPosition;
        }
        else
        {
            rb.rotation = rb.rotation * deltaRotation;
            rb.velocity = deltaPosition / Time.deltaTime;
        }
    }
    public virtual void OnCollisionEnter(Collision collisionInfo)
    {
        if (!activated) return;
        if (frogData.GetRagdoll().IsRagdoll())
            return;
        // Only the first contact is examined.
        ContactPoint cp = collisionInfo.contacts[0];
        float mag = collisionInfo.relativeVelocity.magnitude;
        float maxMag = 10;
        // Hitting something without a rigidbody needs a relative speed above 15 to topple the
        // frog; a rigidbody only needs above 10.
        if (cp.otherCollider.attachedRigidbody == null)
        {
            if (mag > 15)
                character.ConvertEnergyToRagdoll();
            return;
        }
        if (mag > maxMag)
            character.ConvertEnergyToRagdoll();
    }
    public virtual void DeActivateCallBacks()
    {
        foreach (object obj in deactivateCallbacks)
        {
            // Every entry is cast to Action<fjFrogData> and called with the current frog data; a
            // callback added twice runs twice.
            Action<fjFrogData> cb = (Action<fjFrogData>)obj;
            Debug.Log("call callback");
            cb(frogData);
        }
    }
    public virtual void ActivateCallBacks()
    {
        foreach (object obj in callbacks)
        {
            Action<fjFrogData> cb = (Action<fjFrogData>)obj;
            Debug.Log("call callback");
            cb(frogData);
        }
    }
    public virtual void AddDeactivateCallback(Action<fjFrogData> callback)
    {
        deactivateCallbacks.Add(callback);
    }
    public virtual void AddCallback(Action<fjFrogData> callback)
    {
        callbacks.Add(callback);
    }
    /// <summary>
    /// Removes from the activation list only; deactivation callbacks cannot be removed.
    /// </summary>
    public virtual void RemoveCallback(Action<fjFrogData> callback)
    {
        callbacks.Remove(callback);
    }
    private System.Collections.ArrayList callbacks = new System.Collections.ArrayList();
    private System.Collections.ArrayList deactivateCallbacks = new System.Collections.ArrayList();
    protected bool activated;
    protected fjFrogData frogData;
    protected fjCharacterRagdollFrog character;
    protected fjCharacterInteraction characterInteraction;
    /// <summary>
    /// Largest positional step per physics tick while aiming or holding.
    /// </summary>
    public float maxFrameMove = 0.3f;
    public float angleForce = 4.0f;
    /// <summary>
    /// Degrees per second the item may turn toward its target pose.
    /// </summary>
    public float rotSpeed = 500.0f;
    protected fjFrogItemPlacement itemPlacement;
    protected fjExoSkeleton exoSkeleton;
    public GameObject exoSkeletonDefinition;
    protected bool forceShootPosition;
    protected bool canShoot;
    public bool useAimDirection = true;
    protected fjAmazingFrogCamera replaceCamera;
    protected fjCameraMaker cameraMaker;
    protected bool hasSightCamera;
    protected int playerNum;
}
