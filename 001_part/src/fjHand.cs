/// <summary>
/// Serializable hand, hold-animation and hold-kind enums; each defaults to its first value.
/// </summary>
[System.Serializable]
public enum fjHand
{
	LEFT,
	RIGHT,
	BOTH
}

[System.Serializable]
public enum fjHoldAnimationType
{
	NONE,
	FISTS,
	LIGHT_SWORD,
	HEAVY_SWORD
}

[System.Serializable]
public enum fjHoldType
{
	HOLD,
	WEAR,
	GUN,
	MELEE
}
