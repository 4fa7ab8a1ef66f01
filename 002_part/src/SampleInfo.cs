/*
 * Redraws an immediate-mode info panel on every OnGUI pass: a description label, then one
 * horizontal row holding a documentation label and a button that opens the tween library's web
 * page when clicked.
 */
using UnityEngine;

/// <summary>
/// Sample info for iTween examples.
/// </summary>
public class SampleInfo : MonoBehaviour {
	
	void OnGUI () {
		GUILayout.Label ("iTween can spin, shake, punch, move, handle audio, fade color and transparency \nand much more with each task needing only one line of code.");
		// BeginHorizontal must be matched by the EndHorizontal below within the same OnGUI call,
		// or GUILayout reports mismatched layout groups.
		GUILayout.BeginHorizontal();
		
		GUILayout.Label ("iTween works with C#, JavaScript and Boo. For full documentation and examples visit:");
		
		if(GUILayout.Button("http://itween.pixelplacement.com")){
			Application.OpenURL("http://itween.pixelplacement.com");
		}
		
		GUILayout.EndHorizontal();
	}
}
