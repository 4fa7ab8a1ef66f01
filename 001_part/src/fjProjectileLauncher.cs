/*
 * Fires missiles from a weapon that a player carries. The fjCarryItem callbacks switch the held
 * state and show or hide the reticule and laser. While the weapon is held, Update fires when the
 * player's right bumper is pressed, the shot interval has passed and ammo allows it. LateUpdate
 * aims the child fjSeekAimLocation and places the reticule on the point it finds.
 */
using UnityEngine;

[System.Serializable]
public class fjProjectileLauncher : fjControlledItem {

	protected fjSeekAimLocation seek;
	protected fjLazerTarget lazerTarget;
	
	protected Transform launchPosition;

	public GameObject projectile;
	
	public GameObject mussleFlash;
	
	public GameObject shell;

	public Transform shellHole;

	public Transform reticule;
	
	public float minimumShotInterval = 1;
	
	protected bool isShooting;
	
	protected float lastShotTime;
	
	public AudioSource shootSound;
	public AudioSource pickUpSound;
	
	protected fjCarryItem carryItem;
	
	protected fjFrogData frogData;
	
	protected bool hasLazerTarget;
	
	protected bool hasReticule;
	
	protected bool weaponHeld;
	
	public Renderer reloadRenderer;
	
	public int ammo;
	public bool useAmmo;

	public Collider[] ignoreCollider;
	
	public virtual void ActivateWeapon(fjFrogData fd) {
		frogData = fd;
		isShooting = true;
		// The pickup sound and the aiming aids are toggled only when the held state actually
		// changes, so repeated activations do nothing extra.
		if (!weaponHeld) {
			weaponHeld = true;
			if (pickUpSound) pickUpSound.Play();
			if (hasReticule) reticule.gameObject.SetActive(true);
			if (hasLazerTarget) lazerTarget.toggleOn();
		}
	}
	
	public virtual void DeActivateWeapon(fjFrogData fd) {
		frogData = fd;
		isShooting = false;
		if (weaponHeld) {
			weaponHeld = false;
			if (hasReticule) reticule.gameObject.SetActive(false);
			if (hasLazerTarget) lazerTarget.toggleOff();
		}
	}
	
	public virtual void SetCallBack() {
		carryItem = gameObject.GetComponent<fjCarryItem>();
		
		if (carryItem != null) {
			carryItem.AddCallback(ActivateWeapon);
			carryItem.AddDeactivateCallback(DeActivateWeapon);
		}
	}
	
	public virtual void CheckFixings() {
		fjWeaponFixing[] fixings = gameObject.GetComponentsInChildren<fjWeaponFixing>();
		
		foreach (fjWeaponFixing fixx in fixings) {
			fixx.AddFixing();
		}
	}
	
	public virtual void Start () {
		CheckFixings();
		SetCallBack();
		
		if (reticule) { 
			reticule.gameObject.SetActive(false);
			hasReticule = true;
		}
		
		seek = gameObject.GetComponentInChildren<fjSeekAimLocation>();
		// Start expects a fjSeekAimLocation child, because its transform is used as the launch
		// point for shots and flashes.
		launchPosition = seek.transform;
		
		lazerTarget = gameObject.GetComponentInChildren<fjLazerTarget>();
		if (lazerTarget != null) {
			hasLazerTarget = true;
			lazerTarget.toggleOff();
		}
	}

	public virtual void LateUpdate () {
		if (!weaponHeld) return;
		
		if (!isShooting) return;
		
		seek.SetTargetLocation(0.05f);
		
		if (hasLazerTarget)
			lazerTarget.SetTargetLocation();
		
		if (hasReticule) {
			reticule.position =	seek.GetTargetPosition();
			reticule.LookAt(reticule.position + seek.GetTargetNormal()*3, seek.GetPerpendicular());
		}
	}
	
	public virtual bool CanShootWeapon() {
		if (!carryItem) return true;
		
		return carryItem.CanShoot();
	}

	public virtual void Update () {
		
		if (!weaponHeld) return;

		float timeSinceLastShot = Time.time-lastShotTime;
		
		bool ammoCheck = false;
		// The ammo check only blocks firing when useAmmo is set and the count has reached zero or
		// below.
		if (useAmmo && ammo <= 0) ammoCheck = true;
		
		if (timeSinceLastShot > minimumShotInterval && !ammoCheck) {
			// Shows the reload indicator again once a shot is possible. ShootProjectile hides it
			// when it fires.
			if (reloadRenderer) reloadRenderer.enabled = true;
		}
			
		if (!isShooting) return;
		
		if (ammoCheck) return;
		
		int pad = frogData.playerNum;
		if (!fjButtonControls.GetInstance().RightBumper(pad)) {
			// Releasing the bumper tells the carry item to leave the shooting position.
			carryItem.RequestShootPosition(false);
			return;
		}
		
		
		// The comparison is strict. With an interval of 1 and a last shot at 10.0, the next shot
		// can only fire after 11.0.
		if (timeSinceLastShot > minimumShotInterval) {
			
			// The shooting position is requested before CanShootWeapon is checked, so the carry
			// item can delay the shot until it is ready.
			carryItem.RequestShootPosition(true);
			
			if (CanShootWeapon()) {
			
				ShootProjectile();
				MussleFlash();
				DropShell();
				 
				lastShotTime = Time.time;
			}
		}
	}
	
	public virtual void MussleFlash () { 
		if (mussleFlash != null) {
			GameObject bullseye = (GameObject) Instantiate(mussleFlash, launchPosition.position, launchPosition.rotation);
			
			// The flash is parented to the launcher so it follows the weapon while it plays.
			bullseye.transform.parent = transform;
		}
	}
	
	public virtual void ShootProjectile () {
		if (useAmmo) ammo--;
		if (reloadRenderer) reloadRenderer.enabled = false;
		
		if (projectile != null) {
			GameObject newObj = (GameObject) Instantiate(projectile, launchPosition.position, launchPosition.rotation);
			
			fjMissile miss = newObj.GetComponent<fjMissile>();
			
			// Passes the launcher's colliders to the missile, which also switches on the missile's
			// collision detection.
			if (miss) miss.IgnoreCollisionWith(ignoreCollider);
		}
		
		if (shootSound) shootSound.Play();
	}
	
	public virtual void DropShell () { 
		if (shell != null && shellHole != null) {
			GameObject newObj = (GameObject) Instantiate(shell, shellHole.position, shellHole.rotation);
			
			// Ejects the shell to the right and upward, normalized so that only the direction is
			// passed.
			Vector3 forc = transform.right*0.6f + transform.up*0.9f;
			StartCoroutine(fjPhysicsToolBox.GetInstance().StartAddingForce(newObj.rigidbody, 5, 0.1f, forc.normalized));
		}
	}
	

}
