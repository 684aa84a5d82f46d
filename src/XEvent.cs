/// <summary>
/// Declares a listener type that takes a name string and an integer id.
/// </summary>
public delegate void XEventListener(string name, int id);
