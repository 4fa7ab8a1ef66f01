/// <summary>
/// The local axis fjSlidingDoor moves its door along and fjRotatingDoor turns it about.
/// </summary>
[System.Serializable]
public enum DoorSlideAxis
{
	X,
	Y,
	Z
}
