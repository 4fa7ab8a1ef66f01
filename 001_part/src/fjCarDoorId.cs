/// <summary>
/// Serializable car door identifiers; MISC is 4, after the four positioned doors.
/// </summary>
[System.Serializable]
public enum fjCarDoorId
{
	FRONT_LEFT,
	FRONT_RIGHT,
	BACK_LEFT,
	BACK_RIGHT,
	MISC
}
