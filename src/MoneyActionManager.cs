/*
 * Keeps a coin label in step with the coin count in Settings and animates changes as a count-up.
 * An addCoin call records the starting count, applies the change in Settings where needed and arms
 * a delay. Once the delay elapses, the label counts from the old to the new value over
 * coinJumpDelta, optionally with a scale pulse on a centred pivot. When no count-up is pending or
 * running, the label is rewritten whenever its cached count differs from Settings. The owner must
 * call update or partUpdate every frame, since Unity does not call these lower-case methods
 * itself.
 */
using UnityEngine;
using System.Text;
public class MoneyActionManager : MonoBehaviour 
{
	private UILabel moneyLabel;
    private UILabel medalLabel;
    private UILabel upgradeLabel;
    private UILabel fixToolLabel;
    private UILabel bloodToolLabel;

	private TweenScale[] actions;
	

    private int medalCnt = -1;
    /// <summary>
    /// Starts at -1 so the first partUpdate with no animation running finds a difference and writes
    /// the label.
    /// </summary>
    private int coinCnt = -1;
    private int upgradeToolCnt = -1;
    private int fixToolCnt = -1;
    private int bloodToolCnt = -1;

    /// <summary>
    /// startCnt is where the count-up begins, and deltaCnt is how far it travels to reach the
    /// Settings count.
    /// </summary>
    private int startCnt;
    private int deltaCnt;

    private StringBuilder stringBuilder;
    private bool isStartCoinJump = false;

    //跳动次数的时间
    private float coinJumpDelta = 0.5f;

    private bool isCoinJumpScaleAction;

    private float curJumpTime;

    private UIWidget.Pivot prePivot;


    #region 多后台

    /// <summary>
    /// isStart marks the delay before a count-up begins; StartDeltaTime is that delay and
    /// curStartDeltaTime the time spent in it so far.
    /// </summary>
    private bool isStart;
    private float StartDeltaTime;

    private float curStartDeltaTime;
    #endregion
    public MoneyActionManager(UILabel moneyLabel)
        : this(moneyLabel, null, null, null, null)
    {
    }

    public MoneyActionManager(UILabel moneyLabel,UILabel medalLabel)
        :this (moneyLabel ,medalLabel, null, null, null)
    {
    }
	public MoneyActionManager(UILabel moneyLabel, UILabel medalLabel, UILabel upgradeLabel, UILabel fixToolLabel, UILabel bloodToolLabel)
	{
		this.moneyLabel = moneyLabel;
        this.medalLabel = medalLabel;

        this.upgradeLabel = upgradeLabel;
        this.fixToolLabel = fixToolLabel;
        this.bloodToolLabel = bloodToolLabel;

		// The pulse tweens come from the money label, so moneyLabel must not be null.
		actions = moneyLabel.GetComponents<TweenScale>();


        isStartCoinJump = false;
        stringBuilder = new StringBuilder();
	}

	public void init()
	{
        isStartCoinJump = false;
        updateCoinJump();
	}

    /// <summary>
    /// Setting the cached count lets the next partUpdate redraw the label if Settings holds a
    /// different value.
    /// </summary>
    public void savePreCoinCnt(int value)
    {
        coinCnt = value;
    }
	public bool addCoin(int cnt)
	{
        return addCoin(cnt, Vector3.zero, 50, false);
	}
    /// <summary>
    /// For coins already added to Settings elsewhere: counts up from preCoinCnt after a 0.8 s
    /// delay, with the pulse, while coins fly from the given point to the label.
    /// </summary>
    public bool addCoin(UnityEngine.Vector3 from, float radius, int preCoinCnt)
    {
        coinCnt = preCoinCnt;
         
        addCoinJumpAction(true, preCoinCnt, 0.8f);

        MoneyFlyAction.Instance.addAction(from, radius, moneyLabel.transform.position);

        return true;
    }
    /// <summary>
    /// A zero cnt changes nothing and reports success, and a change Settings refuses returns false
    /// with no animation. Gains pulse the label, while losses only count. Flying coins delay the
    /// count by 0.8 s; otherwise it starts on the next frame.
    /// </summary>
    public bool addCoin(int cnt, UnityEngine.Vector3 from, float radius, bool isAddMoneyFlyAction)
    {
        if (cnt != 0)
        {
            // Read before the change so that it becomes the count-up's starting value.
            coinCnt = Settings.getCointCnt();
            if (Settings.addCoinCnt(cnt) == false) return false;

            if (isAddMoneyFlyAction)
            {
                addCoinJumpAction(cnt > 0, coinCnt, 0.8f);
                MoneyFlyAction.Instance.addAction(from, radius, moneyLabel.transform.position);
            }
            else
            {
                addCoinJumpAction(cnt > 0 ,coinCnt, 0);
            }

        }
        return true;
    }

    public bool addUpgradeTool(int cnt)
    {
        return true;
    }
	public bool addFixTool(int cnt)
	{
        return true;
	}

    public bool addBloodTool(int cnt)
    {
        return true;
    }

	public void update()
	{
        partUpdate();
		
		if(upgradeLabel != null)
		{
			updateUpgradeToolLabel();
		}
		if(fixToolLabel != null)
		{
            updateFixToolLabel();
		}
		if(bloodToolLabel != null)
		{
			updateBloodToolLabel();
		}
	}

    public void partUpdate()
    {
        updateStartActionTime();
        if (moneyLabel != null)
        {
            updateCoinLabel();
        }
        if (medalLabel != null)
        {
            updateMedalLabel();
        }
    }

    private void updateCoinLabel()
    {
        //跳动数字
        updateCoinJump();

        // Suppressed during the delay and the count-up, so the label does not jump straight to the
        // final value. After a count-up, coinCnt still holds the starting value, so this rewrites
        // the label with the exact final count and caches it.
        if (!isStart && !isStartCoinJump)
        {
            if (coinCnt != Settings.getCointCnt())
            {
                flushCoinLabel(Settings.getCointCnt());
            }
        }
    }

    bool updateCoinJump()
    {
        if (!isStartCoinJump) return false;

        curJumpTime += Time.deltaTime;

        stringBuilder.Length = 0;
        // With startCnt 100 and deltaCnt 50, at 0.25 s of 0.5 the label shows 100 + round(0.5 *
        // 50) = 125, and the clamp holds the final frame at 150.
        stringBuilder.Append(startCnt + Mathf.RoundToInt(Mathf.Clamp01((curJumpTime / coinJumpDelta)) * deltaCnt));

        moneyLabel.text = stringBuilder.ToString();

        if (curJumpTime >= coinJumpDelta)
        {
            FinishJumpAction();
        }

        return true;
    }

    void BeginJumAction()
    {
        // The label's own pivot is saved for FinishJumpAction to restore, with or without a pulse;
        // a count-up still running saved it already, and its pulse may have centred the label.
        if (!isStartCoinJump) prePivot = moneyLabel.pivot;
        isStartCoinJump = true;
        if (!isCoinJumpScaleAction) return;

        moneyLabel.pivot = UIWidget.Pivot.Center;

        for (int i = 0; i < actions.Length; ++i)
        {
            // Each pulse takes half the count-up time: 0.25 s with coinJumpDelta 0.5.
            actions[i].duration = coinJumpDelta / 2;

            actions[i].enabled = true;
            actions[i].ResetToBeginning();
        }
    }
    void FinishJumpAction()
    {
        isStartCoinJump = false;
        
        moneyLabel.pivot = prePivot;
        isStart = false;
    }

    void addCoinJumpAction(bool isScaleAction,int cnt,float delayTime)
    {
        // The end value is the Settings count at the time of this call.
        deltaCnt = Settings.getCointCnt()- cnt;
        startCnt = cnt;
        isCoinJumpScaleAction = isScaleAction;
        curJumpTime = 0;

        isStart = true;
        curStartDeltaTime = 0;
        StartDeltaTime = delayTime;
    }

    void updateStartActionTime()
    {
        if (!isStart) return;

        curStartDeltaTime += Time.deltaTime;
        // The comparison is strict, so a zero delay still waits for the first frame with a
        // positive deltaTime.
        if (curStartDeltaTime > StartDeltaTime)
        {
            BeginJumAction();
            isStart = false;
        }
    }
    void flushCoinLabel(int cnt)
    {
        coinCnt = cnt;
        moneyLabel.text = cnt + string.Empty;
    }

    void updateMedalLabel()
    {
    }

    void flushMedalLabel(int cnt)
    {
        medalCnt = cnt;

        medalLabel.text = cnt + string.Empty;
    }
    void updateUpgradeToolLabel()
    {
    }

    void flushUpgradeToolLabel(int cnt)
    {
        upgradeToolCnt = cnt;
        upgradeLabel.text = cnt + string.Empty;
    }
	void updateFixToolLabel()
	{
	}
	void flushFixToolLabel(int cnt)
	{
        fixToolCnt = cnt;
		fixToolLabel.text = cnt + string.Empty;
	}

	void updateBloodToolLabel()
	{
	}
	void flushBloodToolLabel(int cnt)
	{
        bloodToolCnt = cnt;
		bloodToolLabel.text = cnt + string.Empty;
	}
}
