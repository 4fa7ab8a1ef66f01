using UnityEngine;
using System.Collections;

/// <summary>
/// The "CharacterBumper": a kinematic body with a collider in front of the frog's chest, a child of
/// the character, so it follows the animated body (and the ragdoll, which the character follows).
/// Each physics step outside ragdoll (UpdateBumper) it is moved to its place on the character and
/// shoves loose objects out of the way. Fixed things (static or kinematic colliders) in the way
/// push it back toward the frog; that push is its offset, which the ragdoll controller's IK leans
/// the body and shoulders by, weighted by EffectFactor. Carried items are fixed to its body by
/// joints; Fix holds it still at its place while an item is attached, Release lets it move again.
/// </summary>
[System.Serializable]
public class fjCharacterBumper : MonoBehaviour
{
	//set by the character each step: only a slow frog's body is leaned by the bumper
	public bool updateBody = true;

	//layers whose fixed colliders push the bumper back
	public LayerMask blockLayers = -1;

	//how fast (per second) the lean follows updateBody and the offset follows what is in the way
	public float blendSpeed = 5.0f;

	protected fjFrogData frogData;
	protected Vector3 restLocalPosition;
	protected Quaternion restLocalRotation = Quaternion.identity;
	protected Vector3 restLocalScale = Vector3.one;
	protected bool hasRest = false;
	protected bool isFixed = false;
	protected float effect = 0;
	protected Vector3 offset = Vector3.zero;
	protected bool collisionsSet = false;

	public virtual void Start()
	{
		CaptureRest();
		// The bumper is moved, never pushed.
		if(rigidbody) rigidbody.isKinematic = true;
	}

	public virtual fjFrogData GetFrogData()
	{
		if(!frogData) frogData = fjFrogData.ScanUpwardForFrogData(transform);
		return frogData;
	}

	/// <summary>
	/// Moves the bumper to its place on the character, pulled back by whatever fixed thing is in
	/// the way, and eases the lean weight toward updateBody (toward 0 while fixed).
	/// </summary>
	public virtual void UpdateBumper()
	{
		CaptureRest();
		IgnoreOwnFrog();

		Vector3 restPosition = GetRestPosition();
		Quaternion restRotation = GetRestRotation();
		float blend = Mathf.Clamp01(blendSpeed * Time.deltaTime);

		if(isFixed)
		{
			offset = Vector3.zero;
			effect = Mathf.Lerp(effect, 0, blend);
			Place(restPosition, restRotation);
			return;
		}

		offset = Vector3.Lerp(offset, MeasureBlock(restPosition), blend);
		effect = Mathf.Lerp(effect, updateBody ? 1.0f : 0.0f, blend);
		Place(restPosition + offset, restRotation);
	}

	//0 to 1: how much the bumper's offset leans the frog's body
	public virtual float EffectFactor()
	{
		return effect;
	}

	//how far (world space) the bumper is pushed back from its place
	public virtual Vector3 GetOffset()
	{
		return offset;
	}

	//scale relative to the bumper's own size, e.g. 0.1 shrinks it out of the way in ragdoll
	public virtual void SetScale(float _scale)
	{
		CaptureRest();
		transform.localScale = restLocalScale * _scale;
	}

	/// <summary>
	/// Holds the bumper at its place with no offset, at once, so an item can be fixed to it.
	/// </summary>
	public virtual void Fix()
	{
		CaptureRest();
		isFixed = true;
		offset = Vector3.zero;
		transform.position = GetRestPosition();
		transform.rotation = GetRestRotation();
	}

	public virtual void Release()
	{
		isFixed = false;
	}

	//a hit on the bumper is a hit on the frog: the character weighs it as it does its own
	public virtual void OnCollisionEnter(Collision collisionInfo)
	{
		fjFrogControllerBase character = GetComponentInParent<fjFrogControllerBase>();
		if(character) character.ProcessCollisionData(collisionInfo);
	}

	#region helpers
	protected virtual void CaptureRest()
	{
		if(hasRest) return;
		restLocalPosition = transform.localPosition;
		restLocalRotation = transform.localRotation;
		restLocalScale = transform.localScale;
		hasRest = true;
	}

	protected virtual Vector3 GetRestPosition()
	{
		Transform p = transform.parent;
		return p ? p.TransformPoint(restLocalPosition) : restLocalPosition;
	}

	protected virtual Quaternion GetRestRotation()
	{
		Transform p = transform.parent;
		return p ? p.rotation * restLocalRotation : restLocalRotation;
	}

	protected virtual void Place(Vector3 position, Quaternion rotation)
	{
		Rigidbody rb = rigidbody;
		if(rb && rb.isKinematic)
		{
			// A kinematic body moved by the physics step pushes what it meets.
			rb.MovePosition(position);
			rb.MoveRotation(rotation);
		}
		else
		{
			transform.position = position;
			transform.rotation = rotation;
		}
	}

	/// <summary>
	/// Sweeps the bumper's size from the character's axis out to its place; the first fixed
	/// collider that is not part of this frog stops it. Returns the push back from the place
	/// (zero when nothing is in the way).
	/// </summary>
	protected virtual Vector3 MeasureBlock(Vector3 restPosition)
	{
		Transform p = transform.parent;
		if(!p) return Vector3.zero;

		Vector3 up = p.up;
		Vector3 origin = p.position + up * Vector3.Dot(restPosition - p.position, up);
		Vector3 path = restPosition - origin;
		float distance = path.magnitude;
		if(distance < 0.001f) return Vector3.zero;
		Vector3 dir = path / distance;

		float radius = GetRadius();
		RaycastHit[] hits = Physics.SphereCastAll(origin, radius, dir, distance, blockLayers);

		float nearest = distance;
		foreach(RaycastHit hit in hits)
		{
			Collider col = hit.collider;
			if(col == null || col.isTrigger) continue;
			// Loose bodies are shoved, not leaned against.
			if(col.attachedRigidbody && !col.attachedRigidbody.isKinematic) continue;
			if(IsPartOfFrog(col)) continue;
			if(hit.distance < nearest) nearest = hit.distance;
		}

		return origin + dir * nearest - restPosition;
	}

	protected virtual float GetRadius()
	{
		// The bumper's smallest half-width: its face meets what it runs into, and a wall beside
		// the path does not stop it.
		Collider col = collider;
		if(!col) return 0.1f;
		Vector3 e = col.bounds.extents;
		float r = Mathf.Min(e.x, Mathf.Min(e.y, e.z));
		return r > 0.01f ? r : 0.1f;
	}

	protected virtual bool IsPartOfFrog(Collider col)
	{
		if(col.transform.IsChildOf(transform)) return true;
		fjFrogData fd = GetFrogData();
		return fd && col.transform.IsChildOf(fd.transform);
	}

	/// <summary>
	/// The bumper sits inside the frog's own capsule and ragdoll; it must not push them. Done once,
	/// on the first update, when the frog is built.
	/// </summary>
	protected virtual void IgnoreOwnFrog()
	{
		if(collisionsSet) return;
		fjFrogData fd = GetFrogData();
		if(!fd) return;
		collisionsSet = true;

		Collider[] mine = gameObject.GetComponentsInChildren<Collider>();
		foreach(Collider other in fd.gameObject.GetComponentsInChildren<Collider>())
		{
			if(other.transform.IsChildOf(transform)) continue;
			foreach(Collider col in mine)
			{
				Physics.IgnoreCollision(col, other, true);
			}
		}
	}
	#endregion
}
