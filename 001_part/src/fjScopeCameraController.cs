/*
 * Switches a player's view to the scope camera held in an fjAmazingFrogCamera while the player
 * controls this object. ActivatePlayerControl passes the frog's data to SetAsCameraOverride.
 * DeactivatePlayerControl stops the override and starts the placement's ReleaseHold coroutine.
 * Both return at once when the useOculus preference is 1, so nothing changes in that mode.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using UnityScript.Lang;
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class fjScopeCameraController : MonoBehaviour
{
    public fjAmazingFrogCamera replaceCam;
    public bool isControlled;

    public fjScopeCameraController()
    {
    }

    public virtual void Start()
    {
        if (!this.replaceCam)
        {
            // Looked up on this object only when nothing was assigned in the inspector.
            this.replaceCam = (fjAmazingFrogCamera) this.gameObject.GetComponent(typeof(fjAmazingFrogCamera));
        }
        // The scope camera starts disabled and renders only after ActivatePlayerControl's
        // ActivateScope sets it as an override.
        this.replaceCam.SetCameraEnabled(false);
    }

    public virtual void Update()
    {
        if (this.isControlled)
        {
        }
    }

    public virtual void ActivateScope(fjFrogData frogData)
    {
        this.replaceCam.SetAsCameraOverride(frogData);
    }

    public virtual void ActivatePlayerControl(Hashtable _data)
    {
        if (PlayerPrefs.GetInt("useOculus", 0) == 1)
        {
            return;
        }
        // A direct cast, unlike the coercion in DeactivatePlayerControl, so the frog entry must
        // already be an fjFrogData.
        this.ActivateScope((fjFrogData) _data["frog"]);
        this.isControlled = true;
    }

    public virtual void DeactivatePlayerControl(Hashtable _data)
    {
        if (PlayerPrefs.GetInt("useOculus", 0) == 1)
        {
            return;
        }
        object frogValue;
        object placementValue;
        frogValue = _data["frog"];
        if (!(frogValue is fjFrogData))
        {
            frogValue = (fjFrogData) RuntimeServices.Coerce(frogValue, typeof(fjFrogData));
        }
        fjFrogData frogData = (fjFrogData) frogValue;
        this.replaceCam.StopOverrideCamera();
        placementValue = _data["placement"];
        if (!(placementValue is fjFrogPlacement))
        {
            placementValue = (fjFrogPlacement) RuntimeServices.Coerce(placementValue, typeof(fjFrogPlacement));
        }
        fjFrogPlacement placement = (fjFrogPlacement) placementValue;
        // The coroutine runs on this component, so by Unity's rules it stops if this object is
        // disabled or destroyed.
        this.StartCoroutine(placement.ReleaseHold());
        this.isControlled = false;
    }

    public virtual void Main()
    {
    }
}
