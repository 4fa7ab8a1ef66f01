using System.Collections;
using UnityEngine;

/// <summary>
/// A shark that takes one frog at a time in its jaws (fjSharkJawsTrigger): the caught body is
/// held where it was caught, relative to the shark, and the frog is killed after killTime unless
/// it escapes first (fjFrogData.EscapeShark calls ReleaseFrog).
/// </summary>
[System.Serializable]
public class fjSharkController : MonoBehaviour
{
	public float killTime = 4.0f;		// seconds a taken frog has to escape before it is killed

	protected fjFrogData heldFrog;
	protected Rigidbody heldBody;
	protected Vector3 holdOffset;		// the caught point in the shark's local space

	public virtual IEnumerator StartKill(Rigidbody rb, fjFrogData fd)
	{
		// One frog at a time; another frog in the jaws only goes limp.
		if (heldFrog || !rb || !fd) yield break;
		heldFrog = fd;
		heldBody = rb;
		holdOffset = transform.InverseTransformPoint(rb.position);
		fd.EnterShark(this);
		float startTime = Time.time;
		while (heldFrog == fd && heldBody)
		{
			if (Time.time - startTime >= killTime)
			{
				fd.ForceKill();
				break;
			}
			// The body is given the velocity that brings it to the hold point in one physics step.
			Vector3 holdPoint = transform.TransformPoint(holdOffset);
			heldBody.velocity = (holdPoint - heldBody.position) / Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		if (heldFrog == fd) ReleaseFrog();
	}

	/// <summary>
	/// Lets go of the held frog; its body keeps the motion it has.
	/// </summary>
	public virtual void ReleaseFrog()
	{
		heldFrog = null;
		heldBody = null;
	}
}
