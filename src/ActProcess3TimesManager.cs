using UnityEngine;

/// <summary>
/// The A/B press bar shown while a trick can be made (a long enough jump, or in the tube): it runs
/// down the time left, shows each press, refuses presses once the time is out or the trick has no
/// next step, rates the jump, and points a new player at the button to press (tutorial steps 4, 6,
/// 7 in the air, 15 and 16 in the tube; GameCtrl ends them on the press).
/// </summary>
public class ActProcess3TimesManager : MonoBehaviour
{
    const string pressAName = "UI_Game_a 1";
    const string pressBName = "UI_Game_b 1";

    public GameCtrl gameCtrl;
    public ActionShowGroupManager actionShowGroup;
    public UISprite timeBar;
    // One sign per press of a trick (at most 3).
    public UISprite[] pressSigns;
    public float underWaterTime = 3f;

    private bool isShowing = false;
    private bool isUnderWater = false;
    private float timeLenth = 1f;
    private float curTime = 0;
    private int pressCnt = 0;
    // StepActState bits of the buttons the next press may use.
    private int nextAction = 0;

    void Update()
    {
        curTime += Time.deltaTime;
        timeBar.fillAmount = 1 - Mathf.Clamp01(curTime / timeLenth);
        // A jump's bar goes when the rider is down again; any bar goes when its time is out.
        if (curTime >= timeLenth || (!isUnderWater && gameCtrl.gameControlInput.IsOnGround))
        {
            hide();
            return;
        }
        updateTutor();
    }

    public void Show()
    {
        isShowing = true;
        gameObject.SetActive(true);
        curTime = 0;
        pressCnt = 0;
        nextAction = StepActState.CAN_ADD_A | StepActState.CAN_ADD_B;
        for (int i = 0; i < pressSigns.Length; i++)
        {
            pressSigns[i].enabled = false;
        }
    }

    public void hide()
    {
        isShowing = false;
        gameObject.SetActive(false);
    }

    public void setUnderWaterTime()
    {
        isUnderWater = true;
        timeLenth = underWaterTime;
        curTime = 0;
    }

    public void setSkyTime(float skyTime)
    {
        isUnderWater = false;
        timeLenth = skyTime;
        curTime = 0;
    }

    /// <summary>
    /// A press of the trick; next holds the StepActState bits left after it (0: the trick is
    /// complete). Returns the press's number, or -1 when the bar is gone, its time is out or the
    /// trick was already complete.
    /// </summary>
    public int addPressAction(int next)
    {
        if (!isShowing || curTime >= timeLenth || nextAction == 0)
        {
            return -1;
        }
        nextAction = next;
        pressCnt++;
        return pressCnt;
    }

    /// <summary>
    /// Shows the last press as A (0) or B (1).
    /// </summary>
    public void setClickFootHandColorState(int ab)
    {
        UISprite sign = pressSigns[pressCnt - 1];
        sign.spriteName = ab == 0 ? pressAName : pressBName;
        sign.enabled = true;
    }

    public bool IsHasNextAction
    {
        get { return nextAction != 0; }
    }

    /// <summary>
    /// Rates the jump by its height tier (1 good, 2 great, 3 extreme).
    /// </summary>
    public void addJumpScorePerformance(int jumpLevel)
    {
        actionShowGroup.addActionPerformance(jumpLevel);
    }

    void updateTutor()
    {
        TutorManager tm = TutorManager.Instance;
        bool canA = (nextAction & StepActState.CAN_ADD_A) != 0;
        bool canB = (nextAction & StepActState.CAN_ADD_B) != 0;
        if (isUnderWater)
        {
            if (canA && (tm.isNeedShowTutor(15) || tm.isNeedShowTutor(16)))
            {
                addButtonTutor(gameCtrl.rightButtonA, "Press A to make a stunt in the wave");
            }
        }
        else if (canA && (tm.isNeedShowTutor(4) || tm.isNeedShowTutor(6)))
        {
            addButtonTutor(gameCtrl.rightButtonA, "Press A to make a stunt");
        }
        else if (canB && tm.isNeedShowTutor(7))
        {
            addButtonTutor(gameCtrl.rightButtonB, "Press B to make a stunt");
        }
    }

    void addButtonTutor(GameObject button, string str)
    {
        TutorManager.Instance.addShowButtonClickTutor(button.transform.parent, button.transform, true);
        TutorManager.Instance.addShowDiscribeTutor(str);
    }
}
