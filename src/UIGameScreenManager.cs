/*
 * Runs the in-game HUD: a countdown clock kept in hundredths of a second, the pause, win and
 * failed panels, and a blur that fades in behind them. Each frame Update advances the blur ramp,
 * opens the win or failed panel once GameState reports a result, counts the clock down and flags a
 * loss at zero, toggles pause on Escape and switches the unblurred camera. Pausing sets
 * Time.timeScale to 0, which also freezes the countdown, so resume, menu and retry each set it
 * back to 1. The win and failed panels share one isGameFinished flag, so only the first result is
 * shown.
 */
using UnityEngine;
using System.Text;

public class UIGameScreenManager : MonoBehaviour {
    public PlayerController playerCtrl;

    public UILabel GameLeftTime;
    private float curGameTime;
    /// <summary>
    /// Default total in seconds; Start replaces it with the level's time from GameState through
    /// setGameTime.
    /// </summary>
    private float TotleGameTime = 180.0f;
    /// <summary>
    /// Last centisecond value written to the label; -1 matches no real reading, so the next tick
    /// always redraws.
    /// </summary>
    private int preNum = -1;

    private bool isGameStart;
    private Vector3 preBarLocation;

    public GameObject settingButton;
    public GameObject winPanel;
    public GameObject failedPanel;
    public GameObject pausePanel;

    public FastBlur blurGameCamera;
    public FastBlur blurUICamera;
    private Camera camera_blurUI;
    public Camera camera_noBlur;


    public UISprite smallPhoneBg;


    public GameObject settingResume;
    public GameObject settingMenu;
    public GameObject settingRetry;

    public float delayShowGameFinishedTime = 1.5f;
    StringBuilder str;
    private UIGameWinManager gameWinManager;
    private UIGameFailedManager gameFailedManager;

    private PointMananger pointManager;

	void Awake() {
        Settings.isBlueState = false;
        UIEventListener.GetPressSmall(settingButton).onClick += settingButtonPress;
        UIEventListener.GetPressSmall(settingMenu).onClick += menuButtonClick;
        UIEventListener.GetPressSmall(settingResume).onClick += resumeButtonClick;
        UIEventListener.GetPressSmall(settingRetry).onClick += retryButtonClick;
        gameWinManager = winPanel.GetComponent<UIGameWinManager>();
        gameFailedManager = failedPanel.GetComponent<UIGameFailedManager>();
        pointManager = GetComponent<PointMananger>();
        this.camera_blurUI = blurUICamera.GetComponent<Camera>();
        // Stays off until a panel opens; updateNoCameraShow turns it on only on larger screens.
        camera_noBlur.enabled = false;
    }

    void Start() {
        MobileLayer.setFps(false);
        if (MobileLayer.isSamllPhone()) {
            // On small phones the unblurred camera's layer is added to the blur UI camera's
            // culling mask, so that camera also renders those objects; no blur ever starts there
            // because addBlurAction returns early.
            camera_blurUI.cullingMask |= 1 << camera_noBlur.gameObject.layer;
            smallPhoneBg.enabled = true;
        } else {
            smallPhoneBg.enabled = false;
        }
        curGameTime = TotleGameTime;
        str = new StringBuilder();
        // The cast applies before the multiply, so the default 180.0 draws 18000, shown as
        // "03:00:00", before setGameTime swaps in the level's total.
        flushTimeLabel((int)TotleGameTime * 100);
        setGameTime(GameState.Instance.getGameData().gameTime);
	}

    float curTime;

    bool isGameFinished;
    float curBlurTime;
    bool isBlurStart;
    public float gameFinishedWaitTime = 3.0f;
    float blurDeltaTime = 2.0f;

    void Update() {
        updateBlurAction();

        updateDelayShowGameFinishedUI(this.delayShowGameFinishedTime);

        updateGameLeftTime();
        updateEscapeKeyDown();
        updateNoCameraShow();             
   
	}

    void updateNoCameraShow() {
        if (!MobileLayer.isSamllPhone()) {
            // While any of the three panels is active the unblurred camera stays on.
            if (failedPanel.active || winPanel.active || pausePanel.active) {
                camera_noBlur.enabled = true;
            } else {
                camera_noBlur.enabled = false;
                
            }
        } 
    }

    /// <summary>
    /// Going to the background pauses through the same guarded path as the settings button;
    /// returning does not resume.
    /// </summary>
    void OnApplicationPause(bool isPause) {
        if (isPause) {
            addGamePauseAction();
        }
    }

    void updateEscapeKeyDown() {
        if (Input.GetKeyDown(KeyCode.Escape)) {

            // Escape does nothing while a tutorial is showing, so it cannot pause over it.
            if (TutorManager.Instance.IsShowingTutor()) {
                return;
            }

            if (this.pausePanel.active) {
                addHidePause();
            } else {
                addGamePauseAction();
            }
        }

    }

    void updateGameLeftTime() {
        // The clock stops in the OB state and once the game has finished; Time.deltaTime is also 0
        // while paused, so a pause freezes it too.
        if (!(GameState.Instance.isGameOBState() || GameState.Instance.isGameFinished())) {
            curGameTime -= Time.deltaTime;
        }  else {
            return;
        }
        // Remaining time in hundredths of a second; e.g. 12.345 s gives 1234.
        int time = (int) (curGameTime * 100);
        if (time != preNum) {
            flushTimeLabel(time);
            preNum = time;
        }
        // Reaching zero only flags the loss; updateDelayShowGameFinishedUI opens the failed panel
        // on the next Update.
        if (time <= 0) {
            GameState.Instance.setGameLose();
        }

    }

    #region 延迟UI动画
    /// <summary>
    /// A win waits until curTime, built from scaled time, passes the delay; a loss opens its panel
    /// on the first frame it is seen.
    /// </summary>
    private void updateDelayShowGameFinishedUI(float waitFinishedTime) {
        if (GameState.Instance.isGameSucceed()) {
            curTime += Time.deltaTime;
            if (curTime > waitFinishedTime) {
                addGameWinAction();                
            }
        } else if (GameState.Instance.isGameLose()) {
            addGameFailedAction();
        }
    }
    #endregion

    #region 游戏时间
    public void setGameTime(float gameTime) {
        TotleGameTime = gameTime;
        initGameTime();
    }

    private void initGameTime() {
        this.curGameTime = this.TotleGameTime;
        preNum = -1;
    }

    /// <summary>
    /// Takes centiseconds and writes mm:ss:cc with each part padded to two digits; e.g. 12345 gives
    /// 2 minutes, 3 seconds and 45, shown "02:03:45". Negative input shows "00:00:00".
    /// </summary>
    public void flushTimeLabel(int time) {
        if (time < 0) {
            time = 0;
        }
        int minute = time / 6000;
        int second = (time % 6000) / 100;
        int time_second = time % 100;
        str.Length = 0;
        if (minute < 10) {
            str.Append(0);
        }
        str.Append(minute);
        str.Append(':');
        if (second < 10) {
            str.Append(0);
        }
        str.Append(second);
        str.Append(':');
        if (time_second < 10) {
            str.Append(0);
        }
        str.Append(time_second);
        GameLeftTime.text = str.ToString();
    }
    #endregion

    #region 游戏结束
    void addGameWinAction() {          // 游戏胜利
        if (isGameFinished) {
            return;
        }
        isGameFinished = true;
        winPanel.SetActiveRecursively(true);
        // The first argument is elapsed time, total minus what is left, followed by finished task
        // count and score.
        gameWinManager.calcWinScore(TotleGameTime - this.curGameTime, pointManager.taskManager.TaskFinishedCnt, pointManager.TotleScore);
        addBlurAction();
    }

    void addGameFailedAction() {   // 没有过关
        if (isGameFinished) {
            return;
        }
        isGameFinished = true;
        failedPanel.SetActiveRecursively(true);
        gameFailedManager.calcFaildScore(pointManager.taskManager.TaskFinishedCnt, pointManager.TotleScore);
        addBlurAction();
    }

    void addGamePauseAction() {    // 游戏暂停
        // Pausing is ignored after the game has finished or in the OB state, so it cannot open
        // over the result panels.
        if (GameState.Instance.isGameFinished() || GameState.Instance.isGameOBState()) {
            return;
        }
        FlurryManager.LevelPause(Settings.curUsingMissionIndex + 1);
        // Freezes scaled time; the blur still animates because updateBlurAction advances by
        // RealTime.deltaTime.
        Time.timeScale = 0;
        pausePanel.SetActiveRecursively(true);
        addBlurAction();

        Platform.ShowFeatureView();
    }

    void addHidePause() {          // 隐藏暂停框
        Time.timeScale = 1;        
        pausePanel.SetActiveRecursively(false);
        hideBlurAction();

        Platform.HideFeatureView();
    }
    #endregion

    #region 模糊效果
    /// <summary>
    /// Restarts the blur ramp from size 0 on both cameras; updateBlurAction grows it each frame.
    /// </summary>
    void addBlurAction() {
        if (MobileLayer.isSamllPhone()) {
            return;
        }
        curBlurTime = 0;
        isBlurStart = true;
        blurGameCamera.enabled = true;
        blurUICamera.enabled = true;
        blurGameCamera.blurSize = 0;
        blurUICamera.blurSize = 0;
    }

    void hideBlurAction() {
        if (MobileLayer.isSamllPhone()) {
            return;
        }
        isBlurStart = false;
        blurGameCamera.enabled = false;
        blurUICamera.enabled = false;
        
        // Clears the blurred flag that updateBlurAction raises when the ramp completes.
        Settings.isBlueState = false;
    }

    void updateBlurAction() {
        if (!isBlurStart) {
            return;
        }
        // Once the ramp has reached blurDeltaTime the flag is raised and the ramp stops after this
        // frame's final size is set.
        if (curBlurTime >= blurDeltaTime) {
            curBlurTime = blurDeltaTime;
            isBlurStart = false;

            // 当执行完操作之后，就把状态设置成模糊。
            Settings.isBlueState = true;
        }
        curBlurTime = Mathf.Min(curBlurTime + RealTime.deltaTime, blurDeltaTime);
        // Blur grows linearly to 3.5 over blurDeltaTime; e.g. 1 s into a 2 s ramp gives 1.75.
        float blurSize = (curBlurTime / blurDeltaTime) * 3.5f;
        blurGameCamera.blurSize = blurSize;
        blurUICamera.blurSize = blurSize;
    }

    #endregion

    public void setGameStart() {
        isGameStart = true;
    }

    void settingButtonPress(GameObject root) {
        addGamePauseAction();
    }

    void resumeButtonClick(GameObject root) {
        addHidePause();
    }

    void menuButtonClick(GameObject root) {
        Platform.HideFeatureView();
        // Time.timeScale is global and outlasts a scene load, so the pause's 0 is undone before
        // leaving.
        Time.timeScale = 1;
        UILoadingScreenManager.loadMenuScreen(0);
    }

    void retryButtonClick(GameObject root) {
        Platform.HideFeatureView();
        Time.timeScale = 1;
        RestartGame();
        FlurryManager.LevelFailRestart(Settings.curUsingMissionIndex + 1);
    }


    public void RestartGame() {
        UILoadingScreenManager.loadGameScreen();
    }
}
