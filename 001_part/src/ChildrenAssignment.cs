/*
 * During Awake, re-parents each transform in the children array under this object's transform.
 */
using UnityEngine;

[System.Serializable]
public class ChildrenAssignment : MonoBehaviour
{
	public Transform[] children;
		
	public ChildrenAssignment ()
	{
	}
	
	public virtual void Awake ()
	{
		var ct = 0;
		foreach(Transform t in children)
		{
			t.parent = transform;
			ct++;
		}
	}
}
