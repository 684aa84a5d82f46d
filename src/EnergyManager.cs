/*
 * Tracks an energy score from 0 to maxScore and drives its UI: a fill bar eased toward the score,
 * a position marker, a full sign and an animated fire sprite. addScore raises the score and flags
 * a refresh, and each Update runs flushScore until the bar catches up. Pressing this object while
 * full starts a drain: the score falls at downScrollingSpeed per second, IsDoubleScore reports
 * true, and the fire effect swaps in the scrolling bar until the score reaches zero. Jump queries
 * read the last computed process and the time counted since the last draining frame.
 */
using UnityEngine;
using System.Text;

public class EnergyManager : MonoBehaviour
{
    private const string energyBarGoingName = "UI_Energy_going";
    private const string energyBarGoName = "UI_Energy_color";
    public UISprite processBar;
    public UISprite processScrollingBar;

    public UISprite fullSign;

    public UISprite fire;
    public Transform processPosSign;
    private UISprite processPosSprite;

    private float maxScore = 100;

    private float curScore;
    //缓冲
    private bool isChangedScore;
    //是否再下降
    private bool isDownScrolling;
    private float downScrollingSpeed = 10f;
    private float process;

    public float processPara = 0.25f;
    private StringBuilder str;
    private float curOnGroundTime;
    private float jumpLimitedTime = 0.5f;
    private int maxIndex = 8;
    private float deltaTimeFire = 0.08f;
    public TweenScale fireAction;
    public bool isFire;

    public UISprite bgDark;
    public UISprite doubleScore;
    public UILabel totleScore;

    private float barLenth;
    private Vector3 tmp;

    Color fireColor = new Color(1, 0.84f, 0);

    private float curTimeFire;

    private string[] fireName = { "UI_fire_1", "UI_fire_2", 
                                  "UI_fire_3", "UI_fire_4", 
                                  "UI_fire_5", "UI_fire_6",
                                  "UI_fire_7", "UI_fire_8"};
    /// <summary>
    /// The bar width is read once here and used by setProcessSignPos, so later size changes to
    /// processBar are not picked up.
    /// </summary>
    void Awake()
    {
        UIEventListener.Get(this.gameObject).onPress = fireButtonPress;
        processPosSprite = processPosSign.GetComponent<UISprite>();
        barLenth = processBar.width;
    }
    // Use this for initialization
    void Start()
    {
        str = new StringBuilder();
        // Starts at 10 of 100 energy, a process of 0.1; flushScore(true) snaps the bar to it
        // instead of easing.
        curScore = 10;

        process = curScore / maxScore;
        setProcessSignPos(process);
        flushScore(true);
        curOnGroundTime = 0;
        doubleScore.enabled = false;
        bgDark.enabled = false;
        processScrollingBar.enabled = false;
        
    }

    // Update is called once per frame
    void Update()
    {
        updateEnergyProcess();
        updateFire();
    }
    /// <summary>
    /// While draining, curOnGroundTime is zeroed before the increment at the end, so
    /// isJumpTimeLimited stays false during the drain. Reaching zero restores the normal bar and
    /// leaves isChangedScore set, so the bar then eases back down.
    /// </summary>
    void updateEnergyProcess()
    {
        if (isDownScrolling)
        {
            curOnGroundTime = 0.0f;
            // At 10 per second a full 100 drains in 10 seconds.
            curScore -= Time.deltaTime * downScrollingSpeed;
            if (curScore <= 0)
            {
                curScore = 0;
                isDownScrolling = false;
                isChangedScore = true;
                removeFireEffect();
                removeFire();
            }
            flushScore();
        }
        else if (isChangedScore)
        {
            flushScore();
        }
        else
        {
            
        }
        curOnGroundTime += Time.deltaTime;
    }
    /// <summary>
    /// Clamps process to 0..1, moves the marker, raises the fire when full or when isFire is set,
    /// and updates whichever bar is visible: the normal bar eases unless isSet, while the scrolling
    /// bar shown during the fire effect takes the value directly.
    /// </summary>
    void flushScore(bool isSet = false)
    {
        process = Mathf.Clamp01(curScore / maxScore);

        setProcessSignPos(process);

        if (curScore >= maxScore || isFire)
        {
            addFire();
        }      
        if (processBar.enabled)
        {
            if (!isSet)
            {
                // Moves a fraction deltaTime*processPara of the remaining gap each frame: from 0.1
                // toward 0.5 with deltaTime 0.02 and processPara 0.25, the fill becomes 0.1 +
                // 0.4*0.005 = 0.102, so the approach slows as it nears the target.
                processBar.fillAmount = Mathf.Lerp(processBar.fillAmount, process, Time.deltaTime * processPara);
            }
            else
            {
                processBar.fillAmount = process;
            }
        }
        else
        {
            processScrollingBar.fillAmount = process;
        }

        //show current energy
        str.Length = 0;
        str.Append((int)curScore);

        if (curScore >= maxScore)
        {
            fullSign.enabled = true;
        }
        else
        {
            fullSign.enabled = false;
        }

        // Stops the per-frame refresh once the fill has caught up with the target, up or down,
        // within ZMyth.Eps.
        if (Mathf.Abs(processBar.fillAmount - process) <= ZMyth.Eps)
        {
            isChangedScore = false;
        }
    }
    public void setDonwScrolling(bool _isDownScrolling)
    {
        isDownScrolling = _isDownScrolling;
    }
    /// <summary>
    /// Maps process 0..1 onto the bar's width centred on zero, plus a fixed offset: with barLenth
    /// 200 and process 0.25, x = 50 - 100 + 0.42 = -49.58.
    /// </summary>
    public void setProcessSignPos(float _process)
    {
        tmp = processPosSign.localPosition;
        tmp.x = _process * barLenth - (barLenth / 2) + 0.42f;

        processPosSign.localPosition = tmp;
    }
    /// <summary>
    /// Only the first call while the fire is hidden restarts the frame timer and tween and hides
    /// the marker; later calls while full leave the running animation alone.
    /// </summary>
    void addFire()
    {
        if (!fire.enabled)
        {
            processPosSprite.enabled = false;
            curTimeFire = 0.0f;
            fire.enabled = true;
            fireAction.ResetToBeginning();
            fireAction.enabled = true;
        }
    }
    void removeFire()
    {
        fire.enabled = false;
    }
    void updateFire()
    {
        if (!fire.enabled) return;

        curTimeFire += Time.deltaTime;
        // Frames advance every deltaTimeFire seconds and wrap over maxIndex names: at 0.5 s,
        // 0.5/0.08 = 6.25 gives frame 6; at 0.7 s, 8.75 gives 8, which wraps to frame 0.
        int curIndex = (int)(curTimeFire / deltaTimeFire);
        fire.spriteName = fireName[curIndex % maxIndex];
    }
    /// <summary>
    /// Ignored during the drain; otherwise adds score*scale capped at maxScore and flags the bar
    /// for refresh, and flushScore clamps the derived process to 0..1.
    /// </summary>
    public void addScore(float score, float scale = 1)
    {
        if (isDownScrolling)
            return;
        isChangedScore = true;
        curScore = Mathf.Min(curScore + score * scale, maxScore);
    }
    public float getEnergyProcess()
    {
        return process;
    }
    public bool isCanJump()
    {
        return true;
        
    }
    /// <summary>
    /// True once 0.5 s have passed since Start or since the last draining frame.
    /// </summary>
    public bool isJumpTimeLimited()
    {
        return curOnGroundTime >= jumpLimitedTime;
    }
    /// <summary>
    /// Maps process linearly onto 0.5..1.0 between 0.2 and 0.6: below 0.2 gives 0.5, 0.4 gives
    /// 0.5*0.5+0.5 = 0.75, and 0.6 or above gives 1.0.
    /// </summary>
    public float getJumpFactor()
    {
        return Mathf.Clamp01((process - 0.2f) * 2.5f) * 0.5f + 0.5f;
    }
    void addFireEffect()
    {
        doubleScore.enabled = true;
        bgDark.enabled = true;
        processBar.enabled = false;
        processScrollingBar.enabled = true;
        totleScore.color = fireColor;

    }
    /// <summary>
    /// Undoes addFireEffect and puts the marker back at the bar's left end, matching the emptied
    /// score.
    /// </summary>
    void removeFireEffect()
    {
        setProcessSignPos(0);
        processPosSprite.enabled = true;
        doubleScore.enabled = false;
        bgDark.enabled = false;
        processBar.enabled = true;
        processScrollingBar.enabled = false;
        totleScore.color = Color.white;
    }
    /// <summary>
    /// Starts the drain only on press-down while the score is full; releases and presses below full
    /// do nothing.
    /// </summary>
    void fireButtonPress(GameObject root, bool isPress)
    {
        if (isPress && curScore >= maxScore)
        {
            setDonwScrolling(true);
            addFireEffect();
        }
    }
    /// <summary>
    /// Double scoring lasts exactly as long as the drain.
    /// </summary>
    public bool IsDoubleScore()
    {
        return isDownScrolling;
    }
}
