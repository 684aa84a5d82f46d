/*
 * Runs a second copy of the tutorial overlay. It parks its background, hand and description label
 * under a target node, raises that node's widgets by 400 depth and can freeze time, then puts it
 * all back in finishedTutor and hide. Its step, failure and upgrade counters load from the same
 * Settings fields as TutorManager. saveStep on either instance makes the other reload, so the main
 * step runs as one shared sequence. Unlike TutorManager it has no mission gate on steps, and its
 * description-only hint counts as a regular showing.
 */
using UnityEngine;

/// <summary>
/// 使用方法：调用处先调用isNeedShowTutor来判断当前是否需要显示接引
/// 如果需要显示接引，则调用相应的显示接引的方法如：addShowButtonClickTutor
/// 根结点的finishedTutorClicked方法，这样当前教程结束
/// 具体参照mainUIController中的addGoldButtonClicked方法的用法
/// </summary>
public class TutorManager_root2 : MonoBehaviour
{
    /// <summary>
    /// Second overlay instance, with the same contract as TutorManager. It completes
    /// background-tap hints at steps 4 and 9 and tracks failure hints through isShowing.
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
	/// Also set by addSingleHintTutor, so a description-only hint blocks isNeedShowTutor and counts
	/// as the fail hint being shown.
	/// </summary>
	bool isShowing = false;
	/// <summary>
	/// 0 means the hint is owed, 1 means it has started, -1 means it is finished; only
	/// finishFailTutor persists it.
	/// </summary>
	public int curFaildStep;
	public int curUpgradeStep;
    //单实例
    private static TutorManager_root2 _instance;
    /// <summary>
    /// Cached lazy lookup; stays null while no instance exists, which TutorManager.saveStep checks
    /// for.
    /// </summary>
    public static TutorManager_root2 Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(TutorManager_root2)) as TutorManager_root2;
            }

            return _instance;
        }
    }

    /// <summary>
    /// Cleared on Android in Awake; while set, init never loads counters from Settings.
    /// </summary>
    public bool isTest = true;
    public int curStep = 1;
    private float preTimeScale = 1;  
    TweenScale handScaleAction;
    TweenPosition handPosAction;
    Transform baseParent;
    Transform discribeTransform;
	bool isHintTutor=false;
    TweenPosition discribleAction;
	//实例化
	bool isInit = false;	
	float curHintTime ;	
	private float hintDeltaTime=0.5f;
    /// <summary>
    /// Needs handTransform with TweenScale and TweenPosition, and discribeLabel with TweenPosition.
    /// The initial hide also sets Time.timeScale to 1.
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
		// Loads counters only once; isNeedShowTutor calls it too, so a query made before Start
		// still sees the stored values.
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
        discribeLabel.alpha = 0;
    }

    void hide()
    {
        // Returns the overlay to its base parent and the label under the overlay at (0,120,0), and
        // restores the time scale saved by addShowAction.
        m_transform.parent = baseParent;
        discribeTransform.parent = m_transform;
        Time.timeScale = preTimeScale;
        m_transform.localPosition = new Vector3(0, 800, 0);
        discribeTransform.localPosition = new Vector3(0, 120, 0);

        circle.enabled = false;
        slipe.enabled = false;
        handSign.enabled = false;
        isShowing = false;
        discribeLabel.alpha = 0;
    }
	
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
	//判断是否在显示
	public bool isCurTutorStepShowing(int _curStep)
	{
		return (_curStep == curStep && isShowing);
	}

	/// <summary>
	/// No mission-index gate here: this returns true only when the step matches and nothing is
	/// showing.
	/// </summary>
	public bool isNeedShowTutor(int _curStep)
	{
		init();
		//在显示时锁定流程
		if(_curStep == curStep && !isShowing)
		return true;
		return false;
	}
	
	//结束提示
	public void finishedTutorClicked()
	{//结束了才记录 其实这里可以不包含新手期结束
		// Reports the finished step before incrementing; saveStep persists the new one.
		FlurryManager.TurorialComplete(curStep);
		curStep++;
		//根据规划步骤跳转
		finishedTutor();
	}


	
	public void finishedTutor()
	{
		// Puts back the depths saved in addShowAction, e.g. 405 back to 5.
		if (buttonChilds != null)
		for (int i = 0, imax = buttonChilds.Length; i < imax; i++)
		{
		buttonChilds[i].depth = childDepth[i];
		}
		buttonChilds = null;
		hide();
		isHintTutor=false;
	}
	
	public void addShowButtonClickTutor(Transform parent,Transform button,bool isTimeStop=false)
	{
		addShowAction(parent, button, isTimeStop);
		circle.enabled=true;
		slipe.enabled=false;
		handScaleAction.enabled = true;
		handPosAction.enabled = false;
		isHintTutor=false;
	}
	
	
	public void addShowSlipeTutor(Transform parent,Transform button, Vector3 from, Vector3 to,bool isTimeStop = false)
	{
		addShowAction(parent, button, isTimeStop);
		circle.enabled = false;
		slipe.enabled = true;
		
		// Rewound before being disabled so the hand keeps its start scale; the slip sprite is
		// always shown in this variant.
		handScaleAction.ResetToBeginning();
		handScaleAction.enabled = false;
		
		handPosAction.enabled = true;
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
        // Starts the window used by bgClick; this hint ends on a background press.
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
		// Width is (int)(length × 8.6) + 38, so 10 characters give 124.
		discribeBg.width = (int)(str.Length * 8.6f)+38;
		
		// The label slides in from 400 units to the left of pos.
		discribleAction.from = pos - new Vector3(400, 0, 0);
		discribleAction.to = pos;
		discribleAction.ResetToBeginning();
		discribleAction.enabled = true;
	}
	////隐藏描述步骤
	public void hideDiscribeTutor()
	{
	}
	
	/// <summary>
	/// Description only: no time freeze, depth change or hand. isShowing is set directly and
	/// cleared by hide.
	/// </summary>
	public void addSingleHintTutor(Transform parent, string str, Vector3 pos)
	{
		if (parent == null)
		{
			parent = baseParent;
		}
		isShowing = true;
		discribeTransform.parent = parent;
		discribeTransform.localPosition = pos;
		addShowDiscribeTutor(str, pos);
		
	}
	////save current tutorial
	public void saveStep()
	{
		// Persists the step, then has TutorManager reload its counters from Settings.
		Settings.curTutorStep = curStep;
		if (TutorManager.Instance != null)
			TutorManager.Instance.flushData();
	}
	
	public void hideButton()
	{
		handTransform.localPosition = new Vector3(0,800,0);
	}
	
	/// <summary>
	/// Captures Time.timeScale before possibly zeroing it, and reparents the overlay, label and
	/// hand under parent, or under the base parent when parent is null. It saves each button
	/// widget's depth, lifts it by 400, and puts the hand at button.localPosition.
	/// </summary>
	private void addShowAction(Transform parent, Transform button,bool isTimeStop=false)
	{
		FlurryManager.TurorialShow(curStep);
		//被强制进行，记录时间变为真实时间
		preTimeScale = Time.timeScale;
		if (isTimeStop)
            Time.timeScale=0;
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
	
	
	void bgClick(GameObject root,bool isPress)
	{
		// Acts only on press-down, at least 0.5 s of real time after the hint opened; for a hint
		// opened at 3.2 s, a press at 3.5 s is ignored. Steps 4 and 9 advance and save at once.
		if (isPress &&isHintTutor && (RealTime.time-curHintTime >=hintDeltaTime))
		{
			if (isCurTutorStepShowing(4) || isCurTutorStepShowing(9))
			{
				finishedTutorClicked();
				saveStep();
			}
		}
		
	}
	public bool isTutorStep1()
	{
		// Test mode uses the in-memory step; otherwise it uses the one stored in Settings.
		if (isTest)
		return Settings.isTutorStep1(this.curStep);
		else
		return Settings.isTutorStep1(Settings.curTutorStep);
	}
	
	
	public void finishFailTutor()
	{
		this.curFaildStep=-1;
		Settings.curFaildTutorStep = this.curFaildStep;
	}
	
	public bool isShowFaildTutor()
	{
		// Because isShowing covers every overlay here, any visible tutorial makes this false.
		if(curFaildStep==1 && !isShowing)
		return true;
		return false;
	}
	
	public bool isShowingFaildTutor()
	{
		if(curFaildStep==1 && isShowing)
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
		// Not persisted; only finishFailTutor writes the fail state.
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
		// Persists the step advanced by finishedUpgradeTutor.
		Settings.curUpgradeTutorStep = curUpgradeStep;
		
	}
	
	public void finishedUpgradeTutor()
	{
		// Advances without reporting or saving.
		curUpgradeStep++;
		finishedTutor();
	}
	

}
