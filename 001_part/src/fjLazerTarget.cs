/*
 * Casts a ray along this object's forward direction, up to checkDistance on lazerLayers, and
 * stretches lazerMesh along local Z to the hit distance while placing lazerLight just off the
 * surface. Start casts once and then calls toggleOff, so the beam begins hidden at zero length
 * until a later LateUpdate with useLateUpdate, or another caller, casts again. toggleOn only shows
 * the light.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class fjLazerTarget : MonoBehaviour
{
    public LayerMask lazerLayers;
    public bool useLateUpdate;
    public float checkDistance = 300;
    protected Vector3 targetLocation;
    protected Vector3 targetNormal;
    public Transform lazerMesh;
    public Transform lazerLight;
    public float restLength = 1f;

    public fjLazerTarget()
    {
    }

    public virtual void Start()
    {
        this.SetTargetLocation();
        this.toggleOff();
    }

    public virtual void LateUpdate()
    {
        if (!this.useLateUpdate)
        {
            return;
        }
        this.SetTargetLocation();
    }

    public virtual void toggleOn()
    {
        this.lazerLight.gameObject.SetActive(true);
    }

    public virtual void toggleOff()
    {
        this.lazerLight.gameObject.SetActive(false);
        Vector3 meshScale = this.lazerMesh.localScale;
        meshScale.z = 0f;
        this.lazerMesh.localScale = meshScale;
    }

    public virtual void SetTargetLocation()
    {
        Ray ray = new Ray(this.transform.position, this.transform.forward);
        RaycastHit hit = new RaycastHit();
        bool didHit = Physics.Raycast(ray, out hit, this.checkDistance, this.lazerLayers);
        float distance = this.checkDistance;
        if (!didHit)
        {
            // On a miss the end point is at full range and the normal faces back toward the
            // emitter.
            this.targetLocation = this.transform.position + (this.transform.forward * this.checkDistance);
            this.targetNormal = -this.transform.forward;
        }
        else
        {
            distance = hit.distance;
            this.targetLocation = hit.point;
            this.targetNormal = hit.normal;
        }
        // The light sits 0.2 units off the surface, or 0.2 back toward the emitter on a miss.
        this.lazerLight.position = this.targetLocation + (this.targetNormal * 0.2f);
        // Example: restLength 1 and a hit at 12 units give a Z scale of 12; restLength 2 gives 6.
        float lengthScale = distance / this.restLength;
        Vector3 meshScale = this.lazerMesh.localScale;
        meshScale.z = lengthScale;
        this.lazerMesh.localScale = meshScale;
    }

    public virtual Vector3 GetPerpendicular()
    {
        // Zero on a miss, because the stored normal is then parallel to forward.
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
