/// <summary>
/// Serializable flow direction: inward is 0 and outward is 1, in declaration order.
/// </summary>
[System.Serializable]
public enum Suimono_FX_FlowType
{
	inward,
	outward,
}
