using UnityEngine;

/// <summary>
/// A trigger that offers the frog an action; fjCharacterInteraction keeps the one it is in.
/// </summary>
[System.Serializable]
public class fjTriggerFrogAction : MonoBehaviour
{
}
