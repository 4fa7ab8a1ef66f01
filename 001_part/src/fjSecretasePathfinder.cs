using UnityEngine;

/// <summary>
/// Path finder of a strand's alpha piece, found by fjAPPStrand under the strand. The world is a
/// sphere around the origin, so the path to a far target runs round it at the height of this
/// object rather than straight through it: the position it returns is lookAhead further along
/// the great circle toward the point over the target.
/// </summary>
[System.Serializable]
public class fjSecretasePathfinder : MonoBehaviour
{
	public float lookAhead = 500f;		// distance along the path to the position returned

	protected Transform target;

	public virtual void SetNewTarget(Transform newTarget)
	{
		target = newTarget;
	}

	/// <summary>
	/// A path exists while there is a target to go round the sphere to.
	/// </summary>
	public virtual bool CheckValidPath()
	{
		return target != null;
	}

	public virtual Vector3 GetTargetPosition()
	{
		Vector3 from = transform.position;
		if (!target)
			return from;
		Vector3 to = target.position.normalized * from.magnitude;
		float arc = Vector3.Angle(from, to) * Mathf.Deg2Rad * from.magnitude;
		if (arc <= lookAhead)
			return to;
		return Vector3.Slerp(from, to, lookAhead / arc);
	}
}
