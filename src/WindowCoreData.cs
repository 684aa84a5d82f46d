/// <summary>
/// What a window asks of the manager when it is shown and hidden.
/// </summary>
public class WindowCoreData
{
    /// <summary>
    /// What showing this window does to the windows already showing.
    /// </summary>
    public UIWindowShowMode showMode = UIWindowShowMode.DoNothing;

    /// <summary>
    /// When true, hiding the window destroys it (and runs its destroy action).
    /// </summary>
    public bool destroyAfterHide = false;
}
