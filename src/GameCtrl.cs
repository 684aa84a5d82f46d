/*
 * Turns touches on a left drag pad and two right A/B buttons into steering, speed and action
 * values that other components read. Start hooks the press and drag handlers. The drag handler
 * sums finger movement, sorts it into a direction and clamps the pad knob to a 60-unit radius,
 * writing turnDir, frontDir and aimAngle. Each Update resets actionKind, picks a forward speed
 * scale, drives tutorial steps and redraws the A/B combo hint list when its state changes.
 * Tutorial steps pause and resume play through Time.timeScale.
 */
using UnityEngine;
public class GameCtrl : MonoBehaviour {
	
	/// <summary>
	/// Knob travel radius in UI units; its square, 3600, is the clamp threshold in
	/// posCtrlButtonDrag.
	/// </summary>
	private const float maxCtrlButtonOffset = 60;
	public Transform PosCtrlButton;
	public SmoothPosFollow smoothPosFollow;
	
	public GameObject leftWheelButton;
	
	public GameObject RightABGroup;
	public GameObject rightButtonA;
	public GameObject rightButtonB;
	/// <summary>
	/// Sum of all drag deltas since the current press began; zeroed on release, so direction is
	/// judged from the press origin, not per frame.
	/// </summary>
	private Vector2 posOffset;
	private float aimAngle;

	public GameObject CtrlTypeChange;
	public UILabel ctrlLabel;
	float prePosSpriceAlpha;
	
	
	/// <summary>
	/// Set from the clamped knob y divided by 60, so it stays within -1..1; zeroed every frame
	/// while the pad is not pressed.
	/// </summary>
	public float turnDir;
	public float frontDir;
	/// <summary>
	/// Derived each frame from leftHandSign: -1 for left, 0 for none, 1 for up, down or right.
	/// </summary>
	public float frontFactor;
	public bool isJumpClicked;
	public float aimMoveForwardScale;
	public ActionKind actionKind;
	public ActionKind skyActionKind = ActionKind.NULL;
	public float actionRotationAngle;
	Vector2 SceenScale;
	bool isPressPos;
	bool isJumpPressed;
	/// <summary>
	/// Dead zone in UI units; a drag shorter than this along its dominant axis gives no hand sign.
	/// </summary>
	float LimitOffset= 20f;
	public GameControlInput gameControlInput;
	public UISprite bg;
	public Camera mainCamera;
	public ActionHelpManager actionHelpManager;
	/**
	 * left handsign type;
	 * */
	HandSignType leftHandSign;
	HandSignType leftSkyHandSign;
	HandSignType rightHandSign;
	ABCtrlUtil abCtrlUtil;
	public ActProcess3TimesManager actProcessManager;

	/// <summary>
	/// Runs before Start, so the input and camera references exist when Start and Update use them.
	/// </summary>
	void Awake()
	{
		abCtrlUtil = new ABCtrlUtil();
		if (gameControlInput == null) {
			// Falls back to the scene object named "GameControl" when nothing was assigned in the
			// inspector.
			gameControlInput = GameObject.Find("GameControl").GetComponent<GameControlInput>();
		}
		// Clears any sky action left from a previous session before play starts.
		gameControlInput.setSkyActionKind(ActionKind.NULL);
		TweenAlpha[] tweens = bg.gameObject.GetComponents<TweenAlpha>();
		if (smoothPosFollow == null) {
			smoothPosFollow  = Camera.mainCamera.GetComponent<SmoothPosFollow>();
		}
		
	}

	// Use this for initialization
	void Start ()
	{
		UIRoot uiRoot = gameObject.GetComponent<UIRoot>();
		// Ratio of UI units to screen pixels: a manualHeight of 480 on a 960-pixel screen gives
		// 0.5.
		SceenScale.y = uiRoot.manualHeight*1.0f/Screen.height;
		SceenScale.x = 800f/Screen.width;
		// Hides the combo hint list by giving it zero entries.
		hideABCtrlHelp();
		
		
		leftWheelButton.SetActiveRecursively(true);
		RightABGroup.SetActiveRecursively(true);
		// The A and B buttons below use GetNoClickSound, so only the left pad plays the default
		// click sound.
		UIEventListener.Get(leftWheelButton).onPress += leftWheelButtonPress;
		UIEventListener.Get(leftWheelButton).onDrag += posCtrlButtonDrag;
		UIEventListener.GetNoClickSound(rightButtonA).onPress += rightButtonAPress;
		UIEventListener.GetNoClickSound(rightButtonB).onPress += rightButtonBPress;
		posOffset = Vector2.zero;
		actionKind = ActionKind.stand;
		aimMoveForwardScale = 0.0f;
		actionIsPress = false;
	}

	public void initABCtrlHelp()
	{
		// The combo helper is reset even when there is no help manager to draw it.
		abCtrlUtil.clean();
		if (actionHelpManager == null) {
			return;
		}
		actionHelpManager.clean();
		actionHelpManager.setMaxNum(3);
		for (int i = 0; i < 3; i++) {
			actionHelpManager.setItemShow(i, abCtrlUtil.getCurUseStr(i), abCtrlUtil.ProcessIndex);
		}
	}

	/// <summary>
	/// Works only in step-action test mode. Entering water with a next step pending shows the step
	/// progress UI and starts the jump; leaving water restores the surfacing state and hides that
	/// UI.
	/// </summary>
	private void updateStepABCtrlState()
	{
		if (!Settings.isTestStepAction) {
			return;
		}
		if (gameControlInput.IsUnderWater) {
			if (abCtrlUtil.flushState(GameState.IN_WATER)) {
				if (abCtrlUtil.getNextStepAction() != 0) {
					actProcessManager.Show();
					actProcessManager.setUnderWaterTime();
					gameControlInput.playerCtrl.animationManager.initStartJump(0);
					gameControlInput.playerCtrl.initActionUI();
				}
			}
		} else {
			if (abCtrlUtil.flushState(GameState.IN_SKY)) {
				gameControlInput.playerCtrl.initGoOutFromWater();
				actProcessManager.hide();
			}
		}
	}

	/// <summary>
	/// Picks one state in priority order: under water, then airborne, then top, then on ground, and
	/// redraws the hint list only when the helper reports that state changed.
	/// </summary>
	public void updateABCtrlState()
	{
		if (actionHelpManager == null) {
			return;
		}
		bool isStateChanged = false;
		if (gameControlInput.IsUnderWater) {
			isStateChanged = abCtrlUtil.flushCurUseListState(GameState.IN_WATER);
		} else {
			if (!gameControlInput.IsOnGround) {
				isStateChanged = abCtrlUtil.flushCurUseListState(GameState.IN_SKY);
			} else {
				if (gameControlInput.playerCtrl.IsTopState) {
					isStateChanged = abCtrlUtil.flushCurUseListState(GameState.TOP);
				} else if (gameControlInput.IsOnGround) {
					isStateChanged = abCtrlUtil.flushCurUseListState(GameState.NULL);
				}
			}
		}
		if (isStateChanged) {
			int cnt = abCtrlUtil.curCnt;
			actionHelpManager.setMaxNum(cnt);
			for (int i = 0; i < cnt; i++) {
				actionHelpManager.setItemShow(i, abCtrlUtil.getCurUseStr(i), abCtrlUtil.ProcessIndex);
			}
		}
	}

	private void hideABCtrlHelp()
	{
		if (actionHelpManager != null) {
			actionHelpManager.setMaxNum(0);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// actionKind falls back to stand every frame; the speed scale is settled before the
		// tutorial and hint updates run.
		actionKind = ActionKind.stand;
		updateAutoAcc();
		updateAct_ABButtonCtrl();
		updateTutor();
		updateABCtrlState();
		updateStepABCtrlState();
	}
	
	/// <summary>
	/// Tutorial hints queue only after at least one second has been spent finding a wave. The
	/// else-if chain adds at most one of steps 2, 3, 5, 12 or the fail hint per frame, in that
	/// order.
	/// </summary>
	void updateTutor()
	{
		TutorManager tm = TutorManager.Instance;
		if (GameState.Instance.isGameFinding()) {
			curTutorTime += Time.deltaTime;
		}
		if (curTutorTime >= 1f) {
			if (tm.isNeedShowTutor(2)) {
				tm.addShowSlipeTutor(leftWheelButton.transform.parent, leftWheelButton.transform, new Vector3(-288f, -128, 0), new Vector3(-288f, -48, 0), true, true);
				tm.addShowDiscribeTutor("Surfing forward to the top of the wave");
			} else if (smoothPosFollow.IsSmoothCamera && tm.isNeedShowTutor(3)) {
				tm.addShowSlipeTutor(leftWheelButton.transform.parent, leftWheelButton.transform, new Vector3(-288f, -128, 0), new Vector3(-288f, -48, 0), true, true);
				tm.addShowDiscribeTutor("Slide up to make a stunt");
			} else if (smoothPosFollow.IsSmoothCamera && tm.isNeedShowTutor(5) && !gameControlInput.playerCtrl.IsDrifting) {
				tm.addShowSlipeTutor(leftWheelButton.transform.parent, leftWheelButton.transform, new Vector3(-288f, -128, 0), new Vector3(-288f, -48, 0), true, true);
				tm.addShowDiscribeTutor("Slide up to make another stunt");
			} else if (tm.isNeedShowTutor(12)) {
				FlurryManager.TurorialShow(12);
				tm.addSingleHintTutor(null, "Jump higher can make more stunts", new Vector3(0, 120f, 0), false);
				// Start time kept so the step 12 hint closes itself 4 seconds later.
				curTutor12Time = Time.time;
			} else if (tm.isShowFaildTutor()) {
				tm.addSingleHintTutor(null, "Surfing forward for next wave", new Vector3(0, 120f, 0), true);
				curFaildTutorTime = Time.time;
			}
		}
		if (tm.isCurTutorStepShowing(12)) {
			if (Time.time - curTutor12Time > 4f) {
				tm.finishedTutorClicked();
			}
		}
		if (tm.isShowingFaildTutor()) {
			if (Time.time - curFaildTutorTime > 4f) {
				tm.finishFailTutor();
				tm.finishedTutor();
			}
		}
		if (tm.isNeedShowTutor(14) && GameState.Instance.isGaming() && gameControlInput.playerCtrl.CurCosYAngle > 0) {
			tm.addShowSlipeTutor(leftWheelButton.transform.parent, leftWheelButton.transform, new Vector3(-288f, -128f, 0), new Vector3(-368f, -128, 0), true, false);
			tm.addShowDiscribeTutor("Slip to the left and enter the wave");
		}
		if (tm.isNeedShowTutor(17)) {
			tm.addShowSlipeTutor(leftWheelButton.transform.parent, leftWheelButton.transform, new Vector3(-288f, -128f, 0), new Vector3(-200f, -128, 0), true, false);
			tm.addShowDiscribeTutor("Slip to the right to leave");
		}
		// Step 17 completes, and is saved, as soon as the player leaves the water.
		if (tm.isCurTutorStepShowing(17))
		{
			if (!gameControlInput.IsUnderWater)
			{
				tm.finishedTutorClicked();
				tm.saveStep();
			}
		}
	}
	
	void updateAct_ABButtonCtrl()
	{
	}
	
	
	/// <summary>
	/// While released, the speed scale is mid for the first 2 seconds, then min, e.g. 2.5 s after
	/// release gives min. Pressing gives max and restarts that timer.
	/// </summary>
	void updateAutoAcc()
	{
		if (!isPressPos) {
			turnDir = 0;
			frontDir = 0;
			curSpeedDownTime += Time.deltaTime;
			if (curSpeedDownTime > 2f) {
				aimMoveForwardScale = gameControlInput.minAimMoveForwardScale;
			} else {
				aimMoveForwardScale = gameControlInput.midAimMoveForwardScale;
			}
		} else {
			curSpeedDownTime = 0;
			aimMoveForwardScale = gameControlInput.maxAimMoveForwardScale;
		}
		if (leftHandSign == HandSignType.left) {
			frontFactor = -1f;
		} else if (leftHandSign == HandSignType.NULL) {
			frontFactor = 0;
		} else {
			frontFactor = 1f;
		}
	}
	
	/// <summary>
	/// Returns the index of the first touch in the requested screen half, or -1. The half uses
	/// integer division, so width 801 splits at x = 400, and x equal to that value counts as right.
	/// </summary>
	int getTouchPosition(bool isLeftPart)
	{
		int touchCount = Input.touchCount;
		if(touchCount<=0)
			return -1;
		for(int i=0;i<touchCount;i++)
		{
			if(Input.GetTouch(i).position.x<Screen.width/2&&isLeftPart)
				return i;
			if(Input.GetTouch(i).position.x>=Screen.width/2&&!isLeftPart)
				return i;
		}
		return -1;
	}
	
	/// <summary>
	/// The larger axis decides the direction; ties go to the vertical axis. Example: (30, 25) gives
	/// right; (10, -15) gives NULL because |y| wins but 15 is inside the 20-unit dead zone.
	/// </summary>
	HandSignType getHandSignType(Vector2 v)
	{
		HandSignType ret = HandSignType.NULL;
		if (Mathf.Abs(v.x) > Mathf.Abs(v.y)) {
			if (v.x > LimitOffset) {
				ret = HandSignType.right;
			} else if (v.x < -LimitOffset) {
				ret = HandSignType.left;
			}
		} else {
			if (v.y > LimitOffset) {
				ret = HandSignType.up;
			} else if (v.y < -LimitOffset) {
				ret = HandSignType.down;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// In step test mode a press counts only if the next step's flag bits allow that button; a
	/// negative result from addPressAction shows the failure UI. Otherwise the step is recorded, A
	/// reports index 0 and B index 1, and success shows once no action remains.
	/// </summary>
	void setActCtrlUtil(char s)
	{
		if (Settings.isTestStepAction) {
			int stepAct = abCtrlUtil.getNextStepAction();
			if (s == 'A' && ((stepAct & StepActState.CAN_ADD_A) == 0x00)) {
				return;
			}
			if (s == 'B' && ((stepAct & StepActState.CAN_ADD_B) == 0x00)) {
				return;
			}
			if (actProcessManager.addPressAction(abCtrlUtil.isStillHasAction(s)) < 0) {
				gameControlInput.playerCtrl.showActionSuccedUI(false);
			} else {
				skyActionKind = abCtrlUtil.addStepActionButtonClick(s);
				gameControlInput.setSkyActionKind(skyActionKind);
				if (s == 'A') {
					gameControlInput.playerCtrl.taskManager.setButtonPress(0, gameControlInput.IsUnderWater);
					actProcessManager.setClickFootHandColorState(0);
				} else {
					gameControlInput.playerCtrl.taskManager.setButtonPress(1, gameControlInput.IsUnderWater);
					actProcessManager.setClickFootHandColorState(1);
				}
				gameControlInput.playerCtrl.setSuccessActionUI(skyActionKind);
				if (!actProcessManager.IsHasNextAction) {
					gameControlInput.playerCtrl.showActionSuccedUI(true);
				}
			}
		} else {
			// Outside test mode a completed combo hides the hints while airborne; an unfinished
			// combo redraws them when IsRightAB holds.
			skyActionKind = abCtrlUtil.addButtonClick(s);
			gameControlInput.setSkyActionKind(skyActionKind);
			if (skyActionKind != ActionKind.NULL) {
				if (!gameControlInput.IsOnGround) {
					hideABCtrlHelp();
				}
			} else {
				if (abCtrlUtil.IsRightAB && actionHelpManager != null) {
					int cnt = abCtrlUtil.curCnt;
					actionHelpManager.setMaxNum(cnt);
					for (int i = 0; i < cnt; i++) {
						actionHelpManager.setItemShow(i, abCtrlUtil.getCurUseStr(i), abCtrlUtil.ProcessIndex);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A press feeds the combo and can close tutorial steps 4, 6, 15 or 16. A release clears the
	/// sky action.
	/// </summary>
	public void rightButtonAPress(GameObject root,bool isPress)
	{
		if (isPress) {
			if (gameControlInput.IsGameStandingUp) {
				gameControlInput.setIsPressA(true);
			}
			setActCtrlUtil('A');
			
			if (TutorManager.Instance.isCurTutorStepShowing(4))
			{
				TutorManager.Instance.finishedTutorClicked();
			}
			else if (TutorManager.Instance.isCurTutorStepShowing(6))
			{
				TutorManager.Instance.finishedTutorClicked();
			}
			else if (TutorManager.Instance.isCurTutorStepShowing(15))
			{
				TutorManager.Instance.finishedTutorClicked();
			}
			else if (TutorManager.Instance.isCurTutorStepShowing(16))
			{
				TutorManager.Instance.finishedTutorClicked();
			}
		} else {
			gameControlInput.setSkyActionKind(ActionKind.NULL);
		}
	}
	/// <summary>
	/// B closes and saves step 7. Release clears the sky action, as for A.
	/// </summary>
	public void rightButtonBPress(GameObject root,bool isPress)
	{
		if (isPress) {
			setActCtrlUtil('B');
			if (TutorManager.Instance.isCurTutorStepShowing(7))
			{
				TutorManager.Instance.finishedTutorClicked();
				TutorManager.Instance.saveStep();
			}
		} else {
			gameControlInput.setSkyActionKind(ActionKind.NULL);
		}
	}
	
	/// <summary>
	/// Press and release both clear the left-move tracking. During steps 3, 14 and 17 the game
	/// pauses here until the drag handler resumes it.
	/// </summary>
	void leftWheelButtonPress(GameObject root,bool isPress)
	{
		isPressPos = isPress;
		if (!isPress) {
			posOffset = Vector2.zero;
			leftHandSign = HandSignType.NULL;
			PosCtrlButton.localPosition = Vector3.zero;
		}
		moveActPress = HandSignType.NULL;
		isMoveDownPress = false;
		if (TutorManager.Instance.isCurTutorStepShowing(14) || TutorManager.Instance.isCurTutorStepShowing(17) || TutorManager.Instance.isCurTutorStepShowing(3)) {
			Time.timeScale = 0;
		}
		isWaveDownPressAcc = true;
	}
	
	void posCtrlButtonDrag(GameObject root,Vector2 delta)
	{
		// While step 3 or 5 is pending and the player is off the wave surface, drags are dropped
		// and the offset resets.
		if (TutorManager.Instance.isNeedShowTutor(3) || TutorManager.Instance.isNeedShowTutor(5)) {
			if (!gameControlInput.playerCtrl.IsOnSurfaceWave) {
				posOffset = Vector2.zero;
				leftHandSign = HandSignType.NULL;
				return;
			}
		}
		posOffset = posOffset + delta;
		leftHandSign = getHandSignType(posOffset);
		if (!gameControlInput.IsOnGround) {
			leftSkyHandSign = leftHandSign;
		} else {
			leftSkyHandSign = HandSignType.NULL;
			// isMoveDownPress turns true only when the first direction of a ground press is left,
			// and false on right.
			if (leftHandSign != HandSignType.NULL) {
				if (moveActPress == HandSignType.NULL && leftHandSign == HandSignType.left) {
					isMoveDownPress = true;
				} else if (leftHandSign == HandSignType.right) {
					isMoveDownPress = false;
				}
				moveActPress = leftHandSign;
			}
		}
		if (TutorManager.Instance.isCurTutorStepShowing(2) && (leftHandSign == HandSignType.up)) {
			TutorManager.Instance.finishedTutorClicked();
		}
		// Tutorial gating: steps 3 and 5 run only while dragging up, 14 only while isMoveDownPress
		// holds, 17 only while dragging right.
		if (TutorManager.Instance.isCurTutorStepShowing(3) || TutorManager.Instance.isCurTutorStepShowing(5)) {
			if (!TutorManager.Instance.isShowingFaildTutor()) {
				if (leftHandSign == HandSignType.up) {
					Time.timeScale =1;
				} else {
					Time.timeScale = 0;
				}
			}
		}
		if (TutorManager.Instance.isCurTutorStepShowing(14) && !TutorManager.Instance.isShowingFaildTutor()) {
			if (isMoveDownPress) {
				Time.timeScale =1;
			} else {
				Time.timeScale = 0;
			}
		}
		if (TutorManager.Instance.isCurTutorStepShowing(17)) {
			if (leftHandSign == HandSignType.right) {
				Time.timeScale = 1;
			} else {
				Time.timeScale = 0;
			}
		}
		// Offsets past 60 units are scaled to length 60: (90, 120), length 150, becomes (36, 48),
		// so turnDir 0.8 and frontDir 0.6. aimAngle still uses the unclamped offset.
		if (posOffset.sqrMagnitude > 3600) {
			tmpV3 = posOffset.normalized * maxCtrlButtonOffset;
		} else {
			tmpV3 = posOffset;
		}
		PosCtrlButton.localPosition = tmpV3;
		isWaveDownPressAcc = true;
		aimAngle = ValvoVex.getAimAngle (posOffset.y, posOffset.x);
		turnDir = tmpV3.y / maxCtrlButtonOffset;
		frontDir = tmpV3.x / maxCtrlButtonOffset;
		// Off the wave surface during steps 3 or 5, steering is forced to fixed values.
		if (TutorManager.Instance.isCurTutorStep(3) || TutorManager.Instance.isCurTutorStep(5)) {
			if (!gameControlInput.playerCtrl.IsOnSurfaceWave) {
				isMoveDownPress = false;
				turnDir = 1f;
				frontDir = 0.5f;
				aimAngle = 310;
			}
		}
	}
	
	public float AimAngle 
	{
		get {
			return aimAngle;
		}
	}

	public bool IsPressing {
		get {
			return isPressPos;
		}
	}

	public bool IsJumpPressed {
		get {
			return isJumpPressed;
		}
	}

	public bool IsMoveDownPress {
		get {
			return isMoveDownPress;
		}
	}

	public bool IsWaveDownPressAcc {
		get {
			return isWaveDownPressAcc;
		}
	}


	bool PreIsOnGround;
	/// <summary>
	/// Seconds since the pad was released; reset to zero while pressing.
	/// </summary>
	float curSpeedDownTime;
	float curTutorTime;
	float curTutor12Time;
	float curFaildTutorTime;
	private HandSignType moveActPress;
	private bool isMoveDownPress;
    private Vector3 tmpV3;
	private bool actionIsPress;
    private bool isWaveDownPressAcc = true;
}
