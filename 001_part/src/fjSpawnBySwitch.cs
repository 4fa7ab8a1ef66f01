/*
 * Lets a switch spawn a group of objects repeatedly. Start records the position, rotation and
 * prefab of each container child whose name matches a prefab, then hides the container. The first
 * activation just shows the original children. Later activations instantiate fresh copies from the
 * records into the container. After two seconds active, the switch is reset once the container has
 * no children left, so it can be pressed again.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class fjSpawnItem
{
	public Vector3 loc;
	public Quaternion rot;
	public GameObject prefab;

	public fjSpawnItem()
	{
	}
}
public class fjSpawnBySwitch : MonoBehaviour 
{
	public GameObject[] usedPrefabs;
	public GameObject container;
	protected List< fjSpawnItem > respawn;
	protected bool isFirstSpawn=true;
	public fjSwitchPadDetection switchController;
	protected bool switchActivated;
	protected float activeTime;
	public bool reActivateSwitchOnDestroyed=true;

	public void Start()
	{
		activeTime = Time.time;
		respawn = new List< fjSpawnItem >();
		Transform[] containerTransform = container.GetComponentsInChildren< Transform >();
		foreach ( Transform trans in containerTransform ){
			for ( int i=0; i < usedPrefabs.Length; i++ ){
				// Only an exact name match between child and prefab is recorded.
				if ( usedPrefabs[ i ].name == trans.gameObject.name ){
					fjSpawnItem item = new fjSpawnItem();
					item.loc = trans.position;
					item.rot = trans.rotation;
					item.prefab = usedPrefabs[ i ];
					respawn.Add( item );
				}
			}
		}
		container.SetActive( false );
	}

	public virtual void Update()
	{
		if ( ! switchActivated )
			return;
		if ( reActivateSwitchOnDestroyed ){
			if ( Time.time - activeTime < 2f )
				return;
			Transform[] t = container.GetComponentsInChildren< Transform >();
			// GetComponentsInChildren includes the container's own Transform, so a length of one
			// means no children remain.
			if ( t.Length <= 1 ){
				switchActivated = false;
				switchController.ResetSwitch();
			}
		}

	}

	public virtual void ActivateBySwitch(){
		Debug.Log( "AttempToSpawn " );
		if ( switchActivated )
			return;
		activeTime = Time.time;
		switchActivated = true;
		if ( isFirstSpawn ){
			container.SetActive( true );
			isFirstSpawn = false;
		}else{
			container.SetActive( true );
			foreach ( fjSpawnItem item in respawn ){
				GameObject newObject = ( GameObject )Instantiate( item.prefab, item.loc , item.rot );
				newObject.transform.parent = container.transform;
			}
		}
	}

}
