/*
 * Cycles through a fixed ring of speech bubbles. Start clones maxSpeechBubbles of them, and it
 * must run before dropSpeech. Each message goes to the next bubble, tracks this transform and
 * shows for 5 seconds.
 */
using UnityEngine;
       
[System.Serializable]
	public class fjAvatarSpeechFocus : MonoBehaviour {
	
	
	public fjSpeechBubble[] speechBubbles;
	public int maxSpeechBubbles = 3;
	protected int nextBubble=0;
	public Camera targetCamera;
	
	/// <summary>
	/// Fills the array with maxSpeechBubbles clones of the scene's speech bubble.
	/// </summary>
	public void Start(){
		speechBubbles = new fjSpeechBubble[maxSpeechBubbles];
		for(int i = 0; i < maxSpeechBubbles; i++)
			speechBubbles[i] = fjSpeechBubble.GetInstance().GenerateSpeachBubble();
	}
	
	public virtual void dropSpeech(string message){
		speechBubbles[nextBubble].setTrackTransfrom(transform);
		StartCoroutine( speechBubbles[nextBubble].UpdateMessage(message,string.Empty,string.Empty,5.0f));
		nextBubble++;
		// With 3 bubbles, a fourth message reuses bubble 0, replacing whatever it still showed.
		if(nextBubble >= maxSpeechBubbles) nextBubble = 0;
	}
}
