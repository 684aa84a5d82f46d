/// <summary>
/// Says what showing a window does to the other windows, with DoNothing as the default.
/// </summary>
public enum UIWindowShowMode
{
    DoNothing = 0,
    HideOtherWindow = 1,
    DestoryOtherWindow = 2
}
