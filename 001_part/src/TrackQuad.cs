/// <summary>
/// The texture coordinates of one quad of a trail ribbon.
/// </summary>
[System.Serializable]
public class TrackQuad : UVQuad
{
}
