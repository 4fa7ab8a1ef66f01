/*
 * Spawns a copy of trailObject and feeds its fjLazerTrail this object's position, with
 * transform.right as the side direction and trailWidth as the width, every LateUpdate unless
 * paused. End stops this feeding for good, folds the trail in and destroys it one second later.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class fjAutoTrail : MonoBehaviour
{
	public GameObject trailObject;

	protected fjLazerTrail laserTrail;
	
	public float trailWidth=5;
	
	public bool pausedTrail = false;
	
	protected bool trailEnded = false;
	
	protected Vector3 lastPos;
	
	public void Start()
	{
		GameObject trail = Instantiate(trailObject,new Vector3(0,0,0),Quaternion.identity) as GameObject;	
		laserTrail = trail.GetComponent<fjLazerTrail>();
		laserTrail.init(transform.position,transform.right);
	}
	
	public void restart()
	{
		laserTrail.taperEnd();
		laserTrail.reset();
	}
	
	public void reset()
	{
		if (laserTrail)
		{
			laserTrail.reset();
			laserTrail.hide();
		}
	}
	
	public void LateUpdate()
	{
		if (trailEnded) return;
		
		if (!pausedTrail)
		{
			laserTrail.lazerWidth = trailWidth;
			laserTrail.updateVerts(transform.position,transform.right);
		}
	}
	
	public IEnumerator End()
	{
		if (trailEnded) yield break;
		
		// Setting this before PullIn starts keeps LateUpdate from drawing into the trail while it
		// folds.
		trailEnded=true;
		
		StartCoroutine(laserTrail.PullIn());
		
		yield return new WaitForSeconds(1);
		
		Destroy(laserTrail.gameObject);
	}

}
