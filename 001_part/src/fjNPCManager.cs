using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the NPC frogs that are still alive. On creation it takes every NPC frog of the scene;
/// a frog that dies is removed with RemoveNPC.
/// </summary>
[System.Serializable]
public class fjNPCManager : MonoBehaviour
{
	[System.NonSerialized]
	public static fjNPCManager instance;
	protected List<fjFrogData> npcs = new List<fjFrogData>();

	/// <summary>
	/// Lazily resolves the singleton: an existing component in the scene first, then a
	/// "_fjNPCManager" object (created if absent), adding the component to it if needed.
	/// </summary>
	public static fjNPCManager GetInstance()
	{
		if (!instance)
		{
			instance = (fjNPCManager)Object.FindObjectOfType(typeof(fjNPCManager));
			if (!instance)
			{
				GameObject manager = GameObject.Find("_fjNPCManager");
				if (manager == null)
					manager = new GameObject("_fjNPCManager");
				instance = (fjNPCManager)manager.GetComponent(typeof(fjNPCManager));
				if (!instance)
					instance = (fjNPCManager)manager.AddComponent(typeof(fjNPCManager));
			}
		}
		return instance;
	}

	public virtual void Awake()
	{
		foreach (Object o in Object.FindObjectsOfType(typeof(fjFrogData)))
		{
			fjFrogData fData = (fjFrogData)o;
			if (fData.isNPC && !npcs.Contains(fData))
				npcs.Add(fData);
		}
	}

	/// <summary>
	/// Removes the frog from the NPCs, along with any that were destroyed meanwhile; a frog that
	/// is not held is ignored.
	/// </summary>
	public virtual void RemoveNPC(fjFrogData fData)
	{
		npcs.RemoveAll(npc => npc == null || npc == fData);
	}
}
