/*
 * Keeps an orthographic camera centred on the frogs' camera focus targets and zooms out as they
 * spread apart. Each LateUpdate first calls GetFrogs to build the target list. Until at least one
 * target exists, nothing moves. After that, the camera eases toward the targets' average position,
 * keeping its own z. It also eases its orthographic size toward a value set by the largest
 * distance between any two targets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class fj2dCameraTracker : MonoBehaviour {
	protected List< fjCameraFocusTarget > trackTransforms;
	public fjFrogData[] trackFrogs;
	protected bool started;
	protected Camera cam;
	public float minOrthoSize=3;
	public float maxOrthoSize=19;
	public float minDist = 2f;
	public float maxDist = 25f;
	// Use this for initialization
	IEnumerator Start () {
		cam = gameObject.GetComponent< Camera >();
		yield return new WaitForEndOfFrame();
	}


	/// <summary>
	/// The list is built once: as soon as started is set, this returns early, so focus targets that
	/// appear later are never added.
	/// </summary>
	public virtual void GetFrogs(){
		if ( started )
			return;
		foreach ( fjFrogData i in trackFrogs ){
			if ( i.frog ){
				if ( i.frog.cameraFocus ){
					if ( !started ){
						trackTransforms = new List< fjCameraFocusTarget>();
						started = true;
					}
					trackTransforms.Add( i.frog.cameraFocus );
				}
			}
		}
	}
	
	// Update is called once per frame
	public virtual void LateUpdate () {
		GetFrogs();
		if ( !started )
			return;
		Vector3 loc = GetCenterLoc();
		Vector3 newLoc = new Vector3( loc.x, loc.y,transform.position.z );
		transform.position = Vector3.Lerp ( transform.position, newLoc ,10f * Time.deltaTime );

		float largestDist = GetLargestDist ( );
		// Maps largestDist linearly from minDist..maxDist onto 0..1 and clamps it. With the
		// defaults, a spread of 13.5 gives (13.5-2)/23 = 0.5, so the size is 3 + 0.5*16 = 11.
		float orthSizePercent = ( largestDist - minDist )/( maxDist - minDist );
		orthSizePercent = orthSizePercent >= 0 ? ( orthSizePercent <= 1 ? orthSizePercent : 1 ) : 0;
		float newOrthSize = minOrthoSize + orthSizePercent * ( maxOrthoSize - minOrthoSize );
		cam.orthographicSize = Mathf.Lerp( cam.orthographicSize, newOrthSize , 3f * Time.deltaTime );
	}

	/// <summary>
	/// Visits every ordered pair, so each distance is measured twice. A single target yields 0,
	/// which clamps to minOrthoSize.
	/// </summary>
	public virtual float GetLargestDist(){
		float dist = 0;
		for ( int i=0; i < trackTransforms.Count; i++ ){
			for ( int j=0; j < trackTransforms.Count; j++ ){
				if ( i != j ){
					Transform ti = trackTransforms[ i ].transform;
					Transform tj = trackTransforms[ j ].transform;
					float newDist = Vector3.Distance( ti.position, tj.position );
					if ( newDist > dist )
						dist = newDist;
				}
			}
		}
		return dist ;
	}


	public virtual Vector3 GetCenterLoc(){
		Vector3 vectorSum = new Vector3( 0,0, 0 );
		foreach ( fjCameraFocusTarget i in trackTransforms ){
			Transform iTrans = i.transform;
			vectorSum += iTrans.position;
		}
		// The list is only created when a target is added, so the count is at least one here.
		vectorSum /= ( trackTransforms.Count * 1f );
		return vectorSum;
	}

}
