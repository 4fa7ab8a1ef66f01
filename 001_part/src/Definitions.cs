using UnityEngine;

/// <summary>
/// Game-wide lookups shared by scene objects; MainCamera is the camera tagged MainCamera.
/// </summary>
[System.Serializable]
public class Definitions
{
	[System.NonSerialized]
	static Definitions instance;

	public static Definitions GetInstance()
	{
		if(instance == null)
			instance = new Definitions();
		return instance;
	}

	public virtual Camera MainCamera()
	{
		return Camera.main;
	}
}
