using UnityEngine;

/// <summary>
/// The action list of an NPC frog, held on its fjFrogData object and handed to its
/// fjPathFindingProxy.
/// </summary>
[System.Serializable]
public class fjNPCActions : MonoBehaviour
{
}
