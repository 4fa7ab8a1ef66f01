/*
 * Provides one scene jumper, reusing or creating a "Default Scene Jumper" object that survives
 * scene loads. GoToScene stores the target in the NextScene preference and opens LoadingScene,
 * which reads it back.
 */
using UnityEngine;

[System.Serializable]
public class fjSceneJumper : MonoBehaviour {

	[System.NonSerialized]
	static fjSceneJumper instance;
	
	public static fjSceneJumper GetInstance()
	{ 
		if(!instance)
		 {
			GameObject newObj = GameObject.Find("Default Scene Jumper");
			if(!newObj)
				newObj = new GameObject("Default Scene Jumper");
			instance = (fjSceneJumper)newObj.GetComponent(typeof(fjSceneJumper));
			if(!instance)
				instance = (fjSceneJumper)newObj.AddComponent(typeof(fjSceneJumper));
			// Marking the object persistent keeps the cached instance valid after the scene
			// changes.
			DontDestroyOnLoad(newObj);
		}
		return instance; 
	}

	public virtual void GoToScene(string scene)
	{
		PlayerPrefs.SetString("NextScene", scene);
		Application.LoadLevel("LoadingScene");
	}
}
