/// <summary>
/// Jump styles handed to fjCharacterAnimationBase.SetJumpStyle(int), the animator's "JumpStyle"
/// value. none is -1, the value the animation resets to when no jump plays.
/// </summary>
public static class FrogHop
{
	public const int none = -1;
	public const int up = 0;
	public const int forward = 1;
	public const int doubleJump = 2;
	public const int wall = 3;
	public const int air = 4;
}
