/// <summary>
/// Names five directions numbered 0 to 4, with NULL as 5.
/// </summary>
public enum DirectionKind
{
	left = 0,
	right = 1,
	up = 2,
	front = 3,
	back = 4,
	NULL = 5
}
