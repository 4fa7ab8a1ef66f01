using UnityEngine;
using System.Collections;

/// <summary>
/// Feels ahead of the frog's hands. Each hand update sphere-casts forward from its shoulder; a
/// surface found within reach becomes that hand's touch, and the hand's IK target on the
/// fjRagdollController (lastRHandTargetPosition / lastLHandTargetPosition) is put on it, facing
/// into the surface. A steep touched surface is a wall the frog can jump off (wallNormal). While
/// the frog carries an item in its bumper (TargetDynamicObject) the cast widens to the item's size
/// and only the item is touched, so the hands rest on it.
/// </summary>
[System.Serializable]
public class fjFrogHandScanner : MonoBehaviour
{
	//layers the hands can touch
	public LayerMask touchLayers = -1;

	//radius of each hand's sphere cast when nothing is carried, at frog scale 1
	public float sphereCastRadius = 0.15f;

	//how far in front of the shoulder a hand reaches, at frog scale 1
	public float reach = 0.75f;

	//steepest surface (angle between its normal and up) that still counts as floor, not wall
	public float maxFloorAngle = 60.0f;

	//normal of the wall last touched, read by the ragdoll controller for wall jumps
	public Vector3 wallNormal = Vector3.zero;

	protected fjFrogData frogData;
	protected float castRadius = -1;			//widened radius while an item is carried; -1 uses sphereCastRadius
	protected Rigidbody targetObject;
	protected float targetSize;

	protected Collider rightTouch;
	protected Collider leftTouch;
	protected Vector3 rightNormal;
	protected Vector3 leftNormal;
	protected bool rightChanged = false;
	protected bool leftChanged = false;
	protected bool inRagdoll = false;

	#region hands
	public virtual void UpdateRightHandScanner()
	{
		fjRagdollController ragdoll = GetRagdoll();
		Transform target = ragdoll ? ragdoll.lastRHandTargetPosition : null;
		Collider previous = rightTouch;
		rightTouch = ScanHand(ragdoll ? ragdoll.rightArmLimbs : null, 1.0f, target, out rightNormal);
		rightChanged = rightTouch != null && rightTouch != previous;
	}

	public virtual void UpdateLeftHandScanner()
	{
		fjRagdollController ragdoll = GetRagdoll();
		Transform target = ragdoll ? ragdoll.lastLHandTargetPosition : null;
		Collider previous = leftTouch;
		leftTouch = ScanHand(ragdoll ? ragdoll.leftArmLimbs : null, -1.0f, target, out leftNormal);
		leftChanged = leftTouch != null && leftTouch != previous;
	}

	public virtual bool RightHandHasTouch()
	{
		return rightTouch != null;
	}

	public virtual bool LeftHandHasTouch()
	{
		return leftTouch != null;
	}

	//true on the update a hand found a new surface, so the hand moves there at once
	public virtual bool RightHandChanged()
	{
		return rightChanged;
	}

	public virtual bool LeftHandChanged()
	{
		return leftChanged;
	}

	public virtual void ReleaseRightHand()
	{
		rightTouch = null;
		rightChanged = false;
	}

	public virtual void ReleaseLeftHand()
	{
		leftTouch = null;
		leftChanged = false;
	}

	/// <summary>
	/// True while a hand touches a steep surface; wallNormal is then that surface's normal
	/// (the right hand's if both touch one).
	/// </summary>
	public virtual bool IsContactingWall()
	{
		if(rightTouch != null && IsWall(rightNormal))
		{
			wallNormal = rightNormal;
			return true;
		}
		if(leftTouch != null && IsWall(leftNormal))
		{
			wallNormal = leftNormal;
			return true;
		}
		return false;
	}
	#endregion

	#region carried objects
	/// <summary>
	/// The frog holds rb in its bumper: the hand casts widen to half its size (objectSize is its
	/// width), reach past its near side, and touch only it. The mass is not needed here.
	/// </summary>
	public virtual void TargetDynamicObject(Rigidbody rb, float objectSize, float mass)
	{
		targetObject = rb;
		targetSize = objectSize;
		castRadius = Mathf.Max(sphereCastRadius, objectSize * 0.5f);
		// The hands move to the new object at once.
		ReleaseRightHand();
		ReleaseLeftHand();
	}

	public virtual void ReleaseFromObject()
	{
		// Hands resting on the released object let go of it.
		if(targetObject)
		{
			if(rightTouch && rightTouch.attachedRigidbody == targetObject) ReleaseRightHand();
			if(leftTouch && leftTouch.attachedRigidbody == targetObject) ReleaseLeftHand();
		}
		targetObject = null;
		targetSize = 0;
		ResetSphereCastRadius();
	}

	public virtual void ResetSphereCastRadius()
	{
		castRadius = -1;
	}
	#endregion

	#region ragdoll
	//a ragdoll has no hand contacts; they are dropped and not scanned until it stands up
	public virtual void EnterRagdoll()
	{
		inRagdoll = true;
		ReleaseRightHand();
		ReleaseLeftHand();
		wallNormal = Vector3.zero;
	}

	public virtual void ExitRagdoll()
	{
		inRagdoll = false;
		ReleaseRightHand();
		ReleaseLeftHand();
		wallNormal = Vector3.zero;
	}
	#endregion

	#region scanning
	protected virtual fjFrogData GetFrogData()
	{
		if(!frogData) frogData = fjFrogData.ScanUpwardForFrogData(transform);
		return frogData;
	}

	protected virtual fjRagdollController GetRagdoll()
	{
		fjFrogData fd = GetFrogData();
		if(!fd || !fd.frog) return null;
		return fd.GetRagdoll();
	}

	protected virtual bool IsWall(Vector3 normal)
	{
		return Vector3.Angle(normal, Vector3.up) > maxFloorAngle;
	}

	/// <summary>
	/// Casts from the hand's shoulder (the first limb of the arm, or beside the scanner on the given
	/// side) along the frog's forward. The nearest surface that is not part of this frog is the
	/// touch, and the hand target is placed on it; no surface gives null.
	/// </summary>
	protected virtual Collider ScanHand(fjRagdollLimbUnit[] arm, float side, Transform handTarget, out Vector3 normal)
	{
		normal = Vector3.zero;
		if(inRagdoll) return null;

		float scale = Mathf.Abs(transform.lossyScale.y);
		Vector3 forward = transform.forward;
		Vector3 origin = transform.position + transform.right * (0.25f * scale * side);
		if(arm != null && arm.Length > 0 && arm[0]) origin = arm[0].transform.position;

		float radius = (castRadius > 0 ? castRadius : sphereCastRadius) * scale;
		float distance = (reach + targetSize * 0.5f) * scale;
		// The cast starts one radius behind the shoulder, so a surface at the shoulder is still found.
		Vector3 start = origin - forward * radius;

		RaycastHit[] hits = Physics.SphereCastAll(start, radius, forward, distance + radius, touchLayers);

		RaycastHit best = new RaycastHit();
		bool found = false;
		foreach(RaycastHit hit in hits)
		{
			if(hit.collider == null || hit.collider.isTrigger) continue;
			if(targetObject)
			{
				if(hit.collider.attachedRigidbody != targetObject) continue;
			}
			else if(IsPartOfFrog(hit.collider)) continue;

			if(!found || hit.distance < best.distance)
			{
				best = hit;
				found = true;
			}
		}

		if(!found) return null;

		normal = best.normal;
		if(handTarget)
		{
			handTarget.position = best.point;
			// The palm faces into the surface.
			Vector3 up = Mathf.Abs(Vector3.Dot(best.normal, Vector3.up)) > 0.99f ? forward : Vector3.up;
			handTarget.rotation = Quaternion.LookRotation(-best.normal, up);
		}
		return best.collider;
	}

	protected virtual bool IsPartOfFrog(Collider col)
	{
		fjFrogData fd = GetFrogData();
		if(fd && col.transform.IsChildOf(fd.transform)) return true;
		return false;
	}
	#endregion
}
