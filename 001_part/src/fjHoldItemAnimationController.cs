using UnityEngine;

//This script holds special animation for an object that is to be swung around and also holds the animation reching functions for a frog to reach to a swing position and fix onto a transform in the case of the bat

[System.Serializable]
public class fjHoldItemAnimationController : MonoBehaviour {

	//animator to use
	public Animator animator = null;
	
	//animation profile or type
	public fjHoldAnimationType type = fjHoldAnimationType.NONE;
	
	//lead transform to set as the gripping position
	public Transform fixTransform = null;
	
	//attachment limb - this is the direction that this animator will be carried
	public fjRagdollLimbUnit attachLimb = null;
	
	//impact radius of the hit, the magnitude of the sphere spec thst will be reocongnized as an impact
	public float impactRadius = 1.5f;
	
	//how far out to check for contact think of this a sort of a forward offset
	public float impactReach = 2f;
	
	//how much to push when impact scenario is found
	public float impactStrength = 250f;
	
	//target object for the animation
	protected fjFrogCarriedItem targetObject = null;
	
	//target frog which is holding this object object
	protected fjCharacterRagdollFrog targetFrog = null;

	//start function, fixes any missing anoimation component 
	public virtual void Start() {
	
		if(!animator)
			animator = gameObject.GetComponent<Animator>();
		
	}
	
	//set the target frog so this script knows who to call back when an impact registers
	public virtual void SetTargetFrog(fjCharacterRagdollFrog _frog) {
		
		targetFrog = _frog;
	}
	
	//get the atatch limb, this is the limb this animation attaches to when the item for instance, needs to attach to the frog and also travel forward and backward with the frog
	public virtual fjRagdollLimbUnit GetAttachLimb() { return(attachLimb); }
	
	//get the lead transform, generally this is the transform in this hand that is in grabbing position
	//such as the hilt of a sword or bat
	public virtual Transform GetLeadTransform() { return(fixTransform); }
	
	//update is used to detect for attacks
	public virtual void Update() {

			// Only the holding frog's player swings it.
			if(!targetFrog)
			return;
			
			//check for button pressed, do it here so the button goes away when this object does
			bool actionDown = fjButtonControls.GetInstance().GetAction3Down(targetFrog.frogData.playerNum);
			
			// The keyboard or mouse Fire1 button is only checked when the controller button was
			// not pressed.
			if(!actionDown) 
			{
				actionDown = Input.GetButtonDown("Fire1");
			}
			
			if(actionDown)
				LaunchAttack();
	}
	
	//launch a sword attack animation, first parameter (0 means no attack, any other number means there is an attack)
	public virtual void LaunchAttack() { 
		
		// The attack parameter stays at 1 until the OnStartAttack animation event clears it.
		animator.SetInteger("attack",1);
	}

	//called when an attack occurs, meaning that an impact check should be iformed, and that the 
	//target frog should initiate an strike
	public virtual void OnApplyAttack()
	{
		// Impacts are ignored until a holding frog has been set.
		if(!targetFrog)
		return;
		
		targetFrog.ApplyImpact(this);
	}
	
	//called when an attack starts, here the attack integer is reset so that the details agrees with that
	public virtual void OnStartAttack()
	{
		// Clearing the parameter here stops a single press from retriggering the attack.
		animator.SetInteger("attack",0);
		
	}
	
	//called from an animation event when the object is released for the throw
	public virtual void OnThrowRelease() {
	
	}
	
	//called when the right leg is triggered by an armiation event
	public virtual void OnStartRightLeg() {

	}
	
	//called when the left leg is tiggered by an animation event
	public virtual void OnStartLeftLeg() {

	}
}
