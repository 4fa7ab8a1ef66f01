/*
 * Finds where this object is aiming by sphere-casting along its forward direction on shootLayers,
 * up to checkDistance, and stores the hit point and normal for the getters. The cast runs once in
 * Start and, when useLateUpdate is set, in every LateUpdate. Callers may rerun it with their own
 * radius.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class fjSeekAimLocation : MonoBehaviour
{
    public LayerMask shootLayers;
    public bool useLateUpdate;
    public float checkDistance = 300;
    protected Vector3 targetLocation;
    protected Vector3 targetNormal;

    public fjSeekAimLocation()
    {
    }

    public virtual void Start()
    {
        this.SetTargetLocation();
    }

    public virtual void LateUpdate()
    {
        if (!this.useLateUpdate)
        {
            return;
        }
        this.SetTargetLocation();
    }

    public virtual void SetTargetLocation()
    {
        // The default radius is 0.1.
        this.SetTargetLocation(0.1f);
    }

    public virtual void SetTargetLocation(float rad)
    {
        // Starting rad behind the object puts the sphere's front at the object's position; the
        // range still counts from that earlier point.
        Ray ray = new Ray(this.transform.position - (this.transform.forward * rad), this.transform.forward);
        RaycastHit hit = new RaycastHit();
        if (!Physics.SphereCast(ray, rad, out hit, this.checkDistance, this.shootLayers))
        {
            this.targetLocation = this.transform.position + (this.transform.forward * this.checkDistance);
            // On a miss the normal faces back toward the object, so GetPerpendicular returns zero.
            this.targetNormal = -this.transform.forward;
        }
        else
        {
            this.targetLocation = hit.point;
            this.targetNormal = hit.normal;
        }
    }

    public virtual Vector3 GetPerpendicular()
    {
        return Vector3.Cross(this.transform.forward, this.targetNormal);
    }

    public virtual Vector3 GetTargetPosition()
    {
        return this.targetLocation;
    }

    public virtual Vector3 GetTargetNormal()
    {
        return this.targetNormal;
    }

    public virtual void Main()
    {
    }
}
