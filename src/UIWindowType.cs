/// <summary>
/// Classifies windows as normal, fixed, or dialog, with Normal as the zero default.
/// </summary>
public enum UIWindowType
{
	Normal = 0,
	Fixed = 1,
	Dialog = 2
}
