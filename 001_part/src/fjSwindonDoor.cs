/*
 * Runs a two-stage, switch-operated gate: cogs turn and pillars move over 3 seconds, and the two
 * leaves move over 7 seconds. Opening runs the cog stage then the leaf stage, and closing runs
 * them in reverse. ToggleDoorState orders the stages with timed waits and flags, Update turns
 * elapsed time into the shared 0..1 value passed, and TurnCogs and OpenDoors read it each frame to
 * pose their transforms. centerDeathTrigger is switched off before opening and back on after
 * closing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class fjSwindonDoor : MonoBehaviour
{		
		protected bool doorAnimating;
		protected bool doorOpen;
		
		public Transform[] smallCogs;
		public Transform[] largeCogs;
		public Transform[] pillars;

		public Transform leftDoor;
		public Transform rightDoor;

		protected float startTurnTime;
		protected float startOpenTime;

		protected bool turnDoors;
		protected bool openingDoors;
		
		public AudioSource doorSound;
		
		protected float passed= 0;
		
		public bool isOpen;
		
		public fjDeathTrigger centerDeathTrigger;

	
		public virtual void ActivateSwitch (Hashtable _data)
		{
				StartCoroutine(ToggleDoorState());
		}
		
		public virtual IEnumerator ToggleDoorState ()
		{
				// Toggles that arrive while a sequence runs are ignored, because doorAnimating
				// clears only after the final wait.
				if (!doorAnimating)
		{
			doorAnimating = true;
			doorSound.Play();
			passed = 0;

			if (isOpen)
			{
				startOpenTime = Time.time;
				passed = 0;
				openingDoors = true; 
				StartCoroutine(OpenDoors());
				// OpenDoors loops while openingDoors is set, so clearing the flag after the wait
				// ends it. turnDoors ends TurnCogs in the same way.
				yield return new WaitForSeconds(7f);
				openingDoors = false;
				startTurnTime = Time.time;
				turnDoors = true; 
				StartCoroutine(TurnCogs());
				yield return new WaitForSeconds(3f);
				turnDoors = false;
				if(centerDeathTrigger != null)
						centerDeathTrigger.isLive = true;
				// isOpen flips only at the end, so it stays true while closing and the coroutines
				// reverse passed to run each motion backwards.
				isOpen = false;
			}
			else
			{
				if(centerDeathTrigger != null)
						centerDeathTrigger.isLive = false;
				startTurnTime = Time.time;
				turnDoors = true; 
				StartCoroutine(TurnCogs());
				yield return new WaitForSeconds(3f);
				turnDoors = false;
				startOpenTime = Time.time;
				passed = 0;
				openingDoors = true; 
				StartCoroutine(OpenDoors());
				yield return new WaitForSeconds(7f);
				isOpen = true;
			}
			openingDoors = false;
			doorAnimating = false;
		}
		}
		
		public virtual void Update ()
		{
				// Example: 1.5 seconds into the cog stage, passed is 0.5. The coroutines clamp it
				// to 0..1.
				if (turnDoors)
						passed = (Time.time - startTurnTime) / 3f;
				if (openingDoors)
						passed = (Time.time - startOpenTime) / 7f;		
		}

		public virtual void OnDisable ()
		{
				turnDoors = false;
		}

		public virtual IEnumerator TurnCogs ()
		{
		while (turnDoors)
		{
			if (passed > 1)
				passed = 1;
			else
				if (passed < 0)
				passed = 0;
			// This writes 1-passed back into the field. Update recomputes passed each frame before
			// this loop resumes, so the reversal does not build up.
			if (isOpen) passed = 1-passed;
									
			Transform t = null;
			int i= 0;

			foreach(Transform c in smallCogs)
			{
				t = c;
						// The first two small cogs turn one way and the rest turn the other way,
						// each making a full turn over the stage. Resetting to the parent's
						// rotation first makes each frame's angle absolute rather than cumulative.
						if (i >= 2)
                        {
                                t.rotation = t.parent.rotation;
                                t.RotateAround(t.position, t.right, -1 * passed * 360);
                        }
												else
					{
												t.rotation = t.parent.rotation;
												t.RotateAround(t.position, t.right, passed * 360f);
												}
				
					i ++;
			}
			
			i= 0;
			foreach(Transform c in largeCogs)
			{
				t = c;

						// Large cogs make half a turn, with the first turning opposite to the
						// others.
						if (i >= 1)
						{
								t.rotation = t.parent.rotation;
								t.RotateAround(t.position, t.right, passed * 180f);
						}
						else
						{
								t.rotation = t.parent.rotation;
								t.RotateAround(t.position, t.right, -1 * passed * 180);
						}
						i++;
			}
			
						foreach(Transform c in pillars)
			{
				t = c;
				// Pillar height runs from -8.35 at passed 0 to -0.35 at passed 1.
				t.localPosition = new Vector3(t.localPosition.x, -8.35f + 8f * passed, t.localPosition.z);
			}
			
			yield return null;
		}
		}

		public virtual IEnumerator OpenDoors ()
		{
		while (openingDoors)
		{
			if (passed > 1)
				passed = 1;
			else
				if (passed < 0)
				passed = 0;
				
			if (isOpen) passed = 1-passed;	
					
			// As passed goes from 0 to 1 along local Z, the left leaf moves from 15.89758 to 27.9
			// and the right leaf from -11.86609 to -23.8.
			leftDoor.localPosition =  new Vector3(leftDoor.localPosition.x, leftDoor.localPosition.y, 15.89758f + 12.00242f * passed);
			rightDoor.localPosition =  new Vector3(rightDoor.localPosition.x, rightDoor.localPosition.y, -11.86609f + -11.93391f * passed);
			yield return null;
		}
		}
}
