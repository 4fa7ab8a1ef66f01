using UnityEngine;

/// <summary>
/// One frame of a frog's input, as fjFrogSystem reads it from the pad (or an NPC builds it):
/// movement and look relative to the camera, and the buttons.
/// </summary>
[System.Serializable]
public class fjRagdollFrogInput
{
	public Vector3 camForward;
	public Vector3 move;
	public Vector3 stick;
	public Vector3 lookPos;
	public Vector3 lookInput;
	public bool strafe;
	public bool jump;
	public bool jumpDown;
	public bool exitRagdoll;
}
