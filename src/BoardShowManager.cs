using UnityEngine;

/// <summary>
/// Board stat bars: blue shows a board level against the best board of each stat, and green (the
/// bar set's yellow bars) shows the next level's gain behind it.
/// </summary>
public class BoardShowManager : MonoBehaviour
{
    public UIProcessManager boardData;

    const float riseTime = 0.2f;
    float[] bar = new float[4];

    /// <summary>
    /// level is a row of the board's table (0 is level 1); the green bars drop back to the blue.
    /// </summary>
    public void flushBoardInfo(int id, int level)
    {
        readBars(id, level);
        boardData.flushBlueBar(bar[0], bar[1], bar[2], bar[3]);
        boardData.flushYellowBar(bar[0], bar[1], bar[2], bar[3]);
    }

    /// <summary>
    /// level is the row of the next level, as flushBoardInfo counts them.
    /// </summary>
    public void flushGreenInfo(int id, int level)
    {
        readBars(id, level);
        boardData.flushYellowBar(bar[0], bar[1], bar[2], bar[3]);
    }

    /// <summary>
    /// level is the stored level (0 unbought, shown as level 1); the bars rise to it.
    /// </summary>
    public void addBoardInfoAddAction(int id, int level)
    {
        readBars(id, Mathf.Max(level - 1, 0));
        boardData.flushYellowBar(bar[0], bar[1], bar[2], bar[3]);
        boardData.addBlueBarRiseAction(bar[0], bar[1], bar[2], bar[3], riseTime);
    }

    void readBars(int id, int level)
    {
        BoardAttribution maxInfo = AttributionInfo.maxBoardAttribution;
        BoardAttribution info = AttributionInfo.boardData[id].getBoardInfo(level);
        bar[0] = info.contrlFactor * 1.0f / maxInfo.contrlFactor;
        bar[1] = info.jumpHeight * 1.0f / maxInfo.jumpHeight;
        bar[2] = info.coinAddtion * 1.0f / maxInfo.coinAddtion;
        bar[3] = info.scoreAddtion * 1.0f / maxInfo.scoreAddtion;
    }
}
