using UnityEngine;

/// <summary>
/// The points a frog holds a carried item at: holdPosition while carrying, aimPosition while
/// aiming. An item's own definition is cloned onto the frog's skeleton when it is picked up.
/// </summary>
[System.Serializable]
public class fjExoSkeleton : MonoBehaviour
{
	public Transform aimPosition;
	public Transform holdPosition;

	/// <summary>
	/// Gives the target skeleton this one's aim and hold points, as local positions and rotations
	/// under its own parents.
	/// </summary>
	public virtual void Clone(fjExoSkeleton target)
	{
		if (!target) return;
		CopyPoint(aimPosition, target.aimPosition);
		CopyPoint(holdPosition, target.holdPosition);
	}

	protected virtual void CopyPoint(Transform from, Transform to)
	{
		if (!from || !to) return;
		to.localPosition = from.localPosition;
		to.localRotation = from.localRotation;
	}
}
