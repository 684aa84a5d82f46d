/// <summary>
/// Marks a window that has one below it to go back to; windows only hold it.
/// </summary>
public class WindowNavigationData
{
}
