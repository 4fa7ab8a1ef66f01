/*
 * Pushes rigidbodies that touch this object and scrolls a material's texture so it looks like a
 * moving belt. One instance can be marked as the controller: Awake renames its object so that
 * other belts can find it by that name in Start and copy its speed, fromSurface and useMassFactor
 * when cloneSettings is on. Collision callbacks feed ApplyForce on every physics step while a
 * contact lasts, and Update advances the texture offset each frame.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ConveyorBelt : MonoBehaviour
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
    public bool isMaterialController;

    public bool useMassFactor;

    public ConveyorBelt()
    {
        displaceFactor = 0.05f;
        displace = new Vector2(0, 1);

        direction = new Vector3(0, 0, 1);
        speed = 5;
        cloneSettings = true;

    }

    public bool cloneSettings;




    public virtual void Awake()
    {

        if (isMaterialController)
        {
            gameObject.name = "conveyorBeltController";
        }
    }





    public virtual void Start()
    {
        // This is the scroll rate in UV units per second. With the defaults it is 0.05 × 5 = 0.25
        // along the texture's y axis. It is computed before cloning, so a speed copied from the
        // controller below does not change it.
        displace.y = displaceFactor * speed;
        if (myMaterial)
        {
            offset = myMaterial.mainTextureOffset;
        }

        if (isMaterialController)
        {
            // The controller keeps its own settings and skips the copy, but it still scrolls its
            // material in Update.
            return;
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
        Vector3 aForce;
        float factor;
        // Force is added once per contact point, so a body touching at four points gets four times
        // the push. With speed 5 and no mass factor, each contact adds 50 along the chosen
        // direction.
        foreach (ContactPoint contact in col.contacts)
        {
            if (col.rigidbody)
            {
                aForce = transform.right;

                if (useCustomDirection)
                    aForce = direction;

                factor = 1.0f;
                if (useMassFactor)
                    factor = col.rigidbody.mass;

                if (fromSurface)
                    col.rigidbody.AddForceAtPosition(aForce * speed * 10 * factor, contact.point);
                else
                    col.rigidbody.AddForce(aForce * speed * 10 * factor);
            }
        }

    }


    public virtual void Update()
    {

        if (myMaterial)
        {
            // animate materials offset
            offset = offset + Time.deltaTime * displace;
            myMaterial.mainTextureOffset = offset;
        }
    }

}
