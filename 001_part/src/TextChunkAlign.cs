/// <summary>
/// Serializable text alignment; CENTER is the default zero value.
/// </summary>
[System.Serializable]
public enum TextChunkAlign
{
	CENTER,
	LEFT,
	RIGHT
}
