using System.Text;
using UnityEngine;

/// <summary>
/// Keeps the run's score: a landed trick scores the action table's score at the player's level of
/// it, times the rider's and board's score bonus; tasks and boxes add their own scores. Every score
/// is doubled while the energy bar burns, fills that bar, and shows on its total label; reaching
/// the mission's aimScore wins the run. Landing (or leaving the tube) also credits the finished
/// tasks and lets the next trick's icon show. The win, the points, the landed tricks and the tube
/// stunts count toward their achievements.
/// </summary>
public class PointMananger : MonoBehaviour
{
    public TaskManager taskManager;
    public EnergyManager energyManager;
    public ActionShowGroupManager actionShowGroup;
    // The part of a score that goes into the energy bar (full at 100).
    public float energyScale = 0.2f;

    private float scoreScale = 1f;
    private int totleScore = 0;
    private StringBuilder str = new StringBuilder();

    void Start()
    {
        flushScore();
    }

    public void setScoreScale(float scale)
    {
        scoreScale = scale;
    }

    public void addScore(int score)
    {
        energyManager.addScore(score, energyScale);
        if (energyManager.IsDoubleScore())
        {
            score *= 2;
        }
        totleScore += score;
        Settings.addAchieveValue(1, score);
        flushScore();
        if (totleScore >= GameState.Instance.getGameData().aimScore && !GameState.Instance.isGameFinished())
        {
            GameState.Instance.setGameWin();
            Settings.addAchieveValue(0);
        }
    }

    void flushScore()
    {
        energyManager.totleScore.text = ZHelp.getNumFormat(str, totleScore);
    }

    public int TotleScore
    {
        get { return totleScore; }
    }

    public void goInSkyInit()
    {
        actionShowGroup.initLock();
    }

    /// <summary>
    /// Each frame in the air: the rider's height over the crest (in JumpHeightScale units) and the
    /// degrees turned so far. Only the landed trick scores, so nothing is kept from them.
    /// </summary>
    public void updateActionState(float heightRatio, float angle)
    {
    }

    /// <summary>
    /// Landing from a jump: the trick made in the air scores if the landing held.
    /// </summary>
    public void goInWaterClear(bool isActed, int actionId)
    {
        clearAction(isActed, actionId);
        // Tutorial step 8 (ended by a tap on the background): after the first tricks, the score.
        if (isActed && TutorManager.Instance.isNeedShowTutor(8))
        {
            Transform label = energyManager.totleScore.transform;
            TutorManager.Instance.addShowHintTutor(label.parent, label, true);
            TutorManager.Instance.addShowDiscribeTutor("Make stunts to reach the target score");
        }
    }

    /// <summary>
    /// Leaving the tube: the trick made in it scores.
    /// </summary>
    public void goOutFromWaterClear(bool isActed, int actionId)
    {
        if (isActed)
        {
            Settings.addAchieveValue(4);
        }
        clearAction(isActed, actionId);
    }

    void clearAction(bool isActed, int actionId)
    {
        if (isActed)
        {
            addScore(Mathf.RoundToInt(AttributionInfo.getCurActionInfo(actionId).score * scoreScale));
            Settings.addAchieveValue(2);
        }
        taskManager.calcTaskFinished(isActed);
        actionShowGroup.initLock();
    }

    public void setSuccessActionUI(ActionKind actKind)
    {
        actionShowGroup.setSuccessActionUI(actKind);
    }

    public void showActionSuccedUI(bool isHasSound)
    {
        actionShowGroup.showActionSuccedUI(isHasSound);
    }

    public void ShowActionSuccedUI(ActionKind actKind)
    {
        actionShowGroup.addShowAction(actKind);
    }
}
