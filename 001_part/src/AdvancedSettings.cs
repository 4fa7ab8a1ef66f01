/// <summary>
/// Tuning of a walking character (fjFrogControllerBase.advancedSettings), set in the Inspector.
/// </summary>
[System.Serializable]
public class AdvancedSettings
{
	public float jumpRepeatDelayTime = 0.25f;			// seconds after landing before the next jump
	public float headLookResponseSpeed = 2.0f;			// rate the look target follows its goal
	public float movingTurnSpeed = 5.0f;				// turn rate: fraction of the remaining angle turned per second
	public float stationaryTurnSpeedMlp = 1.0f;			// multiplier of the turn rate while standing still
	public float velocityToGroundTangentWeight = 0.5f;	// 0..1: how far upward motion is bent along the ground slope
	public float maxVerticalVelocityOnGround = 3.0f;	// cap of the upward speed while on the ground
	public float groundStickyEffect = 4.0f;				// how hard the ground holds the character, per unit of speed
	public float platformFriction = 7.0f;				// rate the character takes on the velocity of what it stands on
}
