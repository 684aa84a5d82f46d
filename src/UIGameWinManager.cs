/*
 * Fills the win panel: it works out the level's rewards, credits them to Settings, counts the
 * totals up on screen, then opens follow-up panels and enables the buttons. calcWinScore is called
 * from outside when the panel opens; counting only begins after setWinActionFinished is called,
 * and until then updateScroll reports that it is still busy. When both counters stop,
 * addAd_rate_ActionShow runs once, showing the rate panel, the action panel or the Platform views,
 * and sets isCalcedAds, which the menu, again and next buttons wait for before doing anything.
 */
using UnityEngine;
using System.Text;

public class UIGameWinManager : MonoBehaviour {


    public GameObject menuButton;
    public GameObject againButton;
    public GameObject nextButton;
    public UILabel baseDollarLabel;   // 得到的基础伟哥。
    public UILabel moreDollarLabel;   // 也是显示的是得到的额外玩哥数量。
    public UILabel baseGoldLabel;     // 得到的基础金币。
    public UILabel moreGoldLabel;     // 显示的得到的最额外的金币。
    public GameObject actionShow;
    public GameObject RatePanel;
     
    public Transform tutorBg;
    
    public UILabel scoreLabel;

    public UITweener downButtonShowAction;
    public UISprite smallPhoneBg;

    StringBuilder str;

    NumberScrollManager numScroll;
    NumberScrollManager numScroll2;
    public UILabel missionLevel;

    public UITweener winAction;
    bool isActionFinished;

	void Awake () {
        Settings.curSetRateTure = false;
        UIEventListener.GetPressSmall(menuButton).onClick = menuButtonClick;
        UIEventListener.GetPressSmall(againButton).onClick = againButtonClick;
        UIEventListener.GetPressSmall(nextButton).onClick = nextButtonClick;
        str = new StringBuilder();
        numScroll = new NumberScrollManager();
        numScroll2 = new NumberScrollManager();
        // Read in Awake, before calcWinScore marks the level as passed, so it holds whether the
        // level had been passed before this win.
        isLevelFistPassed = Settings.isFirstPassedLevel[Settings.curUsingMissionIndex];
       

	}

    bool isLevelFistPassed;
	// Use this for initialization
	void Start () {
        if (MobileLayer.isSamllPhone()) {
            smallPhoneBg.enabled = true;
        } else {
            smallPhoneBg.enabled = false;
        }
        flushShow();
        Settings.setMissionUnlock(Settings.curUsingMissionIndex);
        isCalcedAds = false;
	}

    bool preState;
    bool isCalcedAds;
    bool preActive;
	// Update is called once per frame
	void Update () {
        // The winAction tween is restarted on the frame counting starts and stopped on every frame
        // it is not counting.
        bool isScrolling = updateScroll();
        if (!isScrolling) {
            winAction.enabled = false;
        } else if (!preState && isScrolling) {
            winAction.ResetToBeginning();
            winAction.enabled = true;
        }
        preState = isScrolling;

        // Fires on the frame the action panel closes, showing tutorial step 11 on the next button
        // if that step is still needed.
        if (!actionShow.active && preActive && TutorManager_root2.Instance.isNeedShowTutor(11)) {
            TutorManager_root2.Instance.addShowButtonClickTutor(nextButton.transform.parent, nextButton.transform, false);
        }
        preActive = actionShow.active;
	}

    void addAd_rate_ActionShow() {
        if (isCalcedAds) {
            return;
        }
        isCalcedAds = true;

        downButtonShowAction.ResetToBeginning();
        downButtonShowAction.enabled = true;

        // Platform views show only when neither the rate panel nor the action panel was opened.
        if (this.addRateAndAction()) {
            Platform.ShowFullScreenSmall();
            Platform.ShowFeatureView();
        }

    }

    private bool updateScroll() {

        bool isScrolling = false;
        // Before the win animation finishes this reports busy, which holds off the follow-up
        // panels and the buttons.
        if (isActionFinished) {
            // 滚动老的
            if (numScroll.IsScrolling) {
                baseGoldLabel.text = ZHelp.getNumFormat(str, numScroll.updateCurScore());
                isScrolling = true;
            }

            // 滚动老的
            if (numScroll2.IsScrolling) {
                baseDollarLabel.text = ZHelp.getNumFormat(str, numScroll2.updateCurScore());
                isScrolling = true;
            }
        } else {
            isScrolling = true;
        }

        if (!isScrolling) {
            this.addAd_rate_ActionShow();
        }
        return isScrolling;
    }

    bool addRateAndAction() {

        // The rate panel opens once, on the rate level, since isRated stops it coming back;
        // otherwise the action panel opens on a first pass when actionUnLock is not negative.
        if (Settings.curUsingMissionIndex == GameDefine.RateLevel && !Settings.isRated) {
            Settings.isRated = true;
            Settings.curSetRateTure = true;
            this.RatePanel.SetActiveRecursively(true);
            return false;
        } else if (GameState.Instance.getGameData().actionUnLock >= 0 && !isLevelFistPassed) {
            actionShow.SetActiveRecursively(true);
            return false;
        }
        return true;

    }

    /// <summary>
    /// The caller passes elapsed time as leftTime. Worked case: baseReward 10, winReward 20,
    /// timeRewardFactor 2 with leftTime 30.7 adding 61, and taskRewardFactor 5 with 3 tasks adding
    /// 15 give baseDollar 106; coinFactory 0.5 then gives baseGold 53, and a first-pass reward of
    /// 100 gives moreDollar 50.
    /// </summary>
    public void calcWinScore(float leftTime, int finishedTaskCnt, int curScore) {
        flushScoreLabel(curScore);
        int bonusPass = 0;
        NormalModelData normalData = AttributionInfo.normalModelData[Settings.curUsingMissionIndex];
        // Player and board bonuses are added, e.g. 0.3 + 0.2 gives 0.5, which scales both the
        // first-pass bonus and the gold.
        float coinFactory = AttributionInfo.playerAttribution[Settings.curUsingPlayerIndex].coinAddtion + AttributionInfo.getCurBoardInfo().coinAddtion;

        FlurryManager.LevelWin(Settings.curUsingMissionIndex + 1);

        #region 计算是否是第一次通过这个Level，是的话享受额外的奖励。
        // The first-pass reward is paid only on the level's first win; setting the flag here means
        // a replay earns nothing extra.
        if (!Settings.isFirstPassedLevel[Settings.curUsingMissionIndex]) {
            FlurryManager.LevelFirstWin(Settings.curUsingMissionIndex + 1);
            Settings.isFirstPassedLevel[Settings.curUsingMissionIndex] = true;            
            bonusPass = normalData.firstPassReward;
        }
        #endregion

        #region 计算伟哥 (计算方式：settings.txt文档的计算方式)
        // 额外得到的伟哥数量
        int moreDollar = (int)(coinFactory * bonusPass);
        // 基础伟哥值
        int baseDollar = normalData.baseReward + normalData.winReward + (int)(normalData.timeRewardFactor * leftTime) + normalData.taskRewardFactor * finishedTaskCnt;
        #endregion

        #region 计算金币数量
        // 得到的基础金币
        int baseGold = (int)(coinFactory * baseDollar);
        #endregion

        // 根据计算的结果更新显示.
        flushScore(baseDollar, baseGold, bonusPass + moreDollar, moreDollar);

    }

    private void flushScoreLabel(int score) {
        scoreLabel.text = ZHelp.getNumFormat(str, score);
    }

    /// <summary>
    /// Credits allDolar and allGold to Settings at once; the two labels start at 0 and updateScroll
    /// then fills them from the counters. As called, the first counter carries the base dollars
    /// into baseGoldLabel and the second carries the first-pass bonus plus its extra into
    /// baseDollarLabel.
    /// </summary>
    private void flushScore(int allDolar, int dollarAdd, int allGold, int goldAdd) {
        Settings.addDollarCnt(allDolar);
        Settings.addCoinCnt(allGold);
        numScroll.init();
        numScroll.addScore(0, allDolar, 1);

        numScroll2.init();
        numScroll2.addScore(0, allGold, 1);

        // 计算伟哥
        // 老的伟哥显示
        // 额外的伟哥
        str.Length = 0;
        str.Append('(');
        str.Append('+');
        str.Append(dollarAdd);
        str.Append(')');
        // Shows the second argument in brackets; with the worked numbers, "(+53)".
        moreGoldLabel.text = str.ToString();
        // 计算金币
        baseGoldLabel.text = ZHelp.getNumFormat(str, 0);

        // 基础伟哥
        baseDollarLabel.text = ZHelp.getNumFormat(str, 0);
       
        // Reuses the builder for the last argument, which moreDollarLabel shows, e.g. "(+50)".
        str.Length = 0;
        str.Append('(');
        str.Append('+');
        str.Append(goldAdd);
        str.Append(')');
        //额外的伟哥
        moreDollarLabel.text = str.ToString();
    }

    public void RestartGame() {
        UILoadingScreenManager.loadGameScreen();
    }

    void menuButtonClick(GameObject root) {

        // Buttons do nothing until the counting has ended and the follow-up panels have been
        // decided.
        if (!isCalcedAds) {
            return;
        }

        // Menu and again are blocked while tutorial step 11 is up; next instead completes and
        // saves that step.
        if (TutorManager_root2.Instance.isCurTutorStepShowing(11)) {
            return;
        }
        
        
        UILoadingScreenManager.loadMenuScreen(0);
        Platform.HideFeatureView();
    }

    void againButtonClick(GameObject root) {
        if (!isCalcedAds) {
            return;
        }
        if (TutorManager_root2.Instance.isCurTutorStepShowing(11)) {
            return;
        }
        FlurryManager.LevelWinRestart(Settings.curUsingMissionIndex + 1);
        RestartGame();
        Platform.HideFeatureView();
    }

    void nextButtonClick(GameObject root) {
        if (!isCalcedAds) {
            return;
        }
        if (TutorManager_root2.Instance.isCurTutorStepShowing(11)) {
            TutorManager_root2.Instance.finishedTutorClicked();
            TutorManager_root2.Instance.saveStep();
        }
        
        // Moves to the next mission index before reloading the game screen.
        Settings.curUsingMissionIndex++;
        RestartGame();
        Platform.HideFeatureView();
        
    }

    public void flushShow() {
        int curLevel = Settings.curUsingMissionIndex;
        str.Length = 0;
        // Mission index shown as group-level, both counted from 1; e.g. with eachLevelCnt 12,
        // index 14 shows "2-3".
        str.Append(curLevel / GameDefine.eachLevelCnt + 1);
        str.Append('-');
        str.Append(curLevel % GameDefine.eachLevelCnt + 1);
        missionLevel.text = str.ToString();
        winAction.ResetToBeginning();
    }

    public void setWinActionFinished() {
        isActionFinished = true;
    }


}
