/// <summary>
/// Serializable alignment anchors and display orientation; reordering members changes their stored
/// numbers.
/// </summary>
[System.Serializable]
public enum fjScaleAlignment
{
	TOPLEFT,
	TOPRIGHT,
	CENTER,
	LEFTCENTER,
	RIGHTCENTER,
	BOTTOMLEFT,
	BOTTOMRIGHT,
	TOPCENTER,
	BOTTOMCENTER
}

[System.Serializable]
public enum fjScaleDisplayMode
{
	PORTRAIT,
	LANDSCAPE
}
