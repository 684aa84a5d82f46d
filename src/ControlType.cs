/// <summary>
/// Lists five input layouts numbered 0 to 4, with hand signs as the zero default.
/// </summary>
public enum ControlType 
{
    HandSignDir = 0,
    TwoButtonDir = 1,
    FourButtonDir = 2,
    LeftRightDir = 3,
	LeftDirRightAB = 4
}
