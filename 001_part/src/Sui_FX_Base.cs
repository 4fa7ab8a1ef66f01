/// <summary>
/// Serializable enums for effect rules: how conditions combine, surface clamping, particle system
/// kind, action repetition, and the conditions tested; each defaults to its first value.
/// </summary>
[System.Serializable]
public enum Sui_FX_RuleModifiers
{
	and,
	or,
}

[System.Serializable]
public enum Sui_FX_ClampType
{
	none,
	atSurface,
	belowSurface,
	aboveSurface,
}

[System.Serializable]
public enum Sui_FX_System
{
	none,
	bubbles,
	rings,
	ringfoam,
	splash,
	splashdrops,
}

[System.Serializable]
public enum Sui_FX_ActionType
{
	none,
	once,
	repeat,
}

[System.Serializable]
public enum Sui_FX_Rules
{
	none,
	isUnderWater,
	isAboveWater,
	isAtWaterSurface,
	speedIsGreater,
	speedIsLess,
	waterDepthGreater,
	waterDepthLess,
}
