/*
 * Spins fan blades and pushes rigidbodies inside its trigger along the fan's forward axis. In
 * variable mode, power comes from fanControls.variablePowerValue in -1..1, which also sets the
 * wind display, capsule position and volume. In constant mode the inspector power is used. In both
 * modes pitchTarget rises while bodies are pushed and settles back toward 1.
 */
using UnityEngine;

[System.Serializable]
public class fjFanController : MonoBehaviour {
	
	public Transform blades;
	
	public float power=10;
	
	public AudioSource audioSource;
	public float pitchTarget = 1;
	protected float lastPitch = 1;
	
	protected CapsuleCollider  capsule;	

	public bool useVariable ;
	public fjVariableFanControls fanControls = new fjVariableFanControls();
	
	public virtual void Start( ) {
		capsule =  gameObject.GetComponent<CapsuleCollider>();
	}
	
	public virtual void Update () {
		
		if(useVariable) 
			UpdateVariable();
		else 
			UpdateConstant();
	}
	
	public virtual void SetVariableFanPower(float v)
	{
		// Clamps to -1..1, so 1.7 becomes 1 and -2 becomes -1.
		v = v >= -1 ? (v <= 1 ? v : 1) : - 1;
		fanControls.variablePowerValue = v;
	}
	
	public virtual void UpdateVariable()
	{
		// Maps -1..1 to power -120..160, e.g. 0 gives 20 and 1 gives 160; negative power spins the
		// blades and pushes backwards.
		power =  (fanControls.variablePowerValue * 700 + 100) / 5;
		blades.localEulerAngles = new Vector3(blades.localEulerAngles.x,blades.localEulerAngles.y,(blades.localEulerAngles.z + (Time.deltaTime * power * 5)));
		
		// Values within ±0.3 count as idle: the wind display is hidden and flattened, and the
		// capsule is left where it was.
		if(fanControls.variablePowerValue > .3f || fanControls.variablePowerValue < -.3f)
		{
			float val = fanControls.variablePowerValue;
			
			if(val < 0) {
				// Pushes the display length 0.6 away from zero, so -0.5 becomes -1.1; a negative z
				// scale points the wind backwards.
				val -= .6f;
				// The trigger capsule moves to the side the air is blowing toward: -2.4 for
				// suction, 4.5 for blowing.
				if(capsule)
					capsule.center = new Vector3 ( capsule.center.x,capsule.center.y,-2.4f);
				
			}
			else
			{
				if(capsule)
					capsule.center = new Vector3 ( capsule.center.x,capsule.center.y,4.5f);
				val += .6f;
				
			}
			fanControls.fanWindDisplay.renderer.enabled = true;
			fanControls.fanWindDisplay.localScale = new Vector3( fanControls.fanWindDisplay.localScale.x,fanControls.fanWindDisplay.localScale.y,val);
		}
		else
		{
			fanControls.fanWindDisplay.renderer.enabled = false;
			fanControls.fanWindDisplay.localScale = new Vector3( fanControls.fanWindDisplay.localScale.x,fanControls.fanWindDisplay.localScale.y,0);
		}
		
		
		if(audioSource != null) 
		{
			// Volume is the absolute power value, so full suction is as loud as full blowing.
			audioSource.volume = fanControls.variablePowerValue >= 0 ? fanControls.variablePowerValue : -fanControls.variablePowerValue;
			// Pitch eases back toward 1 at a rate of deltaTime times 5 and snaps to exactly 1 once
			// it drops below 1.01.
			if(pitchTarget > 1.01f)
				pitchTarget =Mathf.Lerp(pitchTarget, 1, Time.deltaTime * 5);
			else
				pitchTarget = 1;
			
			// The pitch is written only when it changes, so an idle fan does not reset it every
			// frame.
			if(lastPitch != pitchTarget)
			{
				audioSource.pitch = pitchTarget;
				lastPitch = pitchTarget;
			}
		}
		
	}
	
	public virtual void UpdateConstant () {
		blades.RotateAround(blades.position, blades.forward, (Time.deltaTime * power * 4));
		
		if(audioSource != null) 
		{
			if(pitchTarget > 1.01f)
				pitchTarget =Mathf.Lerp(pitchTarget, 1, Time.deltaTime * 5);
			else
				pitchTarget = 1;
			
			if(lastPitch != pitchTarget)
			{
				audioSource.pitch = pitchTarget;
				lastPitch = pitchTarget;
			}
		}
	}
	
	
	public virtual void OnTriggerStay ( Collider other  ) {
		
		Rigidbody rig = other.attachedRigidbody;
		if(rig)
		{
			bool isHit = true;
			rig.gameObject.SendMessage("HitFan", SendMessageOptions.DontRequireReceiver);
			// While physics is frozen, HitFan is still sent, but no force is applied and the pitch
			// does not rise.
			if(!BodyMovementManager.GetInstance().physicsFrozen)
			{
				// Torque scales with the body's mass, but the force does not, so light bodies are
				// pushed harder.
				rig.AddTorque( transform.forward * power * Time.deltaTime * 200 * rig.mass );
				pitchTarget += 0.5f * Time.deltaTime;
				// Each second a body stays in the trigger raises pitchTarget by 0.5, capped at 3.
				pitchTarget = pitchTarget <= 3 ? pitchTarget : 3;
				rig.AddForce(transform.forward  * power * Time.deltaTime * 100);	
			}
		}
	}
	public virtual void Main () {
	}
}
