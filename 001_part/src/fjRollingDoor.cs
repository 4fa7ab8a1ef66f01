/*
 * Rolls a door open in two phases driven by an fjAutoDoorTrigger's 0..1 value. The door first
 * pushes back along local Z, then slides along X while spinning about Z. Start records the closed
 * and open values once and subscribes RenderDoors.
 */
using UnityEngine;

[System.Serializable]
public class fjRollingDoor : MonoBehaviour
{
		public Transform rollDoor;
		
		public float pushBack = 1f;
		public float pushSide = 1f;
		public float rot = 120f;
		
		public fjAutoDoorTrigger trigger;
	
		protected float closedBack;
		protected float closedSide;
		protected float closedRot;
	
		protected float openBack;
		protected float openSide;
		protected float openRot;
		
		public virtual void Start ()
		{
				if (!trigger)
						trigger = (fjAutoDoorTrigger)GetComponent(typeof(fjAutoDoorTrigger));
				if (!trigger) return;
				if (!rollDoor) return;
				closedBack = rollDoor.localPosition.z;
				closedSide = rollDoor.localPosition.x;
				closedRot = rollDoor.localEulerAngles.z;

				openBack= rollDoor.localPosition.z + pushBack;
				openSide= rollDoor.localPosition.x + pushSide;
				openRot= rollDoor.localEulerAngles.z + rot;
				
				trigger.AddCallback(RenderDoors);
		}
	
		public virtual void RenderDoors (float state)
		{
				// The back push uses the first quarter of the range: a = min(state*4, 1). Slide
				// and spin use the rest: b = max((state-0.25)*4/3, 0). At state 0.25, a is 1 and b
				// is 0; at 0.625, b is 0.5; at 1, both are 1.
				var backPhase = state*4f;
				var a = (backPhase > 1f) ? 1f : backPhase;
				var slidePhase = (state-0.25f) * 4f / 3f;
				var b = (slidePhase < 0) ? 0 : slidePhase;
			
				var target = closedBack + (-closedBack+openBack)*a;
				Vector3 localPosition = rollDoor.localPosition;
				localPosition.z = target;
				rollDoor.localPosition = localPosition;
		
				target = closedSide + (-closedSide+openSide)*b;
				localPosition = rollDoor.localPosition;
				localPosition.x = target;
				rollDoor.localPosition = localPosition;
		
				target = closedRot + (-closedRot+openRot)*b;
				Vector3 localEulerAngles = rollDoor.localEulerAngles;
				localEulerAngles.z = target;
				rollDoor.localEulerAngles = localEulerAngles;
		}
}
