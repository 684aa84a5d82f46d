/// <summary>
/// Picks a window's collider setup: none, normal, or with a background.
/// </summary>
public enum UIWindowColliderMode{
	None = 0,
	Normal = 1,
	WithBg = 2
}
