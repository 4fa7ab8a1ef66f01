using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class fjCrownController : MonoBehaviour {
	
	public bool crownInUse;
	protected Rigidbody body;
	public int lastPlayerNum;
	protected Transform targetTransform;	
	protected GameObject myAsset;
	
	public GameObject myBlankOne;
	
	protected Transform oldParent;
	
	protected bool isHidden;
	
	public float upRotation,xRotation = 10;
	
	public void Start()
	{
		// Uses the legacy rigidbody shortcut; SetAsCrown and LooseCrown will fail if this object
		// has no Rigidbody.
		body = rigidbody;
	}
	
	public bool IsCrownAvailable()
	{
		return !crownInUse;
	}
	
	public IEnumerator ResumeControl(float t)
	{
		yield return new WaitForSeconds(t);
		isHidden = false;
	}
	
	public void HideMe()
	{
		isHidden = true;
	}
	
	/// <summary>
	/// Sits the crown 0.6 units above the target, tilts it by upRotation and xRotation, then
	/// parents it so it follows the player. The previous parent is kept in oldParent for LooseCrown.
	/// </summary>
	public IEnumerator SetAsCrown(Transform t,int player)
	{
		lastPlayerNum = player;
		
		targetTransform = t;
		
		
		body.isKinematic = true;
		body.useGravity = false;
		
		crownInUse = true;
		
		transform.position = targetTransform.position+targetTransform.up*.6f;
		transform.rotation = targetTransform.rotation;

		transform.RotateAround (transform.position,targetTransform.up,upRotation);
		transform.RotateAround (transform.position,targetTransform.right,xRotation);
		
		oldParent = transform.parent;
		
		transform.parent = targetTransform;
		
		yield return new WaitForFixedUpdate();
	}
	
	public void OnDisable()
	{
		crownInUse = false;
	}
	
	/// <summary>
	/// Gives the crown back to its old parent and makes it visible and physical again so it falls,
	/// and only after two seconds frees it for another player, which stops an immediate pickup.
	/// </summary>
	public IEnumerator LooseCrown()
	{
		transform.parent = oldParent;
		renderer.enabled = true;
		body.isKinematic = false;
		body.useGravity = true;
		
		body.detectCollisions = true;
						
		yield return new WaitForSeconds(2);
		
		lastPlayerNum = 0;
		crownInUse = false;
	}
}
