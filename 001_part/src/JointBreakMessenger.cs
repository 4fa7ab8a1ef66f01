using System;
using UnityEngine;

[System.Serializable]
public class JointBreakMessenger : MonoBehaviour
{
    public GameObject target;



    /// <summary>
    /// Forwards the break with its force, then removes itself so it relays only once.
    /// </summary>
    public virtual void OnJointBreak(float breakForce)
    {
        if (target != null)
            target.SendMessage("OnJointBreak", breakForce, SendMessageOptions.DontRequireReceiver);

        Destroy((JointBreakMessenger)gameObject.GetComponent(typeof(JointBreakMessenger)));

    }



    public virtual void Main()
    {
    }

}
