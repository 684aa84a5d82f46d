/// <summary>
/// Selects normal play, which is the zero default, or endless mode.
/// </summary>
public enum GameModel {
    normal = 0,
    endless = 1
}
