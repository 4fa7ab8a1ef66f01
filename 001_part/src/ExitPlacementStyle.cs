/// <summary>
/// How a frog leaves an fjFrogPlacement (ExitStyle.exitPlacementStyle, read by
/// fjRagdollController.ReleaseHold): STAND gets up at once, LIMP drops into ragdoll, LAUNCH drops it
/// into ragdoll for whatever throws it. STAND is first, so it is the default.
/// </summary>
[System.Serializable]
public enum ExitPlacementStyle
{
	STAND,
	LIMP,
	LAUNCH
}
