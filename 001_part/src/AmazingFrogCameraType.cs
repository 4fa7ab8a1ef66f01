/// <summary>
/// The role of an fjAmazingFrogCamera, read by fjCameraManager to pick which cameras show:
/// a player's follow camera, the shared camera for all players, a movie camera item, or a camera
/// that overrides a player's camera (sights, seats).
/// </summary>
public enum AmazingFrogCameraType
{
	GAMEPLAY_CAMERA,
	SHARED_CAMERA,
	MOVIE_CAMERA,
	OVERRIDE_CAM
}
