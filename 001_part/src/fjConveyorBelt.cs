/*
 * This belt variant pushes touching rigidbodies along its forward axis and scrolls its material
 * only while the shared physics freeze flag is off. A static list records which materials already
 * have a scrolling coroutine, so belts that share one material advance its offset once per frame
 * instead of once per belt. Start derives the scroll rate, copies settings from the object named
 * conveyorBeltController (read as a ConveyorBelt component), then starts the coroutine. OnDisable
 * stops the coroutine and clears the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class fjConveyorBelt : MonoBehaviour
{
    public float displaceFactor;

    private Vector2 displace;
    private Vector2 offset;
    private MeshFilter surface;
    public bool useCustomDirection;
    public Vector3 direction;
    public Material myMaterial;

    public float speed;
    public bool fromSurface;

    public bool useMassFactor;


    [NonSerialized]
    public static List<Material> materialList = new List<Material>();
    public static void resetList()
    {
        materialList = new List<Material>();
    }
    /// <summary>
    /// This checks and registers in one call. It returns false the first time a material is seen
    /// and adds it, and true afterwards, so only the first caller starts the scrolling.
    /// </summary>
    public static bool HasMaterialStarted(Material _mat)
    {
        bool hasStarted = false;

        foreach (Material matInList in materialList)
        {
            if (matInList == _mat)
                hasStarted = true;
        }

        if (!hasStarted)
            materialList.Add(_mat);

        return hasStarted;
    }


    public fjConveyorBelt()
    {
        displaceFactor = 0.05f;
        displace = new Vector2(0, 1);
        direction = new Vector3(0, 0, 1);
        speed = 5;
        cloneSettings = true;
        isTurning = false;
    }




    public bool cloneSettings;
    protected bool isTurning;

    public virtual void Awake()
    {
        resetList();
    }

    public virtual System.Collections.IEnumerator StartConveyorBelt()
    {
        // This guards against a second loop on the same instance; the loop ends when OnDisable
        // clears isTurning.
        if (isTurning)
            yield break;
        if (!myMaterial)
            yield break;

        isTurning = true;
        while (isTurning)
        {
            // While physics is frozen, the coroutine keeps yielding each frame but leaves the
            // offset unchanged, so scrolling resumes where it stopped.
            if (!BodyMovementManager.GetInstance().physicsFrozen)
            {
                offset = offset + Time.deltaTime * displace;
                myMaterial.mainTextureOffset = offset;
            }
            yield return null;
        }

    }

    public virtual void OnDisable()
    {
        isTurning = false;

        resetList();


    }
    public virtual void Start()
    {
        displace.y = displaceFactor * speed;
        if (myMaterial)
        {
            offset = myMaterial.mainTextureOffset;
        }
        if (cloneSettings)
        {
            GameObject g = GameObject.Find("conveyorBeltController");

            if (g)
            {

                ConveyorBelt c = (ConveyorBelt)g.GetComponent(typeof(ConveyorBelt));

                if (c)
                {
                    speed = c.speed;
                    fromSurface = c.fromSurface;
                    useMassFactor = c.useMassFactor;
                }
            }
        }

        if ((myMaterial) && (!HasMaterialStarted(myMaterial)))
            StartCoroutine(StartConveyorBelt());
    }

    public virtual void OnCollisionEnter(Collision col)
    {

        ApplyForce(col);
    }

    public virtual void OnCollisionStay(Collision col)
    {
        ApplyForce(col);
    }

    public virtual void ApplyForce(Collision col)
    {
        // No push at all is applied while the physics freeze flag is set.
        if (BodyMovementManager.GetInstance().physicsFrozen)
            return;

        foreach (ContactPoint contact in col.contacts)
        {
            if (col.rigidbody)
            {
                // The default direction here is forward, whereas ConveyorBelt defaults to right.
                Vector3 aForce = transform.forward;
                if (useCustomDirection)
                    aForce = direction;

                float factor = 1.0f;
                if (useMassFactor)
                    factor = col.rigidbody.mass;

                if (fromSurface)
                    col.rigidbody.AddForceAtPosition(aForce * speed * 10 * factor, contact.point);
                else
                    col.rigidbody.AddForce(aForce * speed * 10 * factor);
            }
        }

    }
}
