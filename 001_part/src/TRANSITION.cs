/// <summary>
/// Serializable transition modes, numbered 0 to 3 in declaration order.
/// </summary>
[System.Serializable]
public enum TRANSITION
{
	None,
	Lerp,
	Fade,
	Fade2
}
