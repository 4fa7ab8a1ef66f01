/*
 * Keeps a flare 3000 units from a given camera, opposite to its parent's forward direction, which
 * is read once in Start so later parent turns are ignored.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class fjFlarePosition : MonoBehaviour
{
    protected Vector3 myDirection;

    public fjFlarePosition()
    {
    }

    public virtual void Start()
    {
        this.myDirection = -this.transform.parent.forward;
    }

    public virtual void UpdatePosition(Transform targetCamera)
    {
        this.transform.position = targetCamera.position + (this.myDirection * 3000);
    }

    public virtual void Main()
    {
    }
}
