using UnityEngine;

/// <summary>
/// Combat component of a frog's character; fjFrogControllerBase finds it in its children.
/// </summary>
[System.Serializable]
public class fjCombatController : MonoBehaviour
{
}
