using UnityEngine;

/// <summary>
/// Put on a child of a scaled frog part (the animated body, the ragdoll root) that must keep its
/// own size. Each InvertScale(s) divides the scale it had before any call by s, so with the parent
/// at 2 it is set to half its size and keeps its size in the world.
/// </summary>
[System.Serializable]
public class fjInvertScale : MonoBehaviour
{
	protected Vector3 origionalScale = Vector3.one;
	protected bool hasOrigionalScale = false;

	public virtual void InvertScale(float _scale)
	{
		// The scale from before the first call is kept, so repeated calls do not compound.
		if(!hasOrigionalScale)
		{
			origionalScale = transform.localScale;
			hasOrigionalScale = true;
		}

		// A zero scale would divide by zero; the object is left as it is.
		if(Mathf.Abs(_scale) < 0.0001f) return;

		transform.localScale = origionalScale / _scale;
	}
}
