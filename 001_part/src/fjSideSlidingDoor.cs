/*
 * Slides two door leaves along doorVector, the left by moveLeft and the right by moveRight times
 * that vector, following an fjAutoDoorTrigger's 0..1 value. Start stores both closed and open
 * local positions once and subscribes RenderDoors.
 */
using UnityEngine;

[System.Serializable]
public class fjSideSlidingDoor : MonoBehaviour
{
		public Transform doorRight;
		public Transform doorLeft;
		
		public Vector3 doorVector= new Vector3(0f, 0f, 1f);
		public float moveLeft= 1f;
		public float moveRight= -1f;
		
		
		public fjAutoDoorTrigger trigger;
	
		protected Vector3 closedLeft;
		protected Vector3 closedRight;

		protected Vector3 openLeft;
		protected Vector3 openRight;
		
		public virtual void Start ()
		{
				if (!trigger)
						trigger = (fjAutoDoorTrigger)GetComponent(typeof(fjAutoDoorTrigger));
				if (!trigger) return;
				if (!doorLeft || !doorRight) return;
				closedLeft = doorLeft.localPosition;
				closedRight = doorRight.localPosition;
			
				openLeft = doorLeft.localPosition + moveLeft * doorVector;
				openRight = doorRight.localPosition + moveRight * doorVector;
			
				trigger.AddCallback(RenderDoors);
		}
	
		public virtual void RenderDoors (float state)
		{
				// Whole positions are blended. With doorVector (0,0,1) and state 0.5, the left
				// leaf moves +0.5 in Z and the right leaf -0.5.
				doorLeft.localPosition = closedLeft + (-closedLeft+openLeft)*state;
				doorRight.localPosition = closedRight + (-closedRight+openRight)*state;
		}
}
