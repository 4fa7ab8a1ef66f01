using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class fjVsModeMusic : MonoBehaviour {

	public AudioSource[] tracks;

	public float intensity = 0.2f;	// Target intensity (how modded the music is)
	
	public float displayIntensity;

	protected bool handlingSound = false;
	
	protected float matchStartTime = 0.0f;
	
	/// <summary>
	/// The match clock starts at end of frame plus two seconds. Until then matchStartTime is 0, so
	/// timePower is based on the time since the game launched.
	/// </summary>
	public IEnumerator Start () {
		yield return new WaitForEndOfFrame();
		
		StartCoroutine(WaitForStartMusic());
	}
	
	public void StartSounds()
	{
		matchStartTime = Time.time;
		StartCoroutine(StartSoundMooding());
	}
	
	public IEnumerator WaitForStartMusic()
	{
		yield return new WaitForSeconds(2);
		
		StartSounds();
	}
	
	public void OnDisable()
	{
		handlingSound = false;
	}
	
	/// <summary>
	/// Only one loop runs at a time. StartSounds starts it and OnDisable ends it.
	/// </summary>
	public IEnumerator StartSoundMooding()
	{
		if (handlingSound) yield break;
		handlingSound = true;
		
		while (handlingSound)
		{
			
			calculateIntensity();
			
			// Moves 10% of the way toward the target each frame, so the rate of change depends on
			// frame rate.
			displayIntensity = Mathf.Lerp(displayIntensity,intensity,0.1f);
			
			for (int i=0;i<tracks.Length;i++)
			{
				// Track i covers scaled intensity from i-0.5 to i+1.5, rising and falling as half
				// a sine. For example, at displayIntensity 0.5 (scaled 1.5), track 1 is at full
				// volume and tracks 0 and 2 are silent.
				float calcStart = (i - 0.5f);
				float calcEnd = (i + 1.5f);
				
				float calcIntense = ((displayIntensity*3 - calcStart) / (calcEnd - calcStart)) * 3.14159265358f;
				
				float vol  = ((displayIntensity*3 >= calcStart) && (displayIntensity*3 <= calcEnd))?
						   Mathf.Sin(calcIntense) : 0;
				
				tracks[i].volume = vol;
			}
			
			
			yield return null;
		 }
						
		
	}
	
	public void calculateIntensity()
	{
		//Calculates the master level of intensity in the music..
		//In this case, it's the closest players
		
		float timeDiff = Time.time - matchStartTime;
		// Rises from 0 to 1 over the first 60 seconds of the match, so the music stays calm early
		// on.
		float timePower = timeDiff / 60;
		
		timePower = (timePower <= 1)?((timePower >= 0)?timePower:0):1.0f;
		
		
		GameObject[] foundObjs;
		
		foundObjs = GameObject.FindGameObjectsWithTag("Player");
		
		if (foundObjs.Length >= 2)
		{
			float thisdist = 0.0f;
			
			float dist = 0.0f;
			int distCount = 0;
			
			// Every ordered pair is counted, so each distance is added twice. The average is
			// unaffected.
			for (int e=0;e<foundObjs.Length;e++)
			{
				for (int d=0;d<foundObjs.Length;d++)
				{
					
				
					if (d!=e)
					{
						
						thisdist = Vector3.Distance(foundObjs[d].transform.position,foundObjs[e].transform.position);
						
						dist += thisdist;
						
						distCount++;
					}
				}
			}
			
			if (distCount > 0)
			{
				// An average spacing of 0 gives full intensity and 150 units or more gives 0. For
				// example, 75 units gives 0.5.
				intensity = (1.0f - (dist / distCount / 150));
				
				intensity = (intensity >= 0)?((intensity <= 1)?intensity:1):0;
				
				intensity*=timePower;
			}
			else
			intensity = 0;
		}
		else
		intensity = 0;
	}

}
