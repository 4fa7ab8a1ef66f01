/*
 * Opens a two-part door by moving a top piece by moveUp and a bottom piece by moveDown along local
 * Y, following an fjAutoDoorTrigger's 0..1 value. Start records the closed and open heights once
 * and subscribes RenderDoors. If the trigger or either piece is missing, it never subscribes.
 */
using UnityEngine;

[System.Serializable]
public class fjMouthDoor : MonoBehaviour
{
		public Transform doorTop;
		public Transform doorBottom;
		
		public float moveUp= 1f;
		public float moveDown= -1f;
		
		public fjAutoDoorTrigger trigger;
	
		protected float closedTopY;
		protected float closedBottomY;
		protected float openTopY;
		protected float openBottomY;
		
		public virtual void Start ()
		{
				if (!trigger)
						trigger = (fjAutoDoorTrigger)GetComponent(typeof(fjAutoDoorTrigger));
				if (!trigger) return;
				if (!doorTop || !doorBottom) return;
				closedTopY = doorTop.localPosition.y;
				closedBottomY = doorBottom.localPosition.y;
				openTopY= doorTop.localPosition.y + moveUp;
				openBottomY = doorBottom.localPosition.y + moveDown;
				trigger.AddCallback(RenderDoors);
		}
	
		public virtual void RenderDoors (float state)
		{
				var doorY = closedTopY + (-closedTopY+openTopY)*state;
				Vector3 localPosition = doorTop.localPosition;
				localPosition.y = doorY;
				doorTop.localPosition = localPosition;
				
				// With the defaults the pieces part evenly: at state 0.5 the top sits 0.5 above
				// its closed height and the bottom 0.5 below.
				doorY = closedBottomY + (-closedBottomY+openBottomY)*state;
				localPosition = doorBottom.localPosition;
				localPosition.y = doorY;
				doorBottom.localPosition = localPosition;
		}
}
