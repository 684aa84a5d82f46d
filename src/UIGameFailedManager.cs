using UnityEngine;
using System.Text;

/// <summary>
/// Runs the level-failed screen. calcFaildScore computes dollar and coin rewards, credits them
/// through Settings, and starts two NumberScrollManager count-ups from zero that Update advances.
/// Counting waits for setWinActionFinished; until then updateScroll reports scrolling. Once both
/// count-ups stop, addAd_rate_ActionShow runs once per screen, tweening in the lower buttons and
/// showing ads. Buttons restart the level or load menu screens by index, and upgrade-tutorial steps
/// block some of them. One StringBuilder is reused for every label.
/// </summary>
public class UIGameFailedManager : MonoBehaviour {
	
	public GameObject menuButton;
	public GameObject retryButton;
	public GameObject upgradeButton;
	
	public UILabel baseDollarLabel;
	public UILabel moreDollarLabel;
	public UILabel baseGoldLabel;
	public UILabel moreGoldLabel;
	
	public GameObject upgradeBackButton;
	public Transform upgradeGroup;
	private UITweener upgradeAction;
	public GameObject roleUpgradeButton;
	public GameObject baordUpgradeButton;
	public GameObject actionUpgradeButton;
	
	public UILabel scoreLabel;
	public UITweener downButtonShowAction;	
	public UISprite smallPhoneBg;
	
	StringBuilder str;
	NumberScrollManager numScroll;
	NumberScrollManager numScroll2;
	// Use this for initialization
	void Awake () {
		UIEventListener.GetPressSmall(roleUpgradeButton).onClick = roleUpgradeButtonClick;
		UIEventListener.GetPressSmall(baordUpgradeButton).onClick = baordUpgradeButtonClick;
		UIEventListener.GetPressSmall(actionUpgradeButton).onClick = actionUpgradeButtonClick;
		
		UIEventListener.GetPressSmall(menuButton).onClick = menuButtonClick;
		UIEventListener.GetPressSmall(retryButton).onClick = retryButtonClick;
		UIEventListener.GetPressSmall(upgradeButton).onClick = upgradeButtonClick;
		UIEventListener.Get(upgradeBackButton).onClick = upgradeBackButtonClick;
		upgradeAction = this.upgradeGroup.GetComponent<UITweener>();
		str = new StringBuilder();
		numScroll = new NumberScrollManager();
		numScroll2 = new NumberScrollManager();
	}
	
	void Start () {
		if(MobileLayer.isSamllPhone()){
			this.smallPhoneBg.enabled = true;
		}else{
			this.smallPhoneBg.enabled = false;
		}
		// Reset here so the ad block can run once for this screen.
		isCalcedAds = false;
		flushShow();
		if(TutorManager_root2.Instance.isNeedShowUpgradeTutor(TUTOR_UPGRADE_TYPE.UPGRADE_FAIL)){
			TutorManager_root2.Instance.addShowButtonClickTutor(upgradeButton.transform.parent,upgradeButton.transform, false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// winAction runs while the rewards count up and is stopped once they are done.
		bool isScrolling = updateScroll();	
		if(!isScrolling){
			this.winAction.enabled = false;
		}else if(!preState && isScrolling){
			winAction.ResetToBeginning();
			this.winAction.enabled = true;
		}
		
		this.preState = isScrolling;
	}
	
	private void addAd_rate_ActionShow(){
		if(isCalcedAds){
			return ;
		}
		isCalcedAds = true;
		this.downButtonShowAction.ResetToBeginning();
		this.downButtonShowAction.enabled = true;
		Platform.ShowFullScreenSmall();
		Platform.ShowFeatureView();
	}
	
	private bool updateScroll(){
		bool isScrolling = false;
		// Before setWinActionFinished, this reports scrolling, so no count-up or ad happens yet.
		if(isActionFinished){
		if(numScroll.IsScrolling){
			baseGoldLabel.text = ZHelp.getNumFormat(str,numScroll.updateCurScore());
			isScrolling = true;
		}
		if(numScroll2.IsScrolling){
			baseDollarLabel.text = ZHelp.getNumFormat(str,numScroll2.updateCurScore());
			isScrolling = true;
		}
		}else{
			isScrolling = true;
		}
		
		if(!isScrolling){
			addAd_rate_ActionShow();
		}
		
		return isScrolling;
	}
	
	bool preState;
	bool isCalcedAds;
	public UILabel missionLevel;
	public UITweener winAction;
	private bool isActionFinished;
	
	/// <summary>
	/// coinCnt is 0, so additionCoin and the passed gold total are 0. For example, baseReward 100,
	/// taskRewardFactor 20 and 3 tasks give 160 dollars; with coinAddtion 0.5, allCoinCount is 80,
	/// shown as "(+80)". The int cast truncates.
	/// </summary>
	public void calcFaildScore(int taskFinishedCnt,int score){
		//calculate socre;
		this.flushScoreLabel(score);
		
		int coinCnt = 0;
		int curMissionIndex = Settings.curUsingMissionIndex;
		NormalModelData normalData = AttributionInfo.normalModelData[curMissionIndex];
		float coinAddtion = AttributionInfo.playerAttribution[Settings.curUsingPlayerIndex].coinAddtion + AttributionInfo.getCurBoardInfo().coinAddtion;
		int additionCoin = (int)(coinAddtion *coinCnt);
		int allDollarCnt = normalData.baseReward + normalData.taskRewardFactor*taskFinishedCnt;
		int allCoinCount = (int)(coinAddtion*allDollarCnt);
		
		flushScore(allDollarCnt,allCoinCount ,coinCnt+additionCoin, additionCoin);
	}
	
	private void flushScoreLabel(int score){
		scoreLabel.text = ZHelp.getNumFormat(str, score);
	}
	
	/// <summary>
	/// Credits Settings first, then counts numScroll from 0 to allDolar for baseGoldLabel and
	/// numScroll2 from 0 to allGold for baseDollarLabel.
	/// </summary>
	private void flushScore(int allDolar , int dollarAdd ,int allGold, int goldAdd){
		Settings.addDollarCnt (allDolar);
		Settings.addCoinCnt (allGold);
		numScroll.init();
		numScroll.addScore(0, allDolar , 1f);
		numScroll2.init();
		numScroll2.addScore(0,allGold, 1f);
		
		// Clearing Length resets the shared builder; dollarAdd's text goes to moreGoldLabel.
		str.Length = 0;
		str.Append('(');
		str.Append('+');
		str.Append(dollarAdd);
		str.Append(')');
		moreGoldLabel.text = str.ToString();
		
		baseGoldLabel.text = ZHelp.getNumFormat(str,0);
		baseDollarLabel.text = ZHelp.getNumFormat(str,0);
		
		
		
		// goldAdd's text goes to moreDollarLabel.
		str.Length = 0;
		str.Append('(');
		str.Append('+');
		str.Append(goldAdd);
		str.Append(')');
		moreDollarLabel.text = str.ToString();
	}
	
	public void RestartGame(){
		UILoadingScreenManager.loadGameScreen();
	}
	
	private void menuButtonClick(GameObject root){
		if(TutorManager_root2.Instance.isCurUpgradeTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGRADE_FAIL)){
			return;
		}
		
		UILoadingScreenManager.loadMenuScreen(0);
		Platform.HideFeatureView();
	}
	
	private void retryButtonClick(GameObject root){
		if(TutorManager_root2.Instance.isCurUpgradeTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGRADE_FAIL)){
			return;
		}
		FlurryManager.LevelFailRestart(Settings.curUsingMissionIndex +1);
		RestartGame();
		Platform.HideFeatureView();
	}
	
	private void upgradeButtonClick(GameObject root){
		// In the fail tutorial step, this completes the step and points the tutorial at the board
		// button. The upgrade group then tweens in at zero.
		if(TutorManager_root2.Instance.isCurUpgradeTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGRADE_FAIL)){
			TutorManager_root2.Instance.finishedUpgradeTutor();
			TutorManager_root2.Instance.addShowButtonClickTutor(baordUpgradeButton.transform.parent, baordUpgradeButton.transform, false);
		}
		
		upgradeAction.ResetToBeginning();
		upgradeAction.enabled = true;
		this.upgradeGroup.localPosition = Vector3.zero;
	}
	
	private void upgradeBackButtonClick(GameObject root){
		// During the back step, the group cannot be closed; otherwise it moves to y 800.
		if(TutorManager_root2.Instance.isCurUpgradeTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGARDE_FAIL_BACK)){
			return;
		}		
		upgradeGroup.localPosition = new Vector3(0,800,0);
	}
	
	private void roleUpgradeButtonClick(GameObject root){
		if(TutorManager_root2.Instance.isCurUpgradeTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGARDE_FAIL_BACK)){
			return;
		}
		
		UILoadingScreenManager.loadMenuScreen(1);
		Platform.HideFeatureView();
	}
	private void baordUpgradeButtonClick(GameObject root){
		// The board button is the one upgrade button that works during the back step, where it
		// also completes and saves the tutorial.
		if(TutorManager_root2.Instance.isCurUpgradeTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGARDE_FAIL_BACK)){
			TutorManager_root2.Instance.finishedUpgradeTutor();
			TutorManager_root2.Instance.saveUpgradeTutor();
		}
		
		UILoadingScreenManager.loadMenuScreen(2);
		Platform.HideFeatureView();
	}
	private void actionUpgradeButtonClick(GameObject root){
		if(TutorManager_root2.Instance.isCurUpgradeTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGARDE_FAIL_BACK)){
			return;
		}
		
		UILoadingScreenManager.loadMenuScreen(3);
		Platform.HideFeatureView();
	}
	
	/// <summary>
	/// Logs the fail with a 1-based index and formats block-slot. For example, index 7 with
	/// eachLevelCnt 5 gives "2-3".
	/// </summary>
	public void flushShow(){
		FlurryManager.LevelFail(Settings.curUsingMissionIndex +1);
		
		int curMissionLevel = Settings.curUsingMissionIndex;
		str.Length = 0;
		str.Append(curMissionLevel / GameDefine.eachLevelCnt + 1);
		str.Append('-');
		str.Append(curMissionLevel % GameDefine.eachLevelCnt +1);
		this.missionLevel.text = str.ToString();
		winAction.ResetToBeginning();
	}
	
	/// <summary>
	/// Lets updateScroll begin the reward count-ups.
	/// </summary>
	public void setWinActionFinished(){
		isActionFinished = true;
	}
}
