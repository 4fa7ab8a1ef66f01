/*
 * Swings a door by rotateDoor degrees about one local axis chosen by doorAxis, blending that Euler
 * angle with an fjAutoDoorTrigger's 0..1 value. Start reads the closed angle on the chosen axis,
 * adds rotateDoor to get the open angle, and subscribes RenderDoors.
 */
using UnityEngine;

[System.Serializable]
public class fjRotatingDoor : MonoBehaviour
{
		public Transform door;
		
		public float rotateDoor= 105;
		
		public DoorSlideAxis doorAxis= DoorSlideAxis.Y;
		
		public fjAutoDoorTrigger trigger;
	
		protected float closedValue;
		protected float openValue;
		
		public virtual void Start ()
		{
				if (!trigger)
						trigger = (fjAutoDoorTrigger)GetComponent(typeof(fjAutoDoorTrigger));
				if (!trigger) return;
				if (!door) return;
				// The stored angles belong to the axis read here. Changing doorAxis after Start
				// makes RenderDoors write them onto a different axis.
				var doorAxis = this.doorAxis;
				if (doorAxis == DoorSlideAxis.X)
				{
						closedValue = door.localEulerAngles.x;
						openValue = door.localEulerAngles.x + rotateDoor;
				}
				else if (doorAxis == DoorSlideAxis.Y)
				{
						closedValue = door.localEulerAngles.y;
						openValue = door.localEulerAngles.y + rotateDoor;
				}
				else if (doorAxis == DoorSlideAxis.Z)
				{
						closedValue = door.localEulerAngles.z;
						openValue = door.localEulerAngles.z + rotateDoor;
				}
				trigger.AddCallback(RenderDoors);
		}
	
		public virtual void RenderDoors (float state)
		{
				var doorAxis = this.doorAxis;
				if (doorAxis == DoorSlideAxis.X)
				{
						// Example: closed angle 10 with rotateDoor 105 gives 10 + 105*0.5 = 62.5
						// at state 0.5. The other two Euler components are read back and rewritten
						// unchanged.
						var x = closedValue + (-closedValue+openValue)*state;
						Vector3 localEulerAngles = door.localEulerAngles;
						localEulerAngles.x = x;
						door.localEulerAngles = localEulerAngles;
				}
				else if (doorAxis == DoorSlideAxis.Y)
				{
						var y = closedValue + (-closedValue+openValue)*state;
						Vector3 localEulerAngles = door.localEulerAngles;
						localEulerAngles.y = y;
						door.localEulerAngles = localEulerAngles;
				}
				else if (doorAxis == DoorSlideAxis.Z)
				{
						var z = closedValue + (-closedValue+openValue)*state;
						Vector3 localEulerAngles = door.localEulerAngles;
						localEulerAngles.z = z;
						door.localEulerAngles = localEulerAngles;
				}
		}
}
