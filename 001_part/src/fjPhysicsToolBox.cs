/*
 * Applies explosion-style pushes to rigidbodies over time, spreading each push across physics
 * steps as coroutines on a single shared component. GetInstance finds or creates that component on
 * a named object. FixedUpdate keeps deltaPhysics at the latest step length, which every push
 * coroutine uses to scale and count down its force. Both explosion kinds first make nearby bodies
 * from fjFrogManager go limp, wait one fixed step, then collect each rigidbody once and start a
 * decaying push on it. The push coroutines pause while the physics freeze flag is set, and that
 * frozen time does not use up their duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class fjPhysicsToolBox : MonoBehaviour
{
    [NonSerialized]
    public static fjPhysicsToolBox instance;
    protected float deltaPhysics;

    public fjPhysicsToolBox()
    {
        // This is one 60 Hz step, used until FixedUpdate or GetInstance replaces it.
        deltaPhysics = 0.0166666675f;
    }

    public static fjPhysicsToolBox GetInstance()
    {
        // Unity's bool check also treats a destroyed instance as missing, so a destroyed instance
        // is looked up or created again.
        if (!instance)
        {
            GameObject o = GameObject.Find("_fjPhysicsToolBoxGameObject");
            if (o == null)
                o = new GameObject("_fjPhysicsToolBoxGameObject");

            instance = (fjPhysicsToolBox)o.GetComponent(typeof(fjPhysicsToolBox));
            if (!instance)
            {
                instance = (fjPhysicsToolBox)o.AddComponent(typeof(fjPhysicsToolBox));
                instance.deltaPhysics = Time.deltaTime;
            }
        }
        return instance;
    }

    public virtual void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step length.
        deltaPhysics = Time.deltaTime;
    }

    public virtual float GetDeltaPhysics()
    {
        return deltaPhysics;
    }

    public virtual void ImpactExplosion(Vector3 pos, Vector3 dir, float radius, float dist, float forceMuliplier, float duration, float upwardfact)
    {
        StartCoroutine(ImpactExplosion(pos, dir, radius, dist, forceMuliplier, duration, upwardfact, DefaultLayers()));
    }


    public virtual void ImpactExplosion(Vector3 pos, Vector3 dir, float radius, float dist, float forceMuliplier, float duration, float upwardfact, LayerMask layerMask, bool proxy)
    {
        StartCoroutine(ImpactExplosion(pos, dir, radius, dist, forceMuliplier, duration, upwardfact, layerMask));
    }

    public virtual IEnumerator ImpactExplosion(Vector3 pos, Vector3 dir, float radius, float dist, float forceMuliplier, float duration, float upwardfact, LayerMask layerMask)
    {
        // The limp range is twice the cast radius and the limp time is twice the push duration, so
        // bodies stay loose throughout the push.
        List<fjFrogData> frogs = fjFrogManager.GetInstance().GetBodiesInRange(pos, radius * 2f);

        foreach (fjFrogData frog in frogs)
        {
            frog.GoLimp(duration * 2f);
        }


        // The cast and the forces come one physics step after the bodies go limp.
        yield return new WaitForFixedUpdate();

        // The sweep starts at pos - dir and travels dist along dir, so the length of dir also sets
        // how far behind pos it begins.
        var hits = Physics.SphereCastAll(pos - dir, radius, dir, dist, layerMask);
        HashSet<Rigidbody> pushed = new HashSet<Rigidbody>();
        foreach (RaycastHit rayHit in hits)
        {
            Rigidbody rb = rayHit.rigidbody;
            if (!rb || !pushed.Add(rb))
            {
                continue;
            }
            if (!rb.isKinematic)
            {
                if (rb.IsSleeping())
                    rb.WakeUp();
                // The direction runs from the blast centre to the body's position and is lifted by
                // upwardfact before normalising, so a larger upwardfact tilts the push upward. The
                // push is applied at the hit point, which can also spin the body.
                Vector3 explosionVector = -pos + rb.position;
                float dFact = 1;

                explosionVector.y = explosionVector.y + upwardfact;
                explosionVector.Normalize();
                StartCoroutine(StartAddingForcePosition(rb, dFact * forceMuliplier, duration, explosionVector, rayHit.point));
            }
        }

    }


    public virtual LayerMask DefaultLayers()
    {
        return 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Ragdoll") | 1 << LayerMask.NameToLayer("Avatar") | 1 << LayerMask.NameToLayer("Building") | 1 << LayerMask.NameToLayer("BuildingDetailed") | 1 << LayerMask.NameToLayer("MovableSmall") | 1 << LayerMask.NameToLayer("MovableMedium") | 1 << LayerMask.NameToLayer("MovableLarge") | 1 << LayerMask.NameToLayer("Mechanics") | 1 << LayerMask.NameToLayer("ParticlePhysics") | 1 << LayerMask.NameToLayer("RagdollDeactivated") | 1 << LayerMask.NameToLayer("NoFlesh") | 1 << LayerMask.NameToLayer("alpha") | 1 << LayerMask.NameToLayer("beta") | 1 << LayerMask.NameToLayer("gamma");
    }

    public virtual void PointExplosion(Vector3 pos, float minRadius, float radius, float forceMuliplier, float duration, float upwardfact)
    {
        StartCoroutine(PointExplosion(pos, minRadius, radius, forceMuliplier, duration, upwardfact, DefaultLayers()));
    }

    public virtual IEnumerator PointExplosion(Vector3 pos, float minRadius, float radius, float forceMuliplier, float duration, float upwardfact, LayerMask layerMask)
    {
        List<fjFrogData> frogs = fjFrogManager.GetInstance().GetBodiesInRange(pos, radius);

        foreach (fjFrogData frog in frogs)
        {
            frog.GoLimp(duration * 2f);
        }

        yield return new WaitForFixedUpdate();


        // The query has no layer mask. Layers are filtered per rigidbody below, and a body with
        // several colliders is pushed once.
        Collider[] hitColliders = Physics.OverlapSphere(pos, radius + minRadius);
        HashSet<Rigidbody> pushed = new HashSet<Rigidbody>();
        foreach (Collider hitCol in hitColliders)
        {
            if (!hitCol)
            {
                continue;
            }
            Rigidbody rb = hitCol.attachedRigidbody;
            if (!rb || !pushed.Add(rb))
            {
                continue;
            }

            // For example, a body on layer 8 passes only if bit 1 << 8 = 256 is set in the mask.
            if (((1 << rb.gameObject.layer) & layerMask.value) == 0)
            {
                continue;
            }
            if (!rb.isKinematic)
            {
                if (rb.IsSleeping())
                    rb.WakeUp();
                Vector3 explosionVector = -pos + rb.position;
                float dist = explosionVector.magnitude;
                // The overlap can include bodies whose colliders reach into the sphere while their
                // position lies outside it; those bodies are skipped here.
                if (dist < radius + minRadius)
                {
                    float dFact = 1;

                    // Strength is full inside minRadius, then falls off along a sine curve to zero
                    // at radius + minRadius. For example, minRadius 1, radius 4 and distance 3
                    // give 90 × (4 − 2) / 4 = 45 degrees, so dFact ≈ 0.71.
                    if (dist > minRadius)
                        dFact = Mathf.Sin(90 * (radius - (dist - minRadius)) / radius * Mathf.Deg2Rad);

                    explosionVector.y = explosionVector.y + upwardfact;
                    explosionVector.Normalize();

                    StartAddingForceDecreasing(rb, dFact * forceMuliplier, duration, explosionVector);

                }
            }
        }

    }

    public virtual void StartAddingForceDecreasing(Rigidbody rb, float force, float duration, Vector3 throwDirection)
    {
        StartCoroutine(StartAddingForceDecreasing(rb, force, duration, throwDirection, false));
    }
    public virtual IEnumerator StartAddingForceDecreasing(Rigidbody rb, float force, float duration, Vector3 throwDirection, bool isSelf)
    {
        // aForce is multiplied by deltaPhysics on each step, so the push builds up over time
        // rather than arriving all at once. With isSelf, the direction is reread from the body's
        // forward axis on every step.
        Vector3 aForce = throwDirection * 500 * force;
        float totalCounts = duration;
        float counts = totalCounts;
        float passed = 0;
        // passed advances only while physics runs, so frozen time does not count toward
        // duration; a destroyed body ends the push.
        while (passed < (duration))
        {
            if (rb == null)
                yield break;

            if (!BodyMovementManager.GetInstance().physicsFrozen)
                if (rb != null)
                {
                    if (isSelf)
                    {
                        aForce = rb.transform.forward * 500 * force;
                    }

                    passed += deltaPhysics;

                    // This reduces to 2^(-10*passed/duration). Example: with a 1 s duration, 0.5
                    // after 0.1 s, about 0.03 after 0.5 s.
                    float fact = 1 - easeOutExpo(0, duration, passed / duration) / duration;

                    rb.AddForce(aForce * fact * deltaPhysics, ForceMode.Force);
                }
            yield return new WaitForFixedUpdate();

        }
    }

    float easeOutExpo(float start, float end, float value)
    {
        // With start 0, as both callers pass, this is end × (1 − 2^(−10·value)), where value is
        // the fraction of the duration that has elapsed.
        end -= start;
        return end * (-Mathf.Pow(2, -10 * value / 1) + 1) + start;
    }

    public virtual IEnumerator StartAddingForcePosition(Rigidbody rb, float force, float duration, Vector3 throwDirection, Vector3 hitPosition)
    {
        Vector3 aForce = throwDirection * 500 * force;
        float totalCounts = duration;
        float counts = totalCounts;
        // The hit point is stored in the body's local space and turned back into world space each
        // step, so the push stays on the same spot of the body as it moves and turns.
        Vector3 lPosition = rb.transform.InverseTransformPoint(hitPosition);
        float passed = 0;
        // A zero or negative duration ends the loop at once, before any force is applied.
        while (counts > 0)
        {
            if (rb == null)
                yield break;

            if (!BodyMovementManager.GetInstance().physicsFrozen)
                if (rb != null)
                {
                    passed += deltaPhysics;
                    counts -= deltaPhysics;

                    float fact = 1 - easeOutExpo(0, duration, passed / duration) / duration;


                    Vector3 pos = rb.transform.TransformPoint(lPosition);
                    rb.AddForceAtPosition(aForce * fact * deltaPhysics, pos);
                }
            yield return new WaitForFixedUpdate();

        }

    }

    public virtual IEnumerator StartAddingForce(Rigidbody rb, float force, float duration, Vector3 throwDirection)
    {
        Vector3 aForce = throwDirection * 500 * force;
        float totalCounts = duration;
        float counts = totalCounts;
        while (counts > 0)
        {
            if (rb == null)
                yield break;

            if (!BodyMovementManager.GetInstance().physicsFrozen)
                if (rb != null)
                {
                    // The linear falloff is taken before the decrement, so the first step uses
                    // full force. For example, a duration of 1 s with 0.02 s steps gives factors
                    // 1, 0.98, 0.96 … over about 50 steps.
                    float fact = counts / totalCounts;
                    counts -= deltaPhysics;
                    rb.AddForce(aForce * fact * deltaPhysics);
                }
            yield return new WaitForFixedUpdate();


        }

    }

    public virtual void Main()
    {
    }

}
