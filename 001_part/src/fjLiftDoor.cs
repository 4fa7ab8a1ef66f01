/*
 * Raises a lift transform by moveUp along local Y in step with an fjAutoDoorTrigger's 0..1 value,
 * taking the trigger from this object when none is assigned.
 */
using UnityEngine;

[System.Serializable]
public class fjLiftDoor : MonoBehaviour
{
		public Transform lift;
	
		public float moveUp= 1f;
	
		public fjAutoDoorTrigger trigger;
	
		protected float closedY;
		protected float openY;
		
		public virtual void Start ()
		{
				if (!trigger)
						trigger = (fjAutoDoorTrigger)GetComponent(typeof(fjAutoDoorTrigger));
				if (!trigger) return;
				if (!lift) return;
				closedY = lift.localPosition.y;
				openY= lift.localPosition.y + moveUp;
				trigger.AddCallback(RenderDoors);
		}
	
		public virtual void RenderDoors (float state)
		{
				// Linear blend: with closedY 2, moveUp 1 and state 0.5, y = 2 + 1*0.5 = 2.5.
				var y = closedY + (-closedY+openY)*state;
				Vector3 localPosition = lift.localPosition;
				localPosition.y = y;
				lift.localPosition = localPosition;
		}
}
