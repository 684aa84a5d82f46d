/// <summary>
/// Counts a label's number from a start value by a delta over a time, on unscaled frame time, and
/// ends exactly on start + delta.
/// </summary>
public class NumberScrollManager
{
    private int startScore;
    private int deltaScore;
    private float totalTime;
    private float curTime;
    private bool isScrolling;

    public void init()
    {
        isScrolling = false;
    }

    public void addScore(int start, int delta, float time)
    {
        startScore = start;
        deltaScore = delta;
        totalTime = time;
        curTime = 0;
        isScrolling = true;
    }

    public bool IsScrolling
    {
        get { return isScrolling; }
    }

    public int updateCurScore()
    {
        curTime += RealTime.deltaTime;
        if (curTime >= totalTime)
        {
            isScrolling = false;
            return startScore + deltaScore;
        }
        return startScore + (int)(deltaScore * curTime / totalTime);
    }
}
