/*
 * Aims thrown objects: the throw direction is the forward axis of the owning frog's follow camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

#pragma warning disable 436

[Serializable]
public class fjTargetController : MonoBehaviour {
    protected Transform cameraTransform;
    protected fjFrogData frogData;

    public virtual IEnumerator Start() {
        // Waits until the end of the first frame, then scans up the hierarchy if frogData is
        // unset; GetThrowVector needs this done first.
        yield return new WaitForEndOfFrame();
        if (!frogData)
            frogData = fjFrogData.ScanUpwardForFrogData(transform);
        cameraTransform = frogData.GetFollowCamera().transform;
    }

    public virtual Vector3 GetThrowVector() {
        return cameraTransform.forward;
    }

    public virtual void Update() {
    }

    public virtual void Main() {
    }
}
