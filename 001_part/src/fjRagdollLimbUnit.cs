using UnityEngine;
using System.Collections;

/// <summary>
/// One limb of a frog's ragdoll: a rigidbody with its colliders (and the joint to its parent limb)
/// under the fjRagdollController. Outside ragdoll the limb is kinematic and follows its bone of the
/// animated skeleton (Resolve), blending from the pose recorded by MarkLimb; in ragdoll physics
/// moves it and Reverse hands its pose back to the bone.
/// </summary>
[System.Serializable]
public class fjRagdollLimbUnit : MonoBehaviour
{
	//bone of the animated skeleton this limb follows, matched against fjFrogLimbPlacer.boneId
	public HumanBodyBones boneId = HumanBodyBones.Hips;

	//the animated bone itself; when empty it is looked up on the ragdoll's animator by boneId
	public Transform bone;

	//mass used while the limb is made light (SetLightMass)
	public float lightMass = 0.1f;

	//hits on a falling ragdoll above this speed cost steering
	public float hitSpeed = 3.0f;

	protected fjRagdollController ragdollController;
	protected fjFrogData frogData;
	protected Vector3 markedPosition;
	protected Quaternion markedRotation = Quaternion.identity;
	protected bool isMarked = false;
	protected float origionalMass = 1.0f;
	protected bool hasOrigionalMass = false;
	protected GameObject waterSurface;
	protected bool waterChecked = false;

	public virtual void SetRagdollController(fjRagdollController rc)
	{
		ragdollController = rc;
		// The frog data is taken from the new controller on the next request.
		frogData = null;
	}

	public virtual fjFrogData GetFrogData()
	{
		if(!frogData)
		{
			if(ragdollController && ragdollController.frogData) frogData = ragdollController.frogData;
			else frogData = fjFrogData.ScanUpwardForFrogData(transform);
		}
		return frogData;
	}

	public virtual bool IsPlayer()
	{
		fjFrogData fd = GetFrogData();
		return fd != null && !fd.isNPC;
	}

	/// <summary>
	/// The body that stands for the whole ragdoll (its root limb), so that grabbing any limb takes
	/// the whole frog. Without a controller it is this limb's own body.
	/// </summary>
	public virtual Rigidbody GetParentBody()
	{
		if(ragdollController && ragdollController.rootLimb) return ragdollController.GetParentBody();
		return rigidbody;
	}

	public virtual void ReleaseFromCarry(fjCharacterRagdollFrog targetFrog)
	{
		// The whole ragdoll was carried, so the whole ragdoll is released.
		if(ragdollController) ragdollController.ReleaseFromCarry(targetFrog);
		else
		{
			SetKinematic(false);
			if(targetFrog)
			{
				targetFrog.SetCollisionWithFrogStatus(rigidbody, true);
				targetFrog.frogData.GetRagdoll().SetCollisionWithRagdollStatus(rigidbody, true);
			}
		}
	}

	public virtual void SetSoundPlayer(fjFrogSoundPlayer sp)
	{
	}

	public virtual Transform GetBoneTransform()
	{
		// The animator sits on the ragdoll's animation parent (the one fjRagdollController.GetAnimator
		// returns once started).
		if(!bone && ragdollController && ragdollController.animationParent)
		{
			Animator animator = ragdollController.animationParent.GetComponent<Animator>();
			if(animator) bone = animator.GetBoneTransform(boneId);
		}
		// A limb without a bone stands for itself, so placements fall back to the limb.
		return bone ? bone : transform;
	}

	#region pose
	public virtual void MarkLimb()
	{
		markedPosition = transform.position;
		markedRotation = transform.rotation;
		isMarked = true;
	}

	public virtual void Resolve()
	{
		Resolve(1.0f);
	}

	/// <summary>
	/// Moves the limb from the pose recorded by MarkLimb toward its bone: 0 keeps the recorded pose,
	/// 1 (or more) puts the limb on the bone. With nothing recorded the limb goes straight to the bone.
	/// </summary>
	public virtual void Resolve(float weight)
	{
		Transform b = GetBoneTransform();
		if(b == transform) return;

		float w = Mathf.Clamp01(weight);
		if(!isMarked) w = 1.0f;

		transform.position = Vector3.Lerp(markedPosition, b.position, w);
		transform.rotation = Quaternion.Slerp(markedRotation, b.rotation, w);
	}

	/// <summary>
	/// The reverse of Resolve: the bone takes the limb's pose, so the animated skeleton starts from
	/// where the ragdoll lies.
	/// </summary>
	public virtual void Reverse()
	{
		Transform b = GetBoneTransform();
		if(b == transform) return;

		b.position = transform.position;
		b.rotation = transform.rotation;
	}
	#endregion

	#region physics state
	public virtual void SetKinematic(bool b)
	{
		Rigidbody rb = rigidbody;
		if(!rb) return;
		// A body made kinematic keeps no motion to carry into the next ragdoll.
		if(b && !rb.isKinematic)
		{
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
		}
		rb.isKinematic = b;
	}

	public virtual void UseGravity(bool b)
	{
		if(rigidbody) rigidbody.useGravity = b;
	}

	public virtual void SetLimbCollisions(bool b)
	{
		// Only the solid colliders of this limb's own body; triggers and child limbs are left alone.
		foreach(Collider col in gameObject.GetComponentsInChildren<Collider>())
		{
			if(col.isTrigger) continue;
			if(col.attachedRigidbody != rigidbody) continue;
			col.enabled = b;
		}
	}

	public virtual void SetLightMass()
	{
		if(!rigidbody) return;
		if(!hasOrigionalMass)
		{
			origionalMass = rigidbody.mass;
			hasOrigionalMass = true;
		}
		rigidbody.mass = lightMass;
	}

	public virtual void SetOrigionalMass()
	{
		if(!rigidbody || !hasOrigionalMass) return;
		rigidbody.mass = origionalMass;
	}

	/// <summary>
	/// Called before the ragdoll root takes the new scale. The limb's colliders follow the root's
	/// scale; its joints are re-attached so their anchors are taken again at the new size.
	/// </summary>
	public virtual void SetScale(float _scale)
	{
		foreach(Joint j in gameObject.GetComponents<Joint>())
		{
			j.connectedBody = j.connectedBody;
		}
	}

	/// <summary>
	/// Frees the limb from anything it was fixed to by a FixedJoint (the ragdoll's own joints are
	/// character joints and stay).
	/// </summary>
	public virtual void UnFixBody()
	{
		foreach(FixedJoint fj in gameObject.GetComponents<FixedJoint>())
		{
			Destroy(fj);
		}
	}
	#endregion

	#region forces
	public virtual void AddForce(Vector3 force)
	{
		Rigidbody rb = rigidbody;
		if(!rb || rb.isKinematic) return;
		if(rb.IsSleeping()) rb.WakeUp();
		rb.AddForce(force);
	}

	public virtual void SetVelocity(Vector3 vel)
	{
		Rigidbody rb = rigidbody;
		if(!rb || rb.isKinematic) return;
		rb.velocity = vel;
	}

	//an impact: a push that dies away quickly
	public virtual void StartAddingImpactForce(float f, float t, Vector3 dir)
	{
		if(!rigidbody) return;
		fjPhysicsToolBox.GetInstance().StartAddingForceDecreasing(rigidbody, f, t, dir);
	}

	//a steady push that falls off evenly over t seconds
	public virtual void StartAddingForce(float f, float t, Vector3 dir)
	{
		if(!rigidbody) return;
		StartCoroutine(fjPhysicsToolBox.GetInstance().StartAddingForce(rigidbody, f, t, dir));
	}
	#endregion

	#region visibility and death
	public virtual void HideLimb()
	{
		SetRenderers(false);
	}

	public virtual void ShowLimb()
	{
		SetRenderers(true);
	}

	protected virtual void SetRenderers(bool b)
	{
		// Renderers belong to the nearest limb above them, so a limb does not switch its children.
		foreach(Renderer r in gameObject.GetComponentsInChildren<Renderer>())
		{
			if(r.GetComponentInParent<fjRagdollLimbUnit>() == this) r.enabled = b;
		}
	}

	/// <summary>
	/// The frog comes apart: the limb's joints are removed and it falls as a loose piece with its
	/// collisions on.
	/// </summary>
	public virtual void KillLimb()
	{
		foreach(Joint j in gameObject.GetComponents<Joint>())
		{
			Destroy(j);
		}
		SetLimbCollisions(true);
		if(rigidbody)
		{
			rigidbody.isKinematic = false;
			rigidbody.useGravity = true;
			rigidbody.WakeUp();
		}
	}
	#endregion

	public virtual bool IsSubmerged()
	{
		// A floating limb knows it is in the water; otherwise the scene's water surface is compared.
		fjBuoyancy buoyancy = gameObject.GetComponent<fjBuoyancy>();
		if(buoyancy) return buoyancy.isFloating;

		if(!waterChecked)
		{
			waterSurface = GameObject.FindWithTag("WaterSurface");
			waterChecked = true;
		}
		if(!waterSurface) return false;
		return transform.position.y < waterSurface.transform.position.y;
	}

	public virtual void OnCollisionEnter(Collision collisionInfo)
	{
		// Only a falling ragdoll feels hits; the frog's own parts do not count.
		if(!ragdollController || !ragdollController.IsRagdoll()) return;
		if(!rigidbody || rigidbody.isKinematic) return;
		if(collisionInfo.transform && ragdollController.frogData && collisionInfo.transform.IsChildOf(ragdollController.frogData.transform)) return;

		float colMag = collisionInfo.relativeVelocity.magnitude;
		if(colMag < hitSpeed) return;

		Vector3 pos = collisionInfo.contacts.Length > 0 ? collisionInfo.contacts[0].point : transform.position;
		ragdollController.beenHit(colMag, pos);
	}
}
