/*
 * Slides one door by displaceDoor along a local axis chosen by doorAxis, following an
 * fjAutoDoorTrigger's 0..1 value. Start records the closed coordinate on that axis, adds
 * displaceDoor to get the open one, and subscribes RenderDoors. RenderDoors rewrites only that
 * coordinate on each call.
 */
using UnityEngine;

[System.Serializable]
public class fjSlidingDoor : MonoBehaviour
{
		public Transform door;
		
		public float displaceDoor= 1;
		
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
				// closedValue and openValue belong to the axis read here. Changing doorAxis after
				// Start moves a different coordinate to these stored values.
				var doorAxis = this.doorAxis;
				if (doorAxis == DoorSlideAxis.X)
				{
						closedValue = door.localPosition.x;
						openValue = door.localPosition.x + displaceDoor;
				}
				else if (doorAxis == DoorSlideAxis.Y)
				{
						closedValue = door.localPosition.y;
						openValue = door.localPosition.y + displaceDoor;
				}
				else if (doorAxis == DoorSlideAxis.Z)
				{
						closedValue = door.localPosition.z;
						openValue = door.localPosition.z + displaceDoor;
				}
				trigger.AddCallback(RenderDoors);
		}
	
		public virtual void RenderDoors (float state)
		{
				var doorAxis = this.doorAxis;
				if (doorAxis == DoorSlideAxis.X)
				{
						// Example: closed value 0, displaceDoor 1 and state 0.3 give 0 + 1*0.3 =
						// 0.3. The other coordinates are kept from the current position.
						var coordinate = closedValue + (-closedValue+openValue)*state;
						Vector3 localPosition = door.localPosition;
						localPosition.x = coordinate;
						door.localPosition = localPosition;
				}
				else if (doorAxis == DoorSlideAxis.Y)
				{
						var coordinate = closedValue + (-closedValue+openValue)*state;
						Vector3 localPosition = door.localPosition;
						localPosition.y = coordinate;
						door.localPosition = localPosition;
				}
				else if (doorAxis == DoorSlideAxis.Z)
				{
						var coordinate = closedValue + (-closedValue+openValue)*state;
						Vector3 localPosition = door.localPosition;
						localPosition.z = coordinate;
						door.localPosition = localPosition;
				}
		}
}
