/*
 * Plays this object's AudioSource on the first trigger enter only; later enters do nothing, even
 * if no AudioSource was found.
 */
using UnityEngine;

[System.Serializable]
public class fjPhysicsTriggerSound : MonoBehaviour
{
		bool hasPlayedAudio;
		
		public virtual void OnTriggerEnter ()
		{
				if(!hasPlayedAudio)
				{
						AudioSource audio = gameObject.GetComponent<AudioSource>();
						if (audio)
								audio.Play();
						hasPlayedAudio = true;
				}
		}
}
