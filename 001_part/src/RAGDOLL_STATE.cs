/// <summary>
/// What drives a frog's ragdoll limbs (fjRagdollController.ragdollState). ANIMATING is first, so a
/// new controller starts with the limbs following the animated skeleton; RAGDOLL hands them to
/// physics; PLACEMENT maps them onto an fjFrogPlacement (seats, holds).
/// </summary>
[System.Serializable]
public enum RAGDOLL_STATE
{
	ANIMATING,
	RAGDOLL,
	PLACEMENT
}
