/*
 * Fires a turret with several barrels, one barrel per child fjSeekAimLocation. A player takes
 * control through ActivatePlayerControl. While controlled, the right bumper fires from the barrels
 * in turn, and SpawnBullet is sent as an RPC to every peer. LateUpdate aims each barrel and moves
 * the reticule with the matching index onto that barrel's target.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class fjTurretProjectileLauncher : MonoBehaviour {
	
	
	protected fjSeekAimLocation[] seeks;
	
	protected Transform[] launchPositions;

	public GameObject projectile;
	
	public GameObject mussleFlash;
	
	public GameObject shell;

	public Transform shellHole;

	public Transform[] reticules;
	
	public float minimumShotInterval = 1;
	
	protected fjFrogData frogData;
	
	protected bool isShooting;
	protected bool isControlled;
	
	protected float lastShotTime;
	
	public AudioSource shootSound;
	public AudioSource pickUpSound;
	
	public int currentShotLocation;
	
	protected fjWeaponController weaponController;
	protected fjFrogPlacement hostPlacement;
	
	public virtual void Start () {
		weaponController = gameObject.GetComponent<fjWeaponController>();
		
		foreach (Transform tran in reticules) tran.gameObject.SetActive(false);
	
		seeks = gameObject.GetComponentsInChildren<fjSeekAimLocation>();
		
		int total = 0;
		// launchPositions runs parallel to seeks, so index i in currentShotLocation and in the
		// reticule loop refers to the same barrel.
		launchPositions = new Transform[seeks.Length];
		
		foreach (fjSeekAimLocation seek in seeks) {
			launchPositions[total] = seek.transform;
			total++;
		}
	}
	
	public virtual void ActivateWeapon(fjFrogData fd) {
		
		isShooting = true;
		frogData = fd;
		
		foreach (Transform x in reticules) x.gameObject.SetActive(true);
		
		if (pickUpSound) pickUpSound.Play();
	}

	public virtual void LateUpdate () {

		if (!isShooting) return;

		int refNum = 0;
		foreach (fjSeekAimLocation seek in seeks) {
			seek.SetTargetLocation(0.05f);
			
			if (reticules != null) {
				// Reticules are paired with barrels by index. Barrels beyond the number of
				// reticules are aimed but have no reticule drawn.
				if (reticules.Length > refNum) {
					reticules[refNum].position =	seek.GetTargetPosition();
					reticules[refNum].LookAt(reticules[refNum].position + seek.GetTargetNormal()*3, seek.GetPerpendicular());
				}
				refNum++;
			}
		}
	}
	
	public virtual void ActivatePlayerControl (Hashtable _data) {
		Debug.Log("Activate turret controls");
		
		// The table must contain a fjFrogData under "frog" and a fjFrogPlacement under
		// "placement".
		frogData = (fjFrogData) _data["frog"];
		
		hostPlacement = (fjFrogPlacement) _data["placement"];
		
		isControlled = true;
		isShooting = true;
		
		foreach (Transform x in reticules) x.gameObject.SetActive(true);
	}
	
	public virtual void DeactivatePlayerControl (Hashtable _data) {
		fjFrogData fd = (fjFrogData) _data["frog"];
		hostPlacement = (fjFrogPlacement) _data["placement"];
		
		foreach (Transform x in reticules) x.gameObject.SetActive(false);
		
		isControlled = false;
		isShooting = false;
	}
	
	//Item functions
	public virtual bool CanShootWeapon() {
		return true;
	}
	
	public virtual void Update () {
		// Firing depends on ActivatePlayerControl, which also sets isShooting for aiming.
		if (!isControlled) return;
		
		// The pad number comes from the frog stored by ActivatePlayerControl.
		int pad = frogData.playerNum;
		if (!fjButtonControls.GetInstance().RightBumper(pad)) return;
		
		float timeSinceLastShot = Time.time-lastShotTime;
		
		if (timeSinceLastShot > minimumShotInterval) {
			if (CanShootWeapon()) {
				// Each shot rolls the barrel 10 degrees around its own forward axis, so the
				// rotation sent with the RPC keeps changing from shot to shot.
				launchPositions[currentShotLocation].RotateAround(launchPositions[currentShotLocation].position, launchPositions[currentShotLocation].forward, 10);
				
				NetworkViewID viewID = Network.AllocateViewID();
				// RPCMode.All also runs SpawnBullet on the sender. The view ID is allocated here,
				// so isMine is true only on the peer that fired.
				networkView.RPC("SpawnBullet", RPCMode.All, viewID, launchPositions[currentShotLocation].position, launchPositions[currentShotLocation].rotation);
				
				DropShell();
				
				currentShotLocation++;
				// Barrels are used round-robin. With three barrels the order is 0, 1, 2, 0.
				if (currentShotLocation >= launchPositions.Length) currentShotLocation = 0;
				
				lastShotTime = Time.time;
			}
		}
	}
	
	public virtual void DestroyNetwork() {
		// Clears the RPCs buffered for this network view before destroying the networked object.
		Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
		Network.Destroy(GetComponent<NetworkView>().viewID);
	}
	
	[RPC]
	public virtual void SpawnBullet (NetworkViewID viewID, Vector3 loc, Quaternion rot) {
		if (mussleFlash != null) {
			GameObject bullseye = (GameObject) Instantiate(mussleFlash, loc, rot);
			
			bullseye.transform.parent = transform;
		}
	
		if (projectile != null) {
			GameObject newObj = (GameObject) Instantiate(projectile, loc, rot);
			
			fjBullet bullet = newObj.GetComponent<fjBullet>();
			
			// On peers that did not fire, the bullet is made blank, so it shows only as a visual
			// and the firing peer's bullet is the one with effect.
			if (!viewID.isMine) bullet.SetBlank();
		}
		
		if (shootSound) shootSound.Play();
	}
	
	public virtual void MussleFlash () { 
		if (mussleFlash != null) {
			GameObject bullseye = (GameObject) Instantiate(mussleFlash, launchPositions[currentShotLocation].position, launchPositions[currentShotLocation].rotation);
			
			bullseye.transform.parent = transform;
		}
	}
	
	public virtual void ShootProjectile () {
		if (projectile != null) {
		
			launchPositions[currentShotLocation].RotateAround(launchPositions[currentShotLocation].position, launchPositions[currentShotLocation].forward, 10);
			GameObject newObj = (GameObject) Instantiate(projectile, launchPositions[currentShotLocation].position, launchPositions[currentShotLocation].rotation);
		}
		
		if (shootSound) shootSound.Play();
	}
	
	public virtual void DropShell () { 
		if (shell != null && shellHole != null) {
			GameObject newObj = (GameObject) Instantiate(shell, shellHole.position, shellHole.rotation);
			
			Vector3 forc = transform.right*0.6f + transform.up*0.9f;
			// Pushes the shell to the right and upward, in the same way as the hand-held launcher.
			StartCoroutine(fjPhysicsToolBox.GetInstance().StartAddingForce(newObj.rigidbody, 5, 0.1f, forc.normalized));
		}
	}

}
