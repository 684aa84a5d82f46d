/*
 * Drives an NGUI tutorial overlay made of a background sprite, a hand pointer animated by scale or
 * position tweens, and a description label that slides in. The overlay is reparented under
 * whatever UI node the caller passes. A show call saves Time.timeScale, can freeze time, and lifts
 * the target's widgets 400 depth units. finishedTutor puts those depths back, and hide restores
 * the time scale and returns everything to the base parent. Three counters track progress: the
 * main step, a failure-hint state and an upgrade step. They are loaded from Settings once in init
 * and written back only by the save and finish methods.
 */
using UnityEngine;

/// <summary>
/// 使用方法：调用处先调用isNeedShowTutor来判断当前是否需要显示接引
/// 如果需要显示接引，则调用相应的显示接引的方法如：addShowButtonClickTutor
/// 根结点的finishedTutorClicked方法，这样当前教程结束
/// 具体参照mainUIController中的addGoldButtonClicked方法的用法
/// </summary>
public class TutorManager : MonoBehaviour
{
    /// <summary>
    /// The tutorial overlay. A caller asks isNeedShowTutor, shows one add*Tutor
    /// variant, then ends it with finishedTutorClicked or finishedTutor. The same step counters are
    /// shared through Settings with TutorManager_root2.
    /// </summary>
    private Transform m_transform;

	//手的transform	
	// 使用之前应从外部获取到手的transform
	// 暂时可以从ui的挂载点进行查找获取
	// 把挂载在ui上的tutorManager删除
	public Transform handTransform;


	//小点击的动作
	public UISprite circle;
	//大滑动的动作
	public UISprite slipe;
	//提示标志
	public UISprite handSign;
	//提示描述面板
	public UILabel discribeLabel;//提示描述文字
	public UISprite discribeBg;//提示描述背景

	//保存之前的层级id
	private int[] childDepth;

	//ui元素
	private UIWidget[] buttonChilds;

	//滑动动作保持，由累积速度
	Transform slipTransform;

	//是否显示
	public UISprite bgSprite;
	/// <summary>
	/// True from show or addSingleHintTutor until hide; isNeedShowTutor and isNeedShowUpgradeTutor
	/// refuse while it is set.
	/// </summary>
	bool isShowing = false;
	//区分是否已经显示接引了
	bool isShowingRefind = false;
	/// <summary>
	/// Failure-hint state: 0 means the hint is still owed, 1 means it has started, -1 means it is
	/// finished.
	/// </summary>
	public int curFaildStep;
	/// <summary>
	/// Upgrade-tutorial counter, advanced by finishedUpgradeTutor and persisted only by
	/// saveUpgradeTutor.
	/// </summary>
	public int curUpgradeStep;

	//单实例
	private static TutorManager _instance;
	/// <summary>
	/// Looked up lazily with FindObjectOfType and cached; stays null while no TutorManager is in
	/// the scene, which TutorManager_root2.saveStep checks for.
	/// </summary>
	public static TutorManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(TutorManager)) as TutorManager;
			}

			return _instance;
		}
	}

	
	public int curStep = 1;//当前步骤 默认为1
	/// <summary>
	/// Time scale captured by addShowAction before any freeze, and put back by hide.
	/// </summary>
	private float preTimeScale = 1;
    /// <summary>
    /// Forced false on Android in Awake; while true, init skips loading from Settings and the
    /// counters keep their serialized values.
    /// </summary>
    public bool isTest = true;//测试标记
    TweenScale handScaleAction;
    TweenPosition handPosAction;
    Transform baseParent;
    Transform discribeTransform;
	bool isHintTutor=false;//提示接引
    TweenPosition discribleAction;	
	bool isInit = false;	
	/// <summary>
	/// Real time at which the current hint was shown; bgClick ignores presses within hintDeltaTime
	/// of it.
	/// </summary>
	float curHintTime ;	
	private float hintDeltaTime=0.5f;//提示间隔时间
    /// <summary>
    /// Expects handTransform to carry TweenScale and TweenPosition, and discribeLabel to carry
    /// TweenPosition. hide runs here with preTimeScale still 1, so it also sets Time.timeScale to
    /// 1. bgClick is hooked to presses on the overlay's own object.
    /// </summary>
    private void Awake()
    {        
		if (Application.platform ==RuntimePlatform.Android) isTest = false;
        m_transform = transform;
        childDepth = new int[30];      

        if (bgSprite == null)
            bgSprite = m_transform.GetComponent<UISprite>();

        handScaleAction = handTransform.GetComponent<TweenScale>();
        handPosAction = handTransform.GetComponent<TweenPosition>();
        baseParent = m_transform.parent;
        discribeTransform = discribeLabel.transform;
        discribleAction = discribeTransform.GetComponent<TweenPosition>();
        hide();
        UIEventListener.Get(gameObject).onPress += bgClick;

    }

    void Start()
    {
		init();
	}
	//载入实例
	public void flushData()
	{
		curStep = Settings.curTutorStep;
		curFaildStep = Settings.curFaildTutorStep;
		curUpgradeStep = Settings.curUpgradeTutorStep;
		
	}
	
	
	void init()
	{
		// Runs only once; isNeedShowTutor also calls it, so a query made before Start still sees
		// the stored counters.
		if(isInit || isTest)
		return;
		
		
		if(!isInit)
		{
			//加载数据
			flushData();		
			isInit = true;
		}	
		
		
	}

    void Update()    
	{
		
	}

    void show()
    {
        handSign.enabled = true;
        bgSprite.enabled=true;
        m_transform.localPosition = Vector3.zero;
        discribeTransform.localPosition = Vector3.zero;
        isShowing = true;
        // The label stays invisible until addShowDiscribeTutor raises alpha to 1.
        discribeLabel.alpha = 0;
    }

    void hide()
    {
        // Undoes addShowAction's reparenting: the overlay returns to its base parent and the label
        // goes back under the overlay at (0,120,0).
        m_transform.parent = baseParent;
        discribeTransform.parent = m_transform;
        Time.timeScale = preTimeScale;
        m_transform.localPosition = new Vector3(0,800,0);
        discribeTransform.localPosition = new Vector3(0, 120, 0);

        circle.enabled = false;
        slipe.enabled = false;
        handSign.enabled = false;
        isShowing = false;
		isShowingRefind = false;//保证急救接引在1位置
        discribeLabel.alpha=0;
    }
	//隐藏背景
	public void hideBg()
	{
		isHintTutor=false;
		bgSprite.enabled=false;
	}
	

	

	//是否是教材
	public bool IsShowingTutor()
	{		
		return isShowing;
	}
	
	//判断是否是该步骤
	public bool isCurTutorStep(int _curStep)
	{
		return _curStep == curStep;
	}
	
	//判断是否是该步骤
	//判断是否在显示
	public bool isCurTutorStepShowing(int _curStep)
	{
		return (_curStep == curStep && isShowing);
	}
	//判断是否需要接引
	public bool isNeedShowTutor(int _curStep)
	{
		init();
		// Steps above 13 are held back until Settings.curUsingMissionIndex reaches 12; for
		// example, step 14 with index 11 returns false even when it is the current step.
		if(_curStep > 13 && Settings.curUsingMissionIndex < 12)
		return false;
		//在显示时锁定流程
		if(_curStep == curStep && !isShowing)
		return true;
		return false;
	}
	
	//结束提示
	public void finishedTutorClicked() //结束接引
    {
        // Completion is reported for the step just finished, before curStep moves on; the new
        // value stays in memory until saveStep.
        FlurryManager.TurorialComplete(curStep);//结束了才记录 其实这里可以不包含新手期结束
        curStep++;
        //根据规划步骤跳转
		finishedTutor();
	
    }


	
	public void finishedTutor()
    {
        // Restores each raised widget to the depth saved in addShowAction, e.g. 405 back to 5,
        // then drops the array so a later finish leaves them alone.
        if (buttonChilds != null)
            for (int i = 0, imax = buttonChilds.Length; i < imax; i++)
            {
                buttonChilds[i].depth = childDepth[i];
            }
        buttonChilds = null;
        hide();
		isHintTutor=false;
    }
    /// <summary>
    /// 增加按钮点击教程
    /// </summary>
    /// <param name="button"></param>
    public void addShowButtonClickTutor(Transform parent, Transform button, bool isTimeStop = false)
    {
        // Click variant: the circle is shown and the hand pulses through its scale tween instead
        // of moving.
        addShowAction(parent, button, isTimeStop);
        circle.enabled = true;
        slipe.enabled = false;
        handScaleAction.enabled = true;
        handPosAction.enabled = false;
		isHintTutor=false;

    }
    /// <summary>
    /// 添加滑动接引
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public void addShowSlipeTutor(Transform parent,Transform button, Vector3 from, Vector3 to,bool isTimeStop = false,bool isShowSlip=true)
    {
        addShowAction(parent, button, isTimeStop);
        circle.enabled = false;
        slipe.enabled = isShowSlip;

        // Rewound before being disabled, so the hand is left at the tween's start scale.
        handScaleAction.ResetToBeginning();
        handScaleAction.enabled = false;
        
        handPosAction.enabled = true;
        // The hand travels between these two local positions under parent; isShowSlip only
        // controls whether the slip sprite is visible.
        handPosAction.from = from;
        handPosAction.to = to;
		isHintTutor=false;
	}
	//添加提示接引，需要点击接引背景手动进行角色
	public void addShowHintTutor(Transform parent,Transform button, bool isTimeStop = false)
    {
        addShowAction(parent, button, isTimeStop);
        circle.enabled = false;
        slipe.enabled = false;
        handSign.enabled = false;
        handScaleAction.enabled = false;
        handPosAction.enabled = false;
        // The hint variant shows no hand and is closed by a background press in bgClick, which
        // times the press from this moment.
        curHintTime = RealTime.time;
		isHintTutor=true;
	}


    //////////////////////////////////描述性文字接引////////////////////

    public void addShowDiscribeTutor(string str)
    {
        addShowDiscribeTutor(str, new Vector3(0, 120, 0));
    }
    /// <summary>
    /// 显示描述接引，带出现效果 第一个参数是要显示内容，第二个参数为要显示的位置
    /// </summary>
    /// <param name="str"></param>
    public void addShowDiscribeTutor(string str, Vector3 pos)
    {
        discribeLabel.alpha = 1;
        discribeLabel.text = str;
        discribeLabel.transform.localPosition = pos;
        // Background width grows with character count: a 10-character string gives (int)(86.0)+38
        // = 124.
        discribeBg.width = (int)(str.Length * 8.6f)+38;

        // The label slides in from 400 units left of pos to pos.
        discribleAction.from = pos - new Vector3(400, 0, 0);
        discribleAction.to = pos;
        discribleAction.ResetToBeginning();
        discribleAction.enabled = true;
    }
    ///隐藏描述步骤
    public void hideDiscribeTutor()
    {
    }

    /// <summary>
    /// Shows only a description at pos under parent, without addShowAction, so time, widget depths
    /// and the hand are untouched. A fail hint sets isShowingRefind instead of isShowing, so
    /// isNeedShowTutor can still return true while it is up.
    /// </summary>
    public void addSingleHintTutor(Transform parent, string str, Vector3 pos,bool isFailTutor=false)
    {
        if (parent == null)
        {
            parent = baseParent;
        }
		// 为了兼容
		// 意图：区分出来底栏接引
		if (isFailTutor==true)
		{
			isShowingRefind=true;
		}else
		{
			isShowing=true;
		}
        
        discribeTransform.parent = parent;
        discribeTransform.localPosition = pos;
        addShowDiscribeTutor(str, pos);

    }
    ///save current tutorial
    public void saveStep()
    {
        // Persists the main step, then makes TutorManager_root2 reload all three counters from
        // Settings so both instances agree.
        Settings.curTutorStep = curStep;
		if (TutorManager_root2.Instance != null)
			TutorManager_root2.Instance.flushData();
    }

    public void hideButton()
    {
        handTransform.localPosition = new Vector3(0,800,0);
    }

    /// <summary>
    /// Shared setup for the hand-based show calls. Time scale is captured before it may be set to 0
    /// so hide can restore it. The overlay, label and hand move under parent, or under the base
    /// parent when parent is null. Each widget under button has its depth saved and then raised by
    /// 400, e.g. 5 becomes 405, and the hand takes button.localPosition.
    /// </summary>
    private void addShowAction(Transform parent, Transform button,bool isTimeStop=false)
    {
        FlurryManager.TurorialShow(curStep);
        
        //被强制进行，记录时间变为真实时间
		preTimeScale = Time.timeScale;
        if (isTimeStop)
            Time.timeScale = 0;
        show();
        if (parent == null)
        {
            parent = baseParent;
        }
        m_transform.parent = parent;
        discribeTransform.parent = parent;
        handTransform.parent = parent;

        if (button != null)
        {
            buttonChilds = button.GetComponentsInChildren<UIWidget>();
            childDepth = new int[buttonChilds.Length];
            for (int i = 0, imax = buttonChilds.Length; i < imax; i++)
            {
                childDepth[i] = buttonChilds[i].depth;
                buttonChilds[i].depth += 400;
            }
            handTransform.localPosition = button.localPosition;
        }


    }
	
	// 提示接引需点击背景完成
	void bgClick(GameObject root,bool isPress)
	{
		// Acts only on press-down while a hint is active and at least hintDeltaTime of real time
		// has passed. For a hint shown at 3.2 s, a press at 3.5 s is ignored and one at 3.8 s
		// counts. Only hints at steps 8 and 13 end here, and the step is advanced and saved at
		// once.
		if (isPress &&isHintTutor && (RealTime.time-curHintTime>=hintDeltaTime))
		{
			if (isCurTutorStepShowing(8) || isCurTutorStepShowing(13))
			{
				finishedTutorClicked();
				saveStep();
			}
		}
		
	}
    public bool isTutorStep1()
    {
        // Test mode checks the in-memory step; otherwise it checks the step stored in Settings.
        if (isTest)
            return Settings.isTutorStep1(this.curStep);
        else
            return Settings.isTutorStep1(Settings.curTutorStep);
    }

	
	public void finishFailTutor()
	{
		// -1 is the only fail state written to Settings.
		this.curFaildStep=-1;
		Settings.curFaildTutorStep = this.curFaildStep;
	}
	
	
	public bool isShowFaildTutor()
	{
		// Ready to show: the hint has started (1) but is not yet on screen.
		if(curFaildStep==1 && !isShowingRefind)
		return true;
		return false;
	}
	
	public bool isShowingFaildTutor()
	{
		if(curFaildStep==1 && isShowingRefind)
		return true;
		return false;
	}
	
	public bool isNeedFaildTutor()
	{
		if(curFaildStep==0)
		return true;
		return false;
	}
	
	
	public void setFaildTutorStart()
	{
		// Set only in memory; a restart reloads the stored value.
		curFaildStep =1;
	}
	
	//是否是该升级步骤
	public bool isCurUpgradeTutorStepShowing(int _curStep)
	{
		return (_curStep == curUpgradeStep && isShowing);
	}
	
	public bool isNeedShowUpgradeTutor(int _curStep)
	{
		//在显示时锁定流程
		if(_curStep == curUpgradeStep && !isShowing)
		return true;
		return false;
	}
	
	//结束提示
	public void saveUpgradeTutor()
    {
		// Call after finishedUpgradeTutor to keep the advanced step.
		Settings.curUpgradeTutorStep = curUpgradeStep;
	
    }
	
	public void finishedUpgradeTutor()
	{
		    // Unlike finishedTutorClicked, nothing is reported and the step is not saved.
		    curUpgradeStep++;
      		finishedTutor();
	}
}
