/// <summary>
/// Serializable enums naming weapon fixings and the action taken when a circle shot is done.
/// </summary>
[System.Serializable]
public enum WeaponFixing
{
	SIGHT,
	SCOPE,
	TORCH
}

[System.Serializable]
public enum WhenDoneCircleShot
{
	Nothing,
	Inactivate,
	Destroy
}
