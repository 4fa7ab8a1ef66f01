using UnityEngine;

/// <summary>
/// Holds whether body movement is frozen. While physicsFrozen is set, the game's pushes (tool box
/// forces, fans, conveyor belts) and the frogs' item interaction pause.
/// </summary>
[System.Serializable]
public class BodyMovementManager : MonoBehaviour
{
	[System.NonSerialized]
	public static BodyMovementManager instance;
	public bool physicsFrozen;

	/// <summary>
	/// Lazily resolves the singleton: an existing component in the scene first, then a
	/// "_BodyMovementManager" object (created if absent), adding the component to it if needed.
	/// </summary>
	public static BodyMovementManager GetInstance()
	{
		if (!instance)
		{
			instance = (BodyMovementManager)Object.FindObjectOfType(typeof(BodyMovementManager));
			if (!instance)
			{
				GameObject manager = GameObject.Find("_BodyMovementManager");
				if (manager == null)
					manager = new GameObject("_BodyMovementManager");
				instance = (BodyMovementManager)manager.GetComponent(typeof(BodyMovementManager));
				if (!instance)
					instance = (BodyMovementManager)manager.AddComponent(typeof(BodyMovementManager));
			}
		}
		return instance;
	}

	public virtual bool IsFrozen()
	{
		return physicsFrozen;
	}
}
