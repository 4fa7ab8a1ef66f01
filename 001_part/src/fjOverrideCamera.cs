/*
 * Lets this object take over a frog player's follow camera while that player controls it.
 * ActivatePlayerControl takes a Hashtable with frog and placement entries, gets the frog's
 * fjFollowCamera, marks it overridden so its own projection stops, and sets isControlled. Update
 * then copies this transform onto that camera each frame. LateUpdate records the pose while the
 * linked ship flies and afterwards pulls this object back from the impact point.
 * DeactivatePlayerControl clears isControlled and resets the follow camera. Update and LateUpdate
 * do nothing until ActivatePlayerControl has run.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using UnityScript.Lang;
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class fjOverrideCamera : MonoBehaviour
{
    public bool isControlled;
    protected fjFollowCamera followCamera;
    public fjSpaceShipControl ship;
    /// <summary>
    /// Pose saved on each frame while the ship is in flight; after that the rotation is reused.
    /// </summary>
    protected Vector3 lastKnownLocation;
    protected Quaternion lastKnownRotation;
    protected Transform focusTransform;
    public bool useOculus;
    public LayerMask cameraLayers;
    public int playerNum;

    public fjOverrideCamera()
    {
    }

    public virtual void Start()
    {
    }
    public virtual void Update()
    {
        if (!this.isControlled)
        {
            return;
        }
        if (!this.useOculus)
        {
            float leftX = 0;
            float leftY = 0;
            float rightX = 0;
            float rightY = 0;
            float secondTrigger = 0;
            float trigger = 0;
            leftX = fjButtonControls.GetInstance().GetAxis(this.playerNum, fjPlayAxis.LeftStickX);
            leftY = -fjButtonControls.GetInstance().GetAxis(this.playerNum, fjPlayAxis.LeftStickY);
            rightX = fjButtonControls.GetInstance().GetAxis(this.playerNum, fjPlayAxis.RightStickX);
            rightY = fjButtonControls.GetInstance().GetAxis(this.playerNum, fjPlayAxis.RightStickY);
            trigger = -fjButtonControls.GetInstance().GetAxis(this.playerNum, fjPlayAxis.Triggers);
            secondTrigger = fjButtonControls.GetInstance().GetAxis(this.playerNum, fjPlayAxis.Triggers2);
            // The pose is reset from this transform every frame, so the look-around below never
            // builds up.
            this.followCamera.transform.rotation = this.transform.rotation;
            // The camera sits 0.2 units below this object along its own up axis.
            this.followCamera.transform.position = this.transform.position - (this.transform.up * 0.2f);
            if (fjButtonControls.GetInstance().LeftBumper(this.playerNum))
            {
                // The angles are absolute rather than per second: right stick Y at 0.5 tilts 30
                // degrees, and letting go recentres at once.
                this.followCamera.transform.RotateAround(this.transform.position - (this.transform.up * 0.05f), this.transform.right, rightY * 60f);
                this.followCamera.transform.RotateAround(this.transform.position - (this.transform.up * 0.05f), this.transform.up, rightX * 40f);
            }
        }
        else
        {
            // Oculus copies the exact pose with no offset or look-around.
            this.followCamera.transform.position = this.transform.position;
            this.followCamera.transform.rotation = this.transform.rotation;
        }
    }

    public virtual void LateUpdate()
    {
        if (!this.isControlled)
        {
            return;
        }
        if (!this.ship)
        {
            return;
        }
        if (this.ship.inFlight)
        {
            this.lastKnownLocation = this.transform.position;
            this.lastKnownRotation = this.transform.rotation;
        }
        else
        {
            // Progress reaches 1 five seconds after deathTime; at 2.5 seconds it is 0.5, a
            // pull-back of 500 units.
            float progress = (Time.time - this.ship.deathTime) / 5f;
            // Moves this object under the ship's parent before it is placed by hand.
            this.transform.parent = this.ship.transform.parent;
            progress = progress <= 1 ? progress : 1;
            // Rotation is frozen at the last in-flight value, and the pull-back runs along its
            // reverse forward.
            this.transform.rotation = this.lastKnownRotation;
            this.transform.position = this.ship.impactpoint + ((-this.transform.forward) * progress * 1000f);
            Ray ray = new Ray(this.ship.impactpoint, -this.transform.forward);
            RaycastHit hit = new RaycastHit();
            // A surface closer than the current pull distance stops the camera 10 units off it; at
            // progress 0.5 a hit at 300 units wins over 500.
            if (Physics.Raycast(ray, out hit, 1500f, this.cameraLayers))
            {
                if (hit.distance < (progress * 1000f))
                {
                    this.transform.position = hit.point + (hit.normal * 10f);
                }
            }
            // Turns to face the ship, keeping this object's own up axis.
            this.transform.LookAt(this.ship.transform.position, this.transform.up);
        }
        if (this.useOculus)
        {
            // focusTransform is set in ActivatePlayerControl, so Oculus mode needs that call
            // first.
            this.focusTransform.position = this.transform.position;
            this.focusTransform.rotation = this.transform.rotation;
        }
    }

    public virtual void ActivatePlayerControl(Hashtable _data)
    {
        Debug.Log("Activate clothes controls");
        object frogValue;
        object placementValue;
        frogValue = _data["frog"];
        if (!(frogValue is fjFrogData))
        {
            // Values that are not already fjFrogData are converted by the Boo runtime before the
            // cast.
            frogValue = (fjFrogData) RuntimeServices.Coerce(frogValue, typeof(fjFrogData));
        }
        fjFrogData frogData = (fjFrogData) frogValue;
        if (this.useOculus)
        {
            // Oculus turns the frog's own camera off; otherwise it is switched on so it can render
            // the copied pose.
            frogData.DeactivateCamera();
        }
        else
        {
            frogData.ActivateCamera();
        }
        this.followCamera = frogData.GetFollowCamera();
        // This stops fjFollowCamera's LateUpdate projection until reset is called in
        // DeactivatePlayerControl.
        this.followCamera.overrideCam();
        this.focusTransform = frogData.frog.cameraFocus.transform;
        placementValue = _data["placement"];
        if (!(placementValue is fjFrogPlacement))
        {
            placementValue = (fjFrogPlacement) RuntimeServices.Coerce(placementValue, typeof(fjFrogPlacement));
        }
        fjFrogPlacement placement = (fjFrogPlacement) placementValue;
        this.isControlled = true;
        // The frog's player number replaces any inspector value and chooses which controller
        // Update reads.
        this.playerNum = frogData.playerNum;
    }

    public virtual void DeactivatePlayerControl(Hashtable _data)
    {
        object frogValue;
        object placementValue;
        frogValue = _data["frog"];
        if (!(frogValue is fjFrogData))
        {
            frogValue = (fjFrogData) RuntimeServices.Coerce(frogValue, typeof(fjFrogData));
        }
        fjFrogData frogData = (fjFrogData) frogValue;
        placementValue = _data["placement"];
        if (!(placementValue is fjFrogPlacement))
        {
            placementValue = (fjFrogPlacement) RuntimeServices.Coerce(placementValue, typeof(fjFrogPlacement));
        }
        fjFrogPlacement placement = (fjFrogPlacement) placementValue;
        this.isControlled = false;
        // followCamera comes from ActivatePlayerControl, which must have run first.
        this.followCamera.reset();
    }

    public virtual void Main()
    {
    }
}
