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
				// The push back uses the first quarter: state 0.1 gives a = 0.4, reaching 1 at
				// 0.25.
				var num = state*4f;
				var a = (num > 1f) ? 1f : num;
				// Sideways slide and rotation span the other three quarters: state 0.25 gives b =
				// 0, state 1 gives b = 1.
				var num2 = (state-0.25f) * 4f / 3f;
				var b = (num2 < 0) ? 0 : num2;
			
				var num3 = closedBack + (0f-closedBack+openBack)*a;
				Vector3 localPosition = rollDoor.localPosition;
				var y = num3;
				localPosition.z = y;
				rollDoor.localPosition = localPosition;
		
				num3 = closedSide + (0f-closedSide+openSide)*b;
				localPosition = rollDoor.localPosition;
				var x = num3;
				localPosition.x = x;
				rollDoor.localPosition = localPosition;
		
				// Euler angles are set directly, so large rot values are read back wrapped to
				// 0..360.
				num3 = closedRot + (0f-closedRot+openRot)*b;
				Vector3 localEulerAngles = rollDoor.localEulerAngles;
				var z = num3;
				localEulerAngles.z = z;
				rollDoor.localEulerAngles = localEulerAngles;
		}
}
