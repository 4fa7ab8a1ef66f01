using UnityEngine;

[System.Serializable]
public class SceneNavigator : MonoBehaviour {

	[System.NonSerialized]
	static SceneNavigator instance;

	/// <summary>
	/// Reuses or creates the "Default Scene Navigator" object and keeps it across scene loads.
	/// </summary>
	public static SceneNavigator GetInstance()
	{
		if(!instance)
		{
			GameObject newObj = GameObject.Find("Default Scene Navigator");
			if(!newObj)
				newObj = new GameObject("Default Scene Navigator");
			instance = (SceneNavigator)newObj.GetComponent(typeof(SceneNavigator));
			if(!instance)
				instance = (SceneNavigator)newObj.AddComponent(typeof(SceneNavigator));
			DontDestroyOnLoad(newObj);
		}
		return instance;
	}

	/// <summary>
	/// Called by the loading scene when its wait is over: loads the scene fjSceneJumper stored.
	/// </summary>
	public virtual void loadingSceneComplete()
	{
		Application.LoadLevel(PlayerPrefs.GetString("NextScene", "navigation"));
	}
}
