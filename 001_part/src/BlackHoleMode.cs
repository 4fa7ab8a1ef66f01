/// <summary>
/// How a BlackHoleObject moves the bodies in its radius: REPEL pushes them away, ATTRACT pulls them in.
/// </summary>
public enum BlackHoleMode
{
	REPEL,
	ATTRACT
}
