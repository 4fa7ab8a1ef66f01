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
				// The axis is read at Start; changing it later blends from the wrong captured
				// closed angle.
				var doorAxis = this.doorAxis;
				if (doorAxis == DoorSlideAxis.X)
				{
						closedValue = door.localEulerAngles.x;
						// openValue may exceed 360; interpolating the unwrapped value keeps the
						// swing going the intended way.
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
						// e.g. closed 0, rotateDoor 105, state 0.5 gives 52.5 degrees.
						var num = closedValue + (0f-closedValue+openValue)*state;
						Vector3 localEulerAngles = door.localEulerAngles;
						var x = num;
						localEulerAngles.x = x;
						door.localEulerAngles = localEulerAngles;
				}
				else if (doorAxis == DoorSlideAxis.Y)
				{
						var num2 = closedValue + (0f-closedValue+openValue)*state;
						Vector3 localEulerAngles2 = door.localEulerAngles;
						var y = num2;
						localEulerAngles2.y = y;
						door.localEulerAngles = localEulerAngles2;
				}
				else if (doorAxis == DoorSlideAxis.Z)
				{
						var num3 = closedValue + (0f-closedValue+openValue)*state;
						Vector3 localEulerAngles3 = door.localEulerAngles;
						var z = num3;
						localEulerAngles3.z = z;
						door.localEulerAngles = localEulerAngles3;
				}
		}
}
