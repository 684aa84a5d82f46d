/// <summary>
/// Orders the game states from 0 to 6, with OceanOB first and GameOver last.
/// </summary>
public enum GameStatus {
    OceanOB=0,
    GameFind=1,
    GameStart=2,
    Gaming=3,
    GameFailed=4,
    GameSucceed=5,
    GameOver=6
}
