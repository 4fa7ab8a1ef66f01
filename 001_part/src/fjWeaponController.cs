/*
 * Holds launcher, camera and shoot-flag fields. Both activation hooks are empty virtual methods
 * that subclasses can override.
 */
using UnityEngine;

[System.Serializable]
public class fjWeaponController : MonoBehaviour {

	protected fjProjectileLauncher projectileLauncher;
	
	protected fjCameraMaker cameraMaker;
	
	protected bool canShoot;
	
	public virtual void ActivateWeapon (fjFrogData fd) {
		
	}
	
	public virtual void DeactivateWeapon () {
		
	}
}
