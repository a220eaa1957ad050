/// <summary>
/// Directions numbered 0 to 5 in order; NONE is zero, the default value.
/// </summary>
public enum DIRECTION
{
	NONE = 0
	, UP = 1
	, DOWN
	, LEFT
	, RIGHT
	, RANDOM
}
