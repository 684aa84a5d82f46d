/*
 * Drives the top bar shared by the menu screens. It shows the current screen's title, the gold and
 * dollar totals and an achievement hint, and it routes the back, achievement, shop and currency
 * buttons to the other screen managers. Update polls GameState and Settings every frame and keeps
 * cached copies (curScreenKind, curGold, curDollar) to detect changes. Opening an overlay calls
 * hideCurScreen and leaving one calls showCurScreen; both choose the manager from the kind
 * GameState reports at that moment.
 */
using System.Text;
using DG.Tweening;
using UnityEngine;

public class UIUpPanelManager : MonoBehaviour
{
	const string RoleScreenName = "SURFER SELECT";

	const string BoardScreenName = "BOARD SELECT";

	const string LevelScreenName = "SURFING WORLD MAP";
	
	public GameObject backButton;

	public GameObject achieveButton;

	public GameObject shopButton;

	public UILabel dollarLabel;

	public UILabel goldLabel;

	public UILabel screenNameLabel;

	public Transform blackBg;

	public SettingManager settingManager;

	public UIBoardScreenManager boardManager;

	public UIRoleScreenManager roleManager;

	public LevelSelectScreenManager levelManager;

	public AchievePanelManager achieveManager;

	public UIShopManager shopManager;
	
	public UIStepRewardManager stepRewardManager;

	public UIActionScreenManager actionScreen; 
	
	public ActionLevelUpSmallWindowManager actionUpdateManager;
	
	public DailyManager dailyManager;
	
	public HotSailManager hotSailManager;
	
	public DailyGiftWindowManger dailySmallWindowManager;
	
	public GiftWindowManger giftWindowManager;
	
	public UIExitScreenManager exitManager;
	#region 成就提示
	public UISprite UIAchieveHint;
	
	private UITweener UIAchieveHintTweener;
	#endregion
	public UISprite dollarButton;
	
	public UISprite goldButton;
	
	private UITweener[] actions;

	private UITweener[] blackBgActions;

	private Transform m_transform;

	/// <summary>
	/// Last totals read from Settings; any difference from them starts a count animation toward the
	/// new value.
	/// </summary>
	private int curGold;

	private int curDollar;

	StringBuilder gStr;

	StringBuilder dStr;

	private NumberScrollManager dollarScrollManger;
	
	private NumberScrollManager goldScrollManager;

	public UITweener dollarSignAction;

	public UITweener goldSignAction;

	/// <summary>
	/// Cached copy of GameState's screen kind, refreshed in Update; BackButtonClick dispatches on
	/// this copy, not on GameState.
	/// </summary>
	private ScreenKind curScreenKind;
	
	private void Awake()
	{
		Settings.isBlueState = false;

		actions = GetComponents<UITweener>();
		
		m_transform = transform;

		UIEventListener.GetPressSmall(backButton).onClick = BackButtonClick;

		UIEventListener.GetPressSmall(achieveButton).onClick = AchieveButtonClick;

		UIEventListener.GetPressSmall(shopButton).onClick = ShopButtonClick;

        UIEventListener.GetNoChangeScale(dollarButton.gameObject).onPress = DollarButtonPress;
		UIEventListener.GetNoChangeScale(goldButton.gameObject).onPress = GoldButtononPress;
		
		blackBgActions = blackBg.GetComponents<UITweener>();

		// The labels are filled directly from the starting totals, so no count animation plays
		// when the bar first appears.
		curGold = Settings.getCointCnt();

		curDollar = Settings.getDollarCnt();

		gStr = new StringBuilder();

		dStr = new StringBuilder();

		flushDollarLabel(curDollar);

		flushGoldLabel(curGold);

		goldScrollManager = new NumberScrollManager();

		dollarScrollManger = new NumberScrollManager();

		dollarScrollManger.init();

		goldScrollManager.init();

		UIAchieveHintTweener = UIAchieveHint.GetComponent<UITweener>();
	}
	// Use this for initialization 
	void Start()
	{
		// Setting the flag makes the first Update evaluate the achievement hint, and
		// updateHintAchieve clears it again.
		Settings.isUpdateAchieveHint = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		// The escape key is handled before updateScreenName, so it acts on the screen kind cached
		// in an earlier frame.
		updateEscapeKeyDown();

		updateScreenName();

		updateDollarLabel();

		updateGoldLabel();
		
		updateHintAchieve();
	}

	private void updateHintAchieve()
	{
		// The hint is recomputed only when Settings.isUpdateAchieveHint is set, not on every
		// frame.
		if (Settings.isUpdateAchieveHint)
		{
			if (isHasAchiveHint())
			{
				UIAchieveHintTweener.enabled = true;

				UIAchieveHintTweener.ResetToBeginning();
			}
			else
			{
				UIAchieveHintTweener.ResetToBeginning();

				UIAchieveHintTweener.enabled = false;

				// Alpha is forced to 0 so the hint sprite stays hidden while its tween is off.
				UIAchieveHint.alpha = 0;
			}

			Settings.isUpdateAchieveHint = false;
		}
	}
	
	private bool isHasAchiveHint()
	{
		for (int i = 0, length = AttributionInfo.achievementAttribution.Count; i < length; i++)
		{
			// The && keeps aimNum from being indexed once an achievement is at maxLevel. For
			// example, level 2 of 3 with value 500 against aimNum[2] = 400 shows the hint.
			// Settings.achieveLevel and Settings.achieveValue need at least as many entries as
			// achievementAttribution.
			if (Settings.achieveLevel[i] < AttributionInfo.achievementAttribution[i].maxLevel
			    && Settings.achieveValue[i] >= AttributionInfo.achievementAttribution[i].aimNum[Settings.achieveLevel[i]])
			{
				return true;
			}
		}

		return false;
	}
	
	private void updateEscapeKeyDown()
	{
		if (Input.GetKeyDown(KeyCode.Escape) == true && TutorManager.Instance.IsShowingTutor() == false)
		{
			BackButtonClick(backButton);
		}
	}
	
	private void updateScreenName()
	{
		if (curScreenKind != GameState.Instance.getScreenKind())
		{
			curScreenKind = GameState.Instance.getScreenKind();

			// Only the role, level and board screens set a title; any other kind leaves the
			// previous title in place.
			if (curScreenKind == ScreenKind.RoleSelctScreen)
			{
				screenNameLabel.text = RoleScreenName;
			}
			else if(curScreenKind == ScreenKind.LevelSelectScreen)
			{
				screenNameLabel.text = LevelScreenName;
			}
			else if(curScreenKind == ScreenKind.BoardSelctScreen)
			{
				screenNameLabel.text = BoardScreenName;
			}
		}
	}

	private void updateGoldLabel()
	{
		if (curGold != Settings.getCointCnt())
		{
			// addScore gets the old total, the change and 0.5f, so going from 100 to 150 gold
			// passes 100, 50, 0.5f. The label then shows each intermediate value from
			// updateCurScore until the scroll ends.
			goldScrollManager.addScore(curGold, Settings.getCointCnt() - curGold, 0.5f);
			
			curGold = Settings.getCointCnt();

			goldSignAction.enabled = true;

			goldSignAction.ResetToBeginning();
		}

		if (goldScrollManager.IsScrolling)
		{
			flushGoldLabel(goldScrollManager.updateCurScore());
		}
	}

	private void updateDollarLabel()
	{
		if (curDollar != Settings.getDollarCnt())
		{
			dollarScrollManger.addScore(curDollar, Settings.getDollarCnt() - curDollar, 0.5f);
			
			curDollar = Settings.getDollarCnt();

			dollarSignAction.enabled = true;

			dollarSignAction.ResetToBeginning();
		}
		
		if(dollarScrollManger.IsScrolling)
		{
			flushDollarLabel(dollarScrollManger.updateCurScore());
		}
	}
	
	private void flushDollarLabel(int cnt)
	{
		dStr.Length = 0;

		dStr.Append(cnt);

		dollarLabel.text = dStr.ToString();
	}

	private void flushGoldLabel(int cnt)
	{
		gStr.Length = 0;

		gStr.Append(cnt);

		goldLabel.text = gStr.ToString();
	}

	private void showBlackBgAction()
	{
		for (int i = 0, length = blackBgActions.Length; i < length; i++)
		{
			if (blackBgActions[i].tweenGroup == 0)
			{
				blackBgActions[i].enabled = true;

				blackBgActions[i].ResetToBeginning();
			}
		}
	}
	
	public void hide()
	{
		m_transform.localPosition = new Vector3(0, 120, 0);
	}

	public void show()
	{
		m_transform.localPosition = Vector3.zero;
	}
	
	private void BackButtonClick(GameObject root)
	{
		// Every button handler returns early while the level screen's camera is changing.
		if (levelManager.IsCameraChaging)
		{
			return;
		}

		if(curScreenKind == ScreenKind.RoleSelctScreen)
		{
			// Back from the role screen only plays the black background's group-0 tweens.
			showBlackBgAction();
		}
		else if (curScreenKind == ScreenKind.SettingScreen)
		{
			settingManager.addHideAction();
		}
		else if(curScreenKind == ScreenKind.AchieveScreen)
		{
			achieveManager.addHideAction();

			showCurScreen();
		}
		else if(curScreenKind == ScreenKind.ShopScreen)
		{
			shopManager.addHideAction();

			showCurScreen();
		}
		else if(curScreenKind == ScreenKind.StepRewardScreen)
		{
			stepRewardManager.addHideAction();

			showCurScreen();
		}
		else if (curScreenKind == ScreenKind.ActionSelectScreen)
		{
			actionScreen.addHideAction();

			showCurScreen();
		}
		else if(curScreenKind == ScreenKind.ActionUpgradeScreen)
		{
			actionUpdateManager.addHideAction();
		}
		else if (curScreenKind == ScreenKind.BoardSelctScreen)
		{
			boardManager.addHideAction();

			// The board and level screens step back one screen: board returns to role, and level
			// returns to board with arguments (true, 4).
			roleManager.addShowAction();
		}
		else if(curScreenKind == ScreenKind.boardUpgradeScreen)
		{
			boardManager.addHideUpgradeAction();
		}
		else if (curScreenKind == ScreenKind.LevelSelectScreen)
		{
			levelManager.addHideAction();

			boardManager.addShowAction(true, 4);
		}
		else if (curScreenKind == ScreenKind.levelSmallWindowScreen)
		{
			// showCurScreen runs only when addHideSmallMapAction returns true.
			if(levelManager.addHideSmallMapAction())
			{
				showCurScreen();
			}
		}
		else if(curScreenKind == ScreenKind.DailyBonusSmallWindowScreen)
		{
			dailySmallWindowManager.addHideAction();
		}		
		else if(curScreenKind == ScreenKind.GiftWindowScreen)
		{
			giftWindowManager.addHideAction();
		}
		else if (curScreenKind == ScreenKind.DailyBonusScreen)
		{
			dailyManager.addHideAction();
		}
		else if (curScreenKind == ScreenKind.HotSailScreen)
		{
			hotSailManager.addHideAction();
		}
		else if(curScreenKind == ScreenKind.MainScreen)
		{
			// Back on the main screen opens the exit screen, and back again on the exit screen
			// closes it.
			exitManager.addShowAction();
		}
		else if(curScreenKind == ScreenKind.ExitScreen)
		{
			exitManager.addHideAction();
		}
	}


	private void AchieveButtonClick(GameObject root)
	{
		if (levelManager.IsCameraChaging)
		{
			return;
		}

		hideCurScreen();

		achieveManager.addShowAction();
	}

	private void ShopButtonClick(GameObject root)
	{
		if (levelManager.IsCameraChaging)
		{
			return;
		}
		
		hideCurScreen();
		
		shopManager.addShowAction();
	}
	
	private void DollarButtonPress(GameObject root, bool isPress)
	{
		if(levelManager.IsCameraChaging)
		{
			return;
		}

		if (isPress)
		{
			// The sprite is shown only while the button is held. Releasing it opens the shop on
			// page 0, and the gold button does the same with page 1.
			dollarButton.enabled = true;
		}
		else
		{
			dollarButton.enabled = false;
			
			hideCurScreen();

			shopManager.setCurIndex(0);

			shopManager.addShowAction();
		}
	}

	private void GoldButtononPress(GameObject root, bool isPress)
	{
		if(levelManager.IsCameraChaging)
		{
			return;
		}

		if (isPress)
    	{
    		goldButton.enabled = true;
    	}
    	else
    	{
    		goldButton.enabled = false;
    		
    		hideCurScreen();
    		
    		shopManager.setCurIndex(1);
    		
    		shopManager.addShowAction();
    	}
	}

	public void goToShopScreen(int pageKind = 0)
	{
		// The page is set before ShopButtonClick, which can still return early while the camera is
		// changing; in that case the page changes but the shop does not open.
		shopManager.setCurIndex(pageKind);

		ShopButtonClick(shopButton);
	}	

	private void hideCurScreen()
	{
		// This method reads the kind from GameState rather than curScreenKind, so it acts on the
		// state at call time. ActionUpgradeScreen is routed to actionScreen and boardUpgradeScreen
		// to boardManager.
		ScreenKind kind = GameState.Instance.getScreenKind();

		if (kind == ScreenKind.RoleSelctScreen)
		{
			roleManager.addHideAction(false);
		}
		else if(kind == ScreenKind.BoardSelctScreen)
		{
			boardManager.addHideAction(false);
		}
		else if(kind == ScreenKind.LevelSelectScreen)
		{
			levelManager.addHideAction(false);
		}
		else if(kind == ScreenKind.levelSmallWindowScreen)
		{
			levelManager.addHideSmallMapAction(false);
		}
		else if(kind == ScreenKind.AchieveScreen)
		{
			achieveManager.addHideAction(false);
		}
		else if(kind == ScreenKind.ShopScreen)
		{
			shopManager.addHideAction(false);
		}
		else if(kind == ScreenKind.ActionSelectScreen)
		{
			actionScreen.addHideAction(false);
		}
		else if (kind == ScreenKind.ActionUpgradeScreen)
		{
			actionScreen.addHideAction(false);
		}
		else if(kind == ScreenKind.boardUpgradeScreen)
		{
			boardManager.addHideAction(false);
		}
	}

	public void showCurScreen()
	{
		ScreenKind kind = GameState.Instance.getScreenKind();
		
		if (kind == ScreenKind.RoleSelctScreen)
		{
			roleManager.addShowAction(false);
		}
		else if (kind == ScreenKind.BoardSelctScreen)
		{
			// Board screens are restored here with arguments (false, 1), while BackButtonClick
			// uses (true, 4) when returning from the level screen.
			boardManager.addShowAction(false, 1);
		}
		else if (kind == ScreenKind.LevelSelectScreen)
		{
			levelManager.addShowActionNoCamera();
		}
		else if (kind == ScreenKind.levelSmallWindowScreen)
		{
			levelManager.addSHowSmallMapAction(false);
		}
		else if (kind == ScreenKind.AchieveScreen)
		{
			achieveManager.addShowAction(false);
		}
		else if (kind == ScreenKind.ShopScreen)
		{
			shopManager.addShowAction(false);
		}
		else if (kind == ScreenKind.ActionSelectScreen)
		{
			actionScreen.addShowAction(false);
		}
		else if(kind == ScreenKind.ActionUpgradeScreen)
		{
			actionScreen.addShowAction(false);
		}
		else if(kind == ScreenKind.boardUpgradeScreen)
		{
			boardManager.addShowAction(false, 1);
		}
	}
}
