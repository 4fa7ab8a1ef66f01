/*
 * Plays one AudioSource from soundLib at a time, chosen by activeSound. Start plays it after two
 * seconds only if soundIsPlaying is set, and NextTrack cycles through the sources, wrapping to 0.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class fjMusicPlayer : MonoBehaviour {

	public AudioSource[] soundLib;
	
	public int activeSound;
	
	public bool soundIsPlaying;

	// Use this for initialization
	public void Start () {
		
		StartCoroutine(WaitForStartMusic());
	}
	
	public IEnumerator WaitForStartMusic()
	{
		yield return new WaitForSeconds(2);
		if (soundIsPlaying) startCurrentSound();
	}
	
	public void startCurrentSound()
	{
		// Indices at or past the array length are skipped, so an empty soundLib plays nothing.
		if (soundLib.Length>activeSound)
			soundLib[activeSound].Play();
	}

	public void stopCurrentSound()
	{
		if (soundLib.Length>activeSound)
			soundLib[activeSound].Stop();
	}
	
	public void NextTrack()
	{
		stopCurrentSound();
		
		activeSound++;
		if (activeSound>=soundLib.Length)
			activeSound=0;
			
		startCurrentSound();
	}

	// Update is called once per frame
	public void Update () {
	
	}
}
