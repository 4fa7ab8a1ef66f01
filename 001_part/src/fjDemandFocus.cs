/*
 * Points every fjAvatarFocusTarget in the scene at this object's transform. StartFocus runs when
 * asked, or one frame after start if focusOnStart is set. StartFocus and EndFocus each search the
 * whole scene on every call, so a target created after StartFocus is not redirected. EndFocus
 * releases targets by clearing their overrideFocus flag directly.
 */
using UnityEngine;
using Boo.Lang;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class fjDemandFocus : MonoBehaviour
{
    public bool focusOnStart;

    public fjDemandFocus()
    {
    }

    public virtual IEnumerator Start()
    {
        // Waiting until the end of the first frame lets the targets' own Start methods run before
        // StartOverride reaches them.
        yield return new WaitForEndOfFrame();
        if (this.focusOnStart)
        {
            this.StartFocus();
        }
    }

    public virtual void StartFocus()
    {
        fjAvatarFocusTarget[] targets = (fjAvatarFocusTarget[]) UnityEngine.Object.FindObjectsOfType(typeof(fjAvatarFocusTarget));
        int index = 0;
        int length = targets.Length;
        while (index < length)
        {
            targets[index].StartOverride(this.transform);
            index++;
        }
    }

    public virtual void EndFocus()
    {
        foreach (fjAvatarFocusTarget target in (fjAvatarFocusTarget[]) UnityEngine.Object.FindObjectsOfType(typeof(fjAvatarFocusTarget)))
        {
            target.overrideFocus = false;
        }
    }

    public virtual void Main()
    {
    }
}
