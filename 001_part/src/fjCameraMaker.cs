/*
 * Turns a carried item into a movie-camera tool. At startup it registers ActivateWeapon as an
 * activation callback on the fjCarryItem on the same object. Once activated, it moves the reticule
 * onto the aimed surface each LateUpdate. Each Update, it switches the movie camera on while the
 * right bumper is held. fjCarryItem.StopCarry calls DropCamera, which hides the reticule and
 * switches the movie camera off.
 */
using System;
using UnityEngine;


#pragma warning disable 108

[Serializable()]
public class fjCameraMaker : MonoBehaviour
{
	protected fjSeekAimLocation seek;
	protected Transform launchPosition;
	public GameObject shell;
	public Transform shellHole;
	public Transform reticule;
	public float minimumShotInterval = 1.0f;
	protected fjFrogData frogData;
	protected bool isShooting;
	protected float lastShotTime;
	public AudioSource shootSound;
	public AudioSource pickUpSound;
	protected fjCarryItem carryItem;
	public fjAmazingFrogCamera afCam;
	public virtual void ActivateWeapon(fjFrogData fd)
	{
		frogData = fd;
		isShooting = true;
		if (reticule) reticule.gameObject.SetActive(true);
		if (pickUpSound)
			pickUpSound.Play();
	}
	public virtual void SetCallBack()
	{
		carryItem = gameObject.GetComponent<fjCarryItem>();
		if (carryItem != null)
			carryItem.AddCallback(new Action<fjFrogData>(ActivateWeapon));
	}
	public virtual void  Start()
	{
		SetCallBack();
		if (reticule) reticule.gameObject.SetActive(false);
		// Start expects an fjSeekAimLocation in the children and reads its transform straight
		// away.
		seek = gameObject.GetComponentInChildren(typeof(fjSeekAimLocation)) as fjSeekAimLocation;
		launchPosition = seek.transform;
	}
	public virtual void  LateUpdate()
	{
		if (!isShooting)
		{
			return;
		}
		// The aim location must be refreshed before the target position and normal are read below.
		seek.SetTargetLocation(0.05f);
		if (reticule != null)
		{
			reticule.position = seek.GetTargetPosition();
			reticule.LookAt(reticule.position + seek.GetTargetNormal() * 3.0f, seek.GetPerpendicular());
		}
	}
	public virtual bool CanShootWeapon()
	{
		if (carryItem)
		{
			// Without a carry item the camera may always shoot.
			return carryItem.CanShoot();
		}
		return true;
	}
	public virtual void DropCamera()
	{
		isShooting = false;
		if (reticule) reticule.gameObject.SetActive(false);
		fjCameraManager.GetInstance().SetIsUsingMovieCamera(afCam, false);
	}
	public virtual void  Update()
	{
		if (!isShooting)
		{
			return;
		}
		int playerNum = frogData.playerNum;
		if (!fjButtonControls.GetInstance().RightBumper(playerNum))
		{
			// Releasing the bumper withdraws any shoot-position request; this class only ever
			// passes false.
			carryItem.RequestShootPosition(false);
			fjCameraManager.GetInstance().SetIsUsingMovieCamera(afCam, false);
		}
        else
            fjCameraManager.GetInstance().SetIsUsingMovieCamera(afCam, true);
	}
}
