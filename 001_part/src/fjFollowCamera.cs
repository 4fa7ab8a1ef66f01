/*
 * Drives an orbiting third-person camera around lookAtTransform for one frog player. StartFrog
 * must run first to find the fjAmazingFrogCamera, Camera and fjFrogData that the other methods use
 * without checks. Update flips the shoulder side, and LateUpdate, when useLateUpdate is on,
 * decides whether the camera renders and then calls calculateProjection. That method turns stick,
 * trigger and bumper input into yaw, pitch and distance, places the camera on the orbit, pulls it
 * in front of walls, and then lets the Oculus, replacement-transform and head-fixed modes
 * overwrite the pose, the later mode winning.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class fjFollowCamera : MonoBehaviour
{
    /// <summary>
    /// Orbit position for this frame; it is replaced by a wall-corrected point when a cast hits.
    /// </summary>
    private Vector3 targetPosition;
    public Transform lookAtTransform;
    protected float zoomFactor;
    public LayerMask cameraWallLayers;
    /// <summary>
    /// Reread from PlayerPrefs on every projection with interaction enabled, so a value set in the
    /// inspector does not last.
    /// </summary>
    public bool useInvert = true;
    /// <summary>
    /// Copied into viewUpRot and viewXRot by StartFrog; changing these later has no effect until
    /// StartFrog runs again.
    /// </summary>
    public float startUpRot = 55f;
    public float startTilt = 15;
    protected bool useRightShoulder = true;
    /// <summary>
    /// Yaw in degrees about world up, built up from right-stick X without wrapping.
    /// </summary>
    protected float viewUpRot = 55f;
    /// <summary>
    /// Pitch in degrees, clamped to -65..50 in free orbit and -89..89 while a trigger value is
    /// nonzero.
    /// </summary>
    protected float viewXRot;
    protected float viewDist = 10f;
    protected Vector3 viewVectorDefault = new Vector3(0, 0, 1);
    protected float xtraCamHeight;
    /// <summary>
    /// Eased toward the shoulder vector while the left bumper is held and back to zero otherwise,
    /// at 5 units a second.
    /// </summary>
    protected Vector3 cameraOffset = new Vector3(0, 0, 0);
    protected Vector3 trackPosition;
    protected Camera myCamera;
    public bool useLateUpdate;
    public fjFrogData frogData;
    /// <summary>
    /// Multiplies the computed view distance, so 2 doubles every orbit radius.
    /// </summary>
    public float scaleFactor = 1f;
    protected fjAmazingFrogCamera afCam;
    protected bool fixedToHead;
    protected bool replaceCameraTranform;
    protected Transform replaceTransform;
    /// <summary>
    /// While true, LateUpdate skips UpdateCamera and another component sets the pose; set by
    /// overrideCam and cleared by reset.
    /// </summary>
    public bool overriden;

    public fjFollowCamera()
    {
    }

    public virtual void StartFrog()
    {
        this.afCam = (fjAmazingFrogCamera) this.gameObject.GetComponent(typeof(fjAmazingFrogCamera));
        if (!this.afCam)
        {
            // Adding the component when it is missing means afCam is never null after StartFrog,
            // which Update and calculateProjection rely on.
            this.afCam = (fjAmazingFrogCamera) this.gameObject.AddComponent(typeof(fjAmazingFrogCamera));
        }
        if (!this.myCamera)
        {
            this.myCamera = (Camera) this.gameObject.GetComponent(typeof(Camera));
        }
        if (!this.frogData)
        {
            // Searched upward only when nothing was assigned in the inspector.
            this.frogData = fjFrogData.ScanUpwardForFrogData(this.transform);
        }
        if (this.frogData && this.frogData.useSunshine)
        {
            // SendMessage with its default options needs some component on this object to have
            // AddSunshine.
            this.gameObject.SendMessage("AddSunshine");
        }
        this.viewUpRot = this.startUpRot;
        this.viewXRot = this.startTilt;
    }

    public virtual void KillFrog()
    {
        // LateUpdate then returns at once, so the camera keeps its last pose and its last enabled
        // state.
        this.useLateUpdate = false;
    }

    public virtual void Update()
    {
        int playerNum = 1;
        bool interactionEnabled = true;
        if (this.frogData)
        {
            // Reports the Oculus state to frogData every frame, before the shoulder toggle is
            // read.
            this.frogData.SetIsWearingOculus(this.afCam.isOculusCam());
            playerNum = this.frogData.playerNum;
            interactionEnabled = this.frogData.interactionEnabled;
            if (interactionEnabled)
            {
                // The shoulder side flips once for each press reported by TopRightStickDown, read
                // once a frame.
                if (fjButtonControls.GetInstance().TopRightStickDown(playerNum))
                {
                    this.useRightShoulder = !this.useRightShoulder;
                }
            }
        }
    }

    public virtual void SetViewUpRot(float val)
    {
        this.viewUpRot = val;
    }

    public virtual void SetViewXRot(float val)
    {
        this.viewXRot = val;
    }

    public virtual void calculateProjection()
    {
        // Without a look target the camera is neither moved nor rotated.
        if (!this.lookAtTransform)
        {
            return;
        }
        int cameraReference = 1;
        int playerNum = 1;
        bool interactionEnabled = true;
        if (this.frogData)
        {
            cameraReference = this.frogData.cameraReference;
            playerNum = this.frogData.playerNum;
            interactionEnabled = this.frogData.interactionEnabled;
        }
        float zoom = 0;
        float leftX = 0;
        float leftY = 0;
        float rightX = 0;
        float rightY = 0;
        float trigger = 0;
        bool leftBumper = false;
        bool rightBumper = false;
        // With interaction disabled every input stays zero, so angles hold and the distance is 9
        // times scaleFactor.
        if (interactionEnabled)
        {
            leftX = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LeftStickX);
            leftY = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LeftStickY);
            rightX = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RightStickX);
            rightY = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RightStickY);
            trigger = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.Triggers);
            leftBumper = fjButtonControls.GetInstance().LeftBumper(playerNum);
            rightBumper = fjButtonControls.GetInstance().RightBumper(playerNum);
            // Zoom comes only from a trigger of at least 0.2 while the left bumper is held;
            // trigger 0.6 with the bumper gives zoom 0.6.
            if (!(trigger < 0.2f))
            {
                if (leftBumper)
                {
                    zoom = trigger;
                }
            }
            // Holding the bumper forces the aim mode used below: trigger 1 cuts the orbit distance
            // by 70% and widens the pitch range.
            if (leftBumper)
            {
                trigger = 1f;
            }
            this.useInvert = PlayerPrefs.GetInt("useInvert") == 1;
            if (this.useInvert)
            {
                rightY = -rightY;
            }
        }
        // A locked frog gets no zoom, so the shoulder offset and distance fall back to their
        // zoom-free values.
        if (this.frogData && this.frogData.IsLocked())
        {
            zoom = 0;
        }
        float zoomScale = 1 + (zoom * 0.5f);
        float heightScale = 30f;
        // Example: zoom 0 gives a 1.5 shoulder offset and zoom 1 gives 0.25, moving the aim camera
        // closer to the centre line.
        float shoulderOffset = 1.5f - (zoom * 1.25f);
        Vector3 ragdollUp = new Vector3(0, 0, 0);
        if (this.frogData && this.frogData.GetRagdoll().IsRagdoll())
        {
            ragdollUp = this.lookAtTransform.up;
        }
        // Oculus mode assumes frogData is set, and it turns camera blending off on every
        // projection.
        if (this.afCam.isOculusCam())
        {
            shoulderOffset = 0;
            this.frogData.useCameraBlend = false;
        }
        // The offset lies along the camera's current right axis; useRightShoulder only picks the
        // sign.
        Vector3 shoulderVector = !this.useRightShoulder ? (-shoulderOffset) * this.transform.right : shoulderOffset * this.transform.right;
        float lateralInput = leftX;
        bool canMove = true;
        bool locked = false;
        // Setting trigger to 0 after the bumper forced it to 1 means a locked frog always uses
        // free-orbit pitch limits and full distance, while cameraOffset still follows the bumper.
        if (this.frogData && this.frogData.IsLocked())
        {
            canMove = false;
            trigger = 0;
            locked = true;
        }
        if (!leftBumper)
        {
            // MoveTowards at 5 units a second takes 0.3 seconds to travel a full 1.5 shoulder
            // offset.
            this.cameraOffset = Vector3.MoveTowards(this.cameraOffset, new Vector3(0, 0, 0), 5f * Time.deltaTime);
        }
        else
        {
            this.cameraOffset = Vector3.MoveTowards(this.cameraOffset, shoulderVector, 5f * Time.deltaTime);
        }
        this.trackPosition = this.lookAtTransform.position + this.cameraOffset;
        this.viewVectorDefault = new Vector3(0, 0, 1);
        // Any nonzero trigger value, including the one forced by the bumper, selects the aim rates
        // and wider limits.
        if (trigger == 0)
        {
            this.viewXRot -= (50f * rightY) * Time.deltaTime;
            this.viewXRot = Mathf.Clamp(this.viewXRot, -65, 50);
        }
        else
        {
            // Pitch speed falls with zoom: 40 degrees a second at zoom 0, 30 at zoom 1.
            this.viewXRot -= ((40f - (zoom * 10f)) * rightY) * Time.deltaTime;
            this.viewXRot = Mathf.Clamp(this.viewXRot, -89, 89);
        }
        if (this.afCam.isOculusCam())
        {
            this.viewXRot = 0;
        }
        Vector3 viewVector = this.viewVectorDefault;
        Quaternion pitchRotation;
        Quaternion yawRotation;
        // Example: no input gives 9; bumper with trigger 0.6 gives zoom 0.6 and trigger 1, so (9 -
        // 3.9) * 0.3 = 1.53, before scaleFactor.
        this.viewDist = (9f - (zoom * 6.5f)) * (1 - (trigger * 0.7f));
        if (trigger != 0)
        {
            // Yaw turns at 100 degrees a second in free orbit, and at 80 down to 50 as zoom rises
            // in aim mode.
            this.viewUpRot += ((80 - (zoom * 30)) * rightX) * Time.deltaTime;
        }
        else
        {
            this.viewUpRot += (100 * rightX) * Time.deltaTime;
        }
        yawRotation = Quaternion.AngleAxis(this.viewUpRot, new Vector3(0, 1, 0));
        pitchRotation = Quaternion.AngleAxis(this.viewXRot, new Vector3(1, 0, 0));
        // Pitch is applied to the forward vector before yaw, so the tilt stays about the camera's
        // own side axis after turning.
        viewVector = pitchRotation * viewVector;
        viewVector = yawRotation * viewVector;
        this.viewDist *= this.scaleFactor;
        this.targetPosition = this.trackPosition + (viewVector * this.viewDist);
        LayerMask wallMask = this.cameraWallLayers;
        RaycastHit hit;
        // The direction and length run from the tracked point out to the orbit position, and the
        // wall checks use them.
        Vector3 viewDirection = (-this.trackPosition) + this.targetPosition;
        float viewLength = viewDirection.magnitude;
        viewDirection.Normalize();
        float wallBuffer = 0.35f;
        if (leftBumper)
        {
            // The cast starts 0.35 behind the tracked point; a hit beyond 0.7 leaves the camera
            // 0.35 off the surface, and a closer hit puts it 0.35 out from the tracked point.
            if (Physics.Raycast(this.trackPosition - (viewDirection * wallBuffer), viewDirection, out hit, viewLength, wallMask))
            {
                if (hit.distance > (wallBuffer * 2f))
                {
                    this.targetPosition = hit.point + (hit.normal * wallBuffer);
                }
                else
                {
                    this.targetPosition = this.trackPosition + (viewDirection * wallBuffer);
                }
            }
        }
        else
        {
            // Free orbit tries a 0.2-radius sphere first, so thin gaps don't let the camera
            // through, and uses a plain ray only when the sphere finds nothing.
            if (Physics.SphereCast(this.trackPosition - (viewDirection * wallBuffer), 0.2f, viewDirection, out hit, viewLength, wallMask))
            {
                if (hit.distance > (wallBuffer * 2f))
                {
                    this.targetPosition = hit.point + (hit.normal * wallBuffer);
                }
                else
                {
                    this.targetPosition = this.trackPosition + (viewDirection * wallBuffer);
                }
            }
            else
            {
                if (Physics.Raycast(this.trackPosition - (viewDirection * wallBuffer), viewDirection, out hit, viewLength, wallMask))
                {
                    if (hit.distance > (wallBuffer * 2f))
                    {
                        this.targetPosition = hit.point + (hit.normal * wallBuffer);
                    }
                    else
                    {
                        this.targetPosition = this.trackPosition + (viewDirection * wallBuffer);
                    }
                }
            }
        }
        float blend = 1;
        this.transform.position = this.targetPosition;
        float trackDistance = Vector3.Distance(this.trackPosition, this.targetPosition);
        float heightOffset = 0;
        // heightOffset is 0, so the clamp keeps 0 and LookAt aims exactly at trackPosition; scale
        // and xtraCamHeight have no effect.
        heightOffset = heightOffset >= -1 ? (heightOffset <= 1 ? heightOffset : 1) : -1;
        float scale = this.scaleFactor;
        Quaternion lookRotation = Quaternion.LookRotation((-this.transform.position) + this.trackPosition - (new Vector3(0, scale, 0) * heightOffset), new Vector3(0, 1, 0));
        this.transform.LookAt(this.trackPosition + (new Vector3(0, scale + this.xtraCamHeight, 0) * heightOffset), new Vector3(0, 1, 0));
        if (this.afCam.isOculusCam())
        {
            // In Oculus mode the camera sits at the ragdoll's eye centre and keeps the LookAt
            // rotation, unless the frog is held, when it takes the frog frame's rotation.
            this.transform.position = this.frogData.GetRagdoll().eyeCenter.position;
            if (this.frogData.GetRagdoll().IsHeld())
            {
                fjFrogPlacement frogFrame = this.frogData.GetRagdoll().GetFrogFrame();
                if (frogFrame)
                {
                    this.transform.rotation = frogFrame.transform.rotation;
                }
            }
        }
        // A replacement transform overrides the Oculus pose, and the head-fixed mode below
        // overrides both.
        if (this.replaceCameraTranform && this.replaceTransform)
        {
            this.transform.position = this.replaceTransform.position;
            this.transform.rotation = this.replaceTransform.rotation;
        }
        if (this.fixedToHead)
        {
            this.transform.position = this.frogData.GetRagdoll().eyeCenter.position;
            this.transform.rotation = this.frogData.GetRagdoll().eyeCenter.rotation;
        }
    }
    public virtual void SetScale(float _scale)
    {
        this.scaleFactor = _scale;
    }

    public virtual void ForceUpdate()
    {
        // Runs a projection at once, regardless of useLateUpdate and overriden.
        this.calculateProjection();
    }

    public virtual void SetCameraToTrans(Transform trans)
    {
        // Stays in force until RevertCamera; a destroyed or null transform makes the check fail
        // and the orbit pose stays.
        this.replaceCameraTranform = true;
        this.replaceTransform = trans;
    }

    public virtual void SetCameraToHead()
    {
        this.fixedToHead = true;
    }

    public virtual void RevertCamera()
    {
        // Clears both pose overrides together, so the orbit pose returns on the next projection.
        this.fixedToHead = false;
        this.replaceCameraTranform = false;
    }
    public virtual void SetForOculus()
    {
        // Turns off every Camera on this object and its children, myCamera included. LateUpdate
        // re-enables myCamera on its next pass with no movie camera and no override unless afCam
        // reports Oculus, so this lasts only in Oculus mode.
        Camera[] componentsInChildren = this.gameObject.GetComponentsInChildren<Camera>();
        for (int index = 0; index < componentsInChildren.Length; index++)
        {
            componentsInChildren[index].enabled = false;
        }
    }

    public virtual void overrideCam()
    {
        // fjOverrideCamera calls this when it takes control and calls reset when it gives control
        // back.
        this.overriden = true;
    }

    public virtual void reset()
    {
        this.overriden = false;
    }

    public virtual void LateUpdate()
    {
        if (!this.useLateUpdate)
        {
            return;
        }
        bool cameraEnabled = true;
        if (this.frogData)
        {
            // With frogData present, the frog's cameraEnabled flag decides; without it the camera
            // always renders.
            cameraEnabled = this.frogData.cameraEnabled;
            if (cameraEnabled)
            {
                // Called every frame while the camera is enabled, not only on the change.
                this.afCam.AwakenCamera();
            }
        }
        if (cameraEnabled)
        {
            // The movie camera and overrides only stop rendering. UpdateCamera still runs, so the
            // pose stays current for when rendering resumes, except while overrideCam holds: then
            // the overriding component sets the pose.
            if (fjCameraManager.GetInstance().IsUsingMovieCamera())
            {
                this.myCamera.enabled = false;
            }
            else
            {
                if (this.afCam.IsOverridden())
                {
                    this.myCamera.enabled = false;
                }
                else
                {
                    this.myCamera.enabled = true;
                }
			if(this.afCam.isOculusCam())
				this.myCamera.enabled = false;
			}
            if (!this.overriden)
                this.UpdateCamera();
        }
        else
        {
            // A disabled frog camera neither renders nor moves.
            this.myCamera.enabled = false;
        }
    }
    public virtual void UpdateCamera()
    {
        this.calculateProjection();
    }

}
