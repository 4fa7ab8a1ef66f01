/*
 * Keeps the object under tempParent with gravity off on all child rigidbodies until its height
 * drops below minY. Then it sets the joint's break thresholds to zero, restores the original
 * parent and gravity, and does this only once.
 */
using System;
using UnityEngine;

[Serializable]
public class fjDetacthJointOnLocY : MonoBehaviour
{
	public Joint breakableJoint;

	public float minY;

	protected Transform origionalParent;

	public Transform tempParent;

	protected bool released;

	public virtual void Start()
	{
		origionalParent = base.transform.parent;
		base.transform.parent = tempParent;
		Rigidbody[] bodies = base.gameObject.GetComponentsInChildren<Rigidbody>();
		int i = 0;
		int count = bodies.Length;
		for (; i < count; i++)
		{
			Rigidbody rigidbody = bodies[i];
			rigidbody.useGravity = false;
		}
	}

	public virtual void Update()
	{
		if (released)
		{
			return;
		}
		if (!(base.transform.position.y >= minY))
		{
			breakableJoint.breakForce = 0f;
			breakableJoint.breakTorque = 0f;
			base.transform.parent = origionalParent;
			Rigidbody[] bodies = base.gameObject.GetComponentsInChildren<Rigidbody>();
			int i = 0;
			int count = bodies.Length;
			for (; i < count; i++)
			{
				Rigidbody rigidbody = bodies[i];
				rigidbody.useGravity = true;
			}
			released = true;
		}
	}
}
