/*
 * Drives a door's open amount from 0 to 1 and sends it each frame to registered listeners. A
 * trigger volume (through OnTriggerStay) or a switch (through ActivateBySwitch) calls OpenDoor,
 * which stamps openTime, holds the pad and starts movement. LateUpdate releases the pad once a
 * second passes without a refresh. It then ramps openState up while the pad is held and down while
 * it is released, and passes the new value to every callback. Door components subscribe with
 * AddCallback in their own Start.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class fjAutoDoorTrigger : MonoBehaviour
{
		public float openSpeed = 1f;
		public float closeSpeed = 1f;
		
		/// <summary>
		/// Open fraction, clamped to 0..1 in LateUpdate, where 0 is closed.
		/// </summary>
		protected float openState;
		
		/// <summary>
		/// Set by OpenDoor and cleared only when the door is fully closed. Callbacks fire only
		/// while this is set, so a held, fully open door still sends 1 every frame.
		/// </summary>
		protected bool isMoving;
		protected float openTime;
		
		protected bool padActive;
		
		private ArrayList triggerFunctions = new ArrayList();
		
		public AudioSource enterSound;
		public AudioSource exitSound;
		public bool activateBySwitch;
		protected bool isEnabled= true;

		protected bool doorOpenState;
		
		public virtual void AddCallback (System.Action<float> callback)
		{
				triggerFunctions.Add(callback);
		}
	
		public virtual void RemoveCallback (System.Action<float> callback)
		{
				triggerFunctions.Remove(callback);
		}
		
		public virtual void Start ()
		{
		}
		
		public virtual void SetEnabled (bool _bool)
		{
				isEnabled = _bool;
		}
		
		public virtual void SetPadActive (bool _bool)
		{
				padActive = _bool;
		}
		
		public virtual void OnTriggerStay (Collider other)
		{
				if(activateBySwitch) return;
				if(!isEnabled) return;
				if (fjScan.IsFrog(other.gameObject))
						OpenDoor();
		}
		
		public virtual void LateUpdate ()
		{
				// The pad counts as held for 1 second after the last OpenDoor, so OnTriggerStay
				// must keep refreshing openTime; a switch holds it for good.
				if(!activateBySwitch && Time.time - openTime > 1f)
				{
						if(padActive)
						{
								if (enterSound != null && enterSound.isPlaying) 
										enterSound.Stop();
								// The exit sound plays only if the door was above 0.9 open when
								// the pad was released.
								if (exitSound != null && openState > 0.9f)
										exitSound.Play();
						}
						padActive =false;
				}
				if(isMoving)
				{
						if (!padActive)
						{
								openState -= closeSpeed*Time.deltaTime;
								if (openState < 0)
								{
										openState = 0;
										isMoving = false;
								}
						}
						else		
						{
								openState += openSpeed*Time.deltaTime;
								if(openState > 1.0f)
										openState = 1.0f;	
						}
						
						foreach (System.Action<float> function in triggerFunctions)
								function(openState);
				}
		}
		
		public virtual void OpenDoor ()
		{
				openTime = Time.time;
				padActive = true;
				// Sounds change only when starting from rest, so the per-frame OpenDoor calls from
				// OnTriggerStay do not restart the enter sound.
				if(!isMoving)
				{	
						if (exitSound != null && exitSound.isPlaying) exitSound.Stop();
						if (enterSound != null && openState < 0.1f)
								enterSound.Play();
				}
				isMoving = true;
		}

		public virtual void ActivateBySwitch ()
		{
				if(isEnabled)
						OpenDoor();
		}

		/// <summary>
		/// Only movement stops. openState is kept, so the door stays where it was until OpenDoor
		/// runs again.
		/// </summary>
		public virtual void OnDisable ()
		{
				isMoving = false;
		}
}
