/*
 * Runs the main menu. Awake binds the buttons and the background press and drag handlers. Start
 * decides whether to show the daily bonus popup, the full-screen ad and the more-games hint.
 * Update polls Settings each frame: it hides the hot-sale button when its time runs out and, after
 * a purchase, shows the gift window. Dragging on touchBg rotates RotateCamera about y, but only
 * while the main screen is current. gotoRoleSelectScreen switches between the menu and the role
 * screen according to the current screen kind.
 */
using UnityEngine;

public class UIMainScreenManager : MonoBehaviour 
{
	public UIRoleScreenManager roleScreenManager;		// 皮肤选择界
	public UIBoardScreenManager boardScreenManager;		// 滑板选择界
	
	public GameObject blackBg;						// 界面黑色背景
	
	public float TouchMoveScale = 0.25f;		// 控制滑动速度
	public Transform RotateCamera;

	public GameObject dailyBonus;						// 每日礼物
	public GameObject hotSail;							// 热销滑板
	public GameObject play;
	public GameObject moreGame;
	public GameObject settings;
	
	public UIUpPanelManager upPanelManager;
	public UIRoleScreenManager roleSelectManager;		// 大界面显示控制
	public SettingManager settingManager;
	public GameObject touchBg;
	
	public DailyManager dailyManager;
	public HotSailManager hotSailManager;
	public GiftWindowManger giftWindowManager;
	
	private UITweener[] blackAction;				// 界面缓动动画
	
	private float curDragX = 0;
	private float baseScale = 0.45f;
	private float preAngle = 0;
	
	private Vector3 baseCameraPos = new Vector3(1.561033f,1.59896f,6.061251f);
	private Vector3 baseCameraAngle;
	
	private Transform m_transform;
	
	private Vector3 offScreenPos = new Vector3(0, 800, 0);
	
	public UITweener moreGameHintAction;
	
	private Transform hotSailTransform;

	void Awake() 
	{
		UIEventListener.GetPressSmall(dailyBonus).onClick += dailyBonusClick;
		UIEventListener.GetPressSmall(hotSail).onClick += hotSailClick;
		UIEventListener.GetPressSmall(play).onClick += playClick;
		UIEventListener.GetPressSmall(moreGame).onClick += moreGameClick;
		UIEventListener.GetPressSmall(settings).onClick += settingsClick;
		
		UIEventListener.Get(touchBg).onPress += blackBgPress;
		UIEventListener.Get(touchBg).onDrag += blackBgDrag;
		
		blackAction = blackBg.GetComponents<UITweener>();
		
		m_transform = transform;
		
		baseCameraPos = new Vector3(-5.56f, 2.95f, 7.5f);
		baseCameraAngle = new Vector3(0, 100, 0);

		hotSailTransform = hotSail.transform;
	}
	
	// Use this for initialization
	void Start () 
	{
		if(Settings.isHotSailBought)
		{
			hotSail.SetActiveRecursively(false);
		}
		
		if(UILoadingScreenManager.mainScreenKind == 0)
		{
			showMainScreen();
			
			// 判断是否需要显示每日弹窗
			// 每日弹窗显示策略
			// 1.如果当前没有解锁引导，并且没有广告
			// 2.第一次登陆游戏
			#region 每日弹窗显示策略
			if(Settings.curBonusDay < 7 && !Settings.isDailyBonusGetted)
			{
				if(!Settings.isFirstLogIn || (Settings.isShowAded && Settings.isFirstLogIn))
				{
					if(Settings.curTutorStep != 0)
					{
						dailyManager.addShowAction();
					}
				}
			}
			#endregion
		}
		
		if (!Settings.isShowAded) 
		{
            Settings.isShowAded = true;
			
			// 显示广告
			Platform.ShowFullScreenSmall();
		}

		
		#region 显示更多游戏动画
		// The hint stays hidden and transparent while tutorial step 0 is pending or showing, when
		// there is no network, or once the button has been touched.
		if(TutorManager.Instance.isNeedShowTutor(0) ||
			TutorManager.Instance.IsShowingTutor() ||
			!Platform.CheckNetworkAccess() ||
			Settings.isTouchedMoreGame)
		{
			moreGameHintAction.ResetToBeginning();
			moreGameHintAction.enabled = false;
			moreGameHintAction.GetComponent<UIWidget>().alpha = 0;
		}
		else
		{
			moreGameHintAction.ResetToBeginning();
			moreGameHintAction.enabled = true;
		}
		#endregion
		
		// 设置为高帧
		MobileLayer.setFps(true);
		
		// After the seventh bonus day the daily bonus button is parked off screen.
		if(Settings.curBonusDay >= 7)
		{
			dailyBonus.transform.localPosition = offScreenPos;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Settings.hoteSailLeftTime <= 0)
		{
			hotSailTransform.localPosition = offScreenPos;
		}
		
		// The flag is cleared at once, so the gift window opens only once per purchase.
		if(Settings.isUpdateHotSailBought)
		{
			Settings.isUpdateHotSailBought = false;
			hotSail.SetActiveRecursively(false);
			
			hotSailManager.addHideAction();
			
			giftWindowManager.addShowAction(GameDefine.hotSailGiftKind[0], GameDefine.hotSailGiftId[0]);
			giftWindowManager.addSecondGift(GameDefine.hotSailGiftKind[1], GameDefine.hotSailGiftId[1]);
		}
	}
	
	/**
	* 初始化主菜单界面
	*/
	void showMainScreen() 
	{
		// 设置当前界面为主菜单界面
		GameState.Instance.addScreenKind(ScreenKind.MainScreen);
		
		show();
		upPanelManager.hide();
		
		if(TutorManager.Instance.isNeedShowTutor(0))
		{
			TutorManager.Instance.addShowButtonClickTutor(play.transform.parent, play.transform, false);
		}
	}
	
	public void gotoRoleSelectScreen() 
	{
		// Called to go both ways: from the main screen it opens the role screen, and from any
		// other screen kind it returns to the menu.
		if(GameState.Instance.getScreenKind() == ScreenKind.MainScreen)
		{
			hide();
			
			addBlackAction(1);
			upPanelManager.show();
			roleSelectManager.show();
		}
		else
		{
			show();
			
			addBlackAction(1);
			upPanelManager.hide();
			roleSelectManager.hide();
		}
	}
	
	void hide() 
	{
		m_transform.localPosition = offScreenPos;
	}
	
	void show() 
	{
		// Resets the camera rig to its base pose, which also undoes any rotation left from
		// dragging.
		RotateCamera.parent.localPosition = baseCameraPos;
		RotateCamera.parent.eulerAngles = baseCameraAngle;
		RotateCamera.localEulerAngles = Vector3.zero;
		
		RotateCamera.localPosition = Vector3.zero;
		m_transform.localPosition = Vector3.zero;
	}
	
	void dailyBonusClick(GameObject root)
	{
		dailyManager.addShowAction();
	}
	
	void hotSailClick(GameObject root)
	{
		hotSailManager.addShowAction();
	}
	
	void playClick(GameObject root)
	{
		// While tutorial step 0 is showing, Play completes that step and goes straight to the
		// game; otherwise it starts black tween group 0.
		if(TutorManager.Instance.isCurTutorStepShowing(0))
		{
			TutorManager.Instance.finishedTutorClicked();
			TutorManager.Instance.saveStep();
			
			UILoadingScreenManager.loadGameScreen();
		}
		else
		{
			addBlackAction(0);
		}
	}
	
	void addBlackAction(int index)
	{
		for(int i = 0, len = blackAction.Length; i < len; ++i)
		{
			if(blackAction[i].tweenGroup == index)
			{
				blackAction[i].ResetToBeginning();
				blackAction[i].enabled = true;
			}
		}
	}
	
	void moreGameClick(GameObject root)
	{
		Settings.isTouchedMoreGame = true;
		
		Platform.ShowMoreGames();
		
		
		// 关闭更多游戏提示动画
		moreGameHintAction.ResetToBeginning();
		moreGameHintAction.enabled = false;
		moreGameHintAction.GetComponent<UIWidget>().alpha = 0;
	}
	
	void settingsClick(GameObject root)
	{
		settingManager.addShowAction(true);
	}
	
	void blackBgPress(GameObject root, bool isPress)
	{
		if(isPress)
		{
			// A new press restarts the drag from the camera's current yaw.
			curDragX = 0;
			preAngle = RotateCamera.localEulerAngles.y;
		}
	}

	void blackBgDrag(GameObject root, Vector2 delta)
	{
		if(GameState.Instance.getScreenKind() == ScreenKind.MainScreen)
		{
			curDragX -= delta.x;
			// The rotation is recomputed from the total drag since the press. A drag with delta.x
			// of -10 gives curDragX 10, so 0.45 * 10 * 0.25 = 1.125 degrees is added to preAngle.
			float x = baseScale * curDragX * TouchMoveScale;
			RotateCamera.localRotation = Quaternion.Euler(new Vector3(0, x + preAngle, 0));
		}
	}

}
