/*
 * Picks and paces the player's clips on a Unity Animation component each frame, and collects the
 * in-air rotation that a RotationManager produces. The owner calls Update every frame with the
 * direction and the ground, water and drift state. Update sends that state to one of four paths:
 * start-of-game pull clips, a one-time stand-up, ground moving clips, or in-air tricks plus
 * rotation, and it returns a rotation vector. The isAddedAction flags and the water and failure
 * flags stop one-shot clips from restarting, and the owner resets them through init,
 * initStartJump, initActedFlag and cleanActionFlag. Clip indices are taken straight from
 * ActionKind values, so ActionNames must follow that enum's order.
 */
using DG.Tweening;
using UnityEngine;
using ZFramework.MGame;

public class PlayerAnimationManager
{
    /// <summary>
    /// Clip names indexed by (int)ActionKind; the per-clip arrays below are sized from this length.
    /// </summary>
    public string[] ActionNames;
    /// <summary>
    /// Per-clip normalized time before which judgeIsSkyActionFinished treats an in-air clip as
    /// still running; it is read and written here but not allocated.
    /// </summary>
    public float[] ActionFinishedTime;

    private Animation PlayerAnimation;
    private GameControlInput gameControlInput;

    bool isOnGround = false;
    bool isInDriftingTime = false;
    bool isUnderWater = false;

    bool isActed = false; //一个跳台，动作只作一次
    /// <summary>
    /// Position of the last sky trick in actionMap order, exposed through CurActionId.
    /// </summary>
    int curActionId;
    /// <summary>
    /// Normalized time of clip 11 on the previous failed or game-over frame; -1 means there was no
    /// such frame.
    /// </summary>
    float preNormalTime_faild = -1;

    RotationManager rotationMananger = null;
    ActionKind curSkyActionKind = ActionKind.NULL;
    bool[] isAddedAction = null;
    bool isStandingUp = false; //板头板尾砸水后起身标记
    bool preIsGameBegining = true; //上一帧的游戏开始状态

    float boardSpeedFactor = 10;

    PointMananger pointManager;
    Transform board;
    OceanWave oceanWave;
    PlayerController playerControl;
    /// <summary>
    /// Normalized time at which a sky clip is frozen; 1 by default so most clips run to their end,
    /// with a few earlier stops set in the constructor.
    /// </summary>
    float[] actionStopPoint;
    /// <summary>
    /// Each clip's speed captured after the constructor's tuning, used to resume a sky clip that
    /// was paused at its stop point.
    /// </summary>
    float[] actionSpeed;


    /// <summary>
    /// Maps 18 jump kinds to consecutive ids 0 to 17; every other kind reads as 0, and a kind of 32
    /// or more would throw.
    /// </summary>
    int[] actionMap;
    bool isUseWaterInAction = true; //是否使用了水流来加速动作幅度（只在空中第一个使用有效）
    bool isHaveOneActionInSky = false; //在空中做了动作后，必须等待旋转结束后才能再次允许新动作

    Vector3 boardV0;
    bool isBoardFlying = false;  //板，是否在飞行
    bool isActionFailed = false; //动作失败，ui显示增加闪烁，滚轮放awayLeft，可填写理由

    bool isAddedFailedAction = false;//失败动作，重复添加的flag
    float curDir = 0; //单步动作时，记录自动旋转方向，防止重复添加
    bool isAddSound = false; //声音的播放flag
    /// <summary>
    /// Running sum of every rotation step returned by the rotation manager since the last
    /// initActionAngle.
    /// </summary>
    Vector3 allAngle = Vector3.zero;
    public PlayerAnimationManager(Animation _PlayerAnimation, GameControlInput _gameControlInput, PointMananger _pointManager,
        Transform _board, OceanWave _oceanWave, PlayerController _playerControl)
    {
        ActionNames = ABCtrlUtil.ActionNames;
        actionMap = new int[32];
        actionMap[(int)ActionKind.jump_08] = 0;
        actionMap[(int)ActionKind.jump_11] = 1;
        actionMap[(int)ActionKind.jump_09] = 2;
        actionMap[(int)ActionKind.jump_14] = 3;
        actionMap[(int)ActionKind.jump_12] = 4;
        actionMap[(int)ActionKind.jump_16] = 5;
        actionMap[(int)ActionKind.jump_10] = 6;
        actionMap[(int)ActionKind.jump_21] = 7;
        actionMap[(int)ActionKind.jump_13] = 8;
        actionMap[(int)ActionKind.jump_15] = 9;
        actionMap[(int)ActionKind.jump_17] = 10;
        actionMap[(int)ActionKind.jump_18] = 11;
        actionMap[(int)ActionKind.jump_19] = 12;
        actionMap[(int)ActionKind.jump_20] = 13;
        actionMap[(int)ActionKind.jump_22] = 14;
        actionMap[(int)ActionKind.jump_23] = 15;
        actionMap[(int)ActionKind.jump_24] = 16;
        actionMap[(int)ActionKind.jump_25] = 17;

        oceanWave = _oceanWave;
        board = _board;
        playerControl = _playerControl;
        isStandingUp = false;
        isAddedAction = new bool[ActionNames.Length];
        for (int i = 0, imax = isAddedAction.Length; i < imax; i++)
        {
            isAddedAction[i] = false;
        }

        actionStopPoint = new float[ActionNames.Length];
        actionSpeed = new float[ActionNames.Length];
        for (int i = 0, imax = actionStopPoint.Length; i < imax; i++)
        {
            actionStopPoint[i] = 1f;
        }
        actionStopPoint[3] = 0.6f; //180动作停顿在0.6
        actionStopPoint[27] = 0.9f;//半周垂直动作停顿在0.9
        actionStopPoint[28] = 0.5f; //front360Action_failCameraFollow,
        actionStopPoint[29] = 0.5f; //front360Action_failSpeedRotation,
        actionStopPoint[30] = 0.5f; //front360Action_failSpeedFlyFar,

        PlayerAnimation = _PlayerAnimation;
        gameControlInput = _gameControlInput;
        pointManager = _pointManager;

        rotationMananger = new RotationManager();

        // Setting speed to length / 1.1 makes the clip last 1.1 seconds whatever its authored
        // length, e.g. a 2.2 s clip gets speed 2 and ends after 1.1 s.
        float time = PlayerAnimation[ActionNames[4]].length / 1.1f; //head180的播放时间需要更改
        PlayerAnimation[ActionNames[4]].speed = time;

        PlayerAnimation[ActionNames[9]].speed = 1.5f;//head90的播放时间需要更改
        PlayerAnimation[ActionNames[7]].speed = 2f;//head360failedStillFrame的播放时间需要更改
        PlayerAnimation[ActionNames[8]].speed = 2f;//head180_fail 的播放时间需要更改
        PlayerAnimation[ActionNames[6]].speed = 1f;//tail180前空翻，
        PlayerAnimation[ActionNames[2]].speed = 5f;//direction move,tail90加速到180 ,tail360_failed
        PlayerAnimation[ActionNames[11]].speed = 0.6f;//head360_failed
        PlayerAnimation[ActionNames[3]].speed = 2f;
        PlayerAnimation[ActionNames[13]].speed = 1f;
        PlayerAnimation[ActionNames[14]].speed = 1f;
        PlayerAnimation[ActionNames[15]].speed = 0.65f;
        PlayerAnimation[ActionNames[17]].speed = 1.5f; //frontFailedSpeedRotation
        // Runs after all speed overrides so the snapshot holds the tuned speeds rather than the
        // authored ones.
        for (int i = 0, imax = actionSpeed.Length; i < imax; i++)
        {
            actionSpeed[i] = PlayerAnimation[ActionNames[i]].speed;
        }
        // Seeded from the current input so the first Update only fires the stand-up if the start
        // phase ends after construction.
        preIsGameBegining = gameControlInput.IsGameBegining;
    }

    /// <summary>
    /// Changes only the live speed; the actionSpeed snapshot is untouched, so a sky clip resumed
    /// from its stop point gets the constructor speed back.
    /// </summary>
    public void setActionSpeed(ActionKind action, float speed)
    {
        PlayerAnimation[ActionNames[(int)action]].speed = speed;
    }

    /// <summary>
    /// Stores the frame's state in fields first because the helpers read those fields, not
    /// parameters. In step-test mode the result starts as allAngle, so the start and stand-up paths
    /// also report the running total; otherwise they return zero.
    /// </summary>
    public Vector3 Update(DirectionKind dir, bool dirRecover, bool _isUnderWater, bool _isOnGround, bool _isInDriftingTime,
        bool isAutoRotate = false)
    {
        Vector3 v = Vector3.zero;
        if (Settings.isTestStepAction)
        {
            v = allAngle;
        }
        isOnGround = _isOnGround;
        isInDriftingTime = _isInDriftingTime;
        isUnderWater = _isUnderWater;
        if (gameControlInput.IsGameBegining || gameControlInput.IsGameFinding)
        {
            updateGameBegingAction(dir, dirRecover);
        }
        else if (preIsGameBegining) //游戏刚结束时
        {
            // Reached only on the first frame after the start phase ends, because
            // preIsGameBegining is refreshed at the end of every Update.
            addActionOnce(ActionKind.armpullUp);
            isStandingUp = true;
        }
        else if (isStandingUp)
        {
            // Waits on clip 9, the armpullUp clip; while isStandingUp is set, no sky or moving
            // update runs and getCtrlHardness returns 0.2.
            if (!PlayerAnimation.IsPlaying(ActionNames[9]))
            {
                isStandingUp = false;
            }
        }
        else
        {
            v = updateGameingAction(dir, dirRecover, isAutoRotate);
        }
        if (GameState.Instance.isGameFailed() || GameState.Instance.IsGameOver())
        {
            float normalTime = PlayerAnimation[ActionNames[11]].normalizedTime;
            // The failure clip counts as done when it reaches 95% or wraps around, e.g. 0.98 on
            // one frame then 0.03 on the next; either sets isRefindWave.
            if (normalTime >= 0.95f || normalTime < preNormalTime_faild)
            {
                GameState.Instance.isRefindWave = true;
            }
            preNormalTime_faild = normalTime;
        }
        else
        {
            preNormalTime_faild = -1;
        }
        // Must come after the branches above, which compare against last frame's value.
        preIsGameBegining = gameControlInput.IsGameBegining;
        return v;
    }

    Vector3 updateGameingAction(DirectionKind dir, bool dirRecover, bool isAutoRotate)
    {
        // On the ground the rotation manager is not advanced, so rotation only progresses in the
        // air.
        if (isOnGround)
        {
            updateMovingState(dir, dirRecover);
            if (Settings.isTestStepAction)
            {
                return allAngle;
            }
            return Vector3.zero;
        }

        if (Settings.isTestStepAction)
            updateStepSkyAction();
        else
            updateSkyAction();

        // Auto-rotate returns the running total instead of this frame's step.
        if (isAutoRotate)
        {
            return updateActionState_WholeAngle();
        }
        else
        {
            return updateActionState();
        }
    }

    /// <summary>
    /// Plays the failed clip now and also marks the input as failed, which later ground frames in
    /// updateMovingState react to.
    /// </summary>
    public void addGameFailedAction()
    {
        gameControlInput.actionKind = ActionKind.failed;
        addActFailedAction();
    }

    void addActFailedAction()
    {
        addActionOnce(ActionKind.failed);
        addBoardFlyAction();
    }

    public void addBoardFlyAction()
    {
        // With boardSpeedFactor 10, a board whose up axis is world up gives (10, 10, 0).
        boardV0 = board.up * boardSpeedFactor + Vector3.right * 10;
    }

    public void updateBoardFlyAction()
    {
        // Marks the flight so updateBoardFixedAction knows to snap the board back; only the
        // vertical position moves, by playerControl's speed times frame time.
        isBoardFlying = true;
        float deltaSpeedY = playerControl.updateCurUpSpeed();
        Vector3 p = board.position;
        p.y += deltaSpeedY * Time.deltaTime;
        board.position = p;
    }

    public void updateBoardFixedAction()
    {
        // Snaps the board back once, on the first call after a flight.
        if (isBoardFlying)
            board.localPosition = Vector3.zero;
        isBoardFlying = false;
    }

    public void init()
    {
        isHaveOneActionInSky = false;
        isActionFailed = false;
        board.localPosition = Vector3.zero;
        cleanActionFlag();
    }

    /// <summary>
    /// Clears any queued or current sky trick so each jump starts with none; in step-test mode it
    /// also queues the automatic spin and returns its level, otherwise 0.
    /// </summary>
    public int initStartJump(float jumpSkyTime)
    {
        gameControlInput.skyActionKind = ActionKind.NULL;
        curSkyActionKind = ActionKind.NULL;
        isHaveOneActionInSky = false;
        isActed = false;
        curDir = 0;
        if (Settings.isTestStepAction)
            return addAutoHighRotate(jumpSkyTime);
        return 0;
    }

    /// <summary>
    /// Empties the rotation queue and lifts the one-trick lock, so the next updateSkyAction accepts
    /// a new trick, and plays the ground sound.
    /// </summary>
    public void initActedFlag()
    {
        rotationMananger.init();
        isHaveOneActionInSky = false;
        AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_ground);
        isActed = false;
    }

    /// <summary>
    /// Re-arms the failed clip for updateMovingState and enables the drift clip again.
    /// </summary>
    public void initWaterInAction()
    {
        isAddedFailedAction = false;
        isUseWaterInAction = true;
    }

    void setActionFinishedTime(ActionKind action, float time)
    {
        ActionFinishedTime[(int)action] = time;
    }

    /// <summary>
    /// Returns false only while the current clip plays below its finish time; either way
    /// curSkyActionKind is cleared, so a second call returns true.
    /// </summary>
    bool judgeIsSkyActionFinished()
    {
        if (curSkyActionKind != ActionKind.NULL)
        {
            int actionMapId = (int)curSkyActionKind;
            bool isPlaying = PlayerAnimation.IsPlaying(ActionNames[actionMapId]);
            if (isPlaying && PlayerAnimation[ActionNames[actionMapId]].normalizedTime < ActionFinishedTime[actionMapId])
            {
                curSkyActionKind = ActionKind.NULL;
                return false;
            }
        }
        curSkyActionKind = ActionKind.NULL;
        return true;
    }

    /// <summary>
    /// The start phase takes priority over the stand-up; normal play gets full control.
    /// </summary>
    public float getCtrlHardness()
    {
        if (gameControlInput.IsGameBegining)
            return 0.5f;

        if (isStandingUp)
            return 0.2f;

        return 1f;
    }

    /// <summary>
    /// Clearing every flag lets addingActionOnce and the two-argument addActionOnce play those
    /// clips again.
    /// </summary>
    public void cleanActionFlag()
    {
        for (int i = 0, imax = isAddedAction.Length; i < imax; i++)
        {
            isAddedAction[i] = false;
        }
        isActed = false;

        initWaterInAction();
    }

    public void cleanActionFlag(ActionKind actKind)
    {
        isActed = false;
        initWaterInAction();
        int index = (int)actKind;
        // Index 0 is never cleared here and out-of-range kinds are ignored.
        if (index < isAddedAction.Length && index > 0)
        {
            isAddedAction[index] = false;
        }
    }

    /// <summary>
    /// Any direction other than left, right or NULL leaves the current clip playing.
    /// </summary>
    public void updateGameBegingAction(DirectionKind direction, bool dirRecover)
    {
        if (direction == DirectionKind.right)
        {
            addingActionLoop(ActionKind.armpullRight);
        }
        else if (direction == DirectionKind.left)
        {
            addingActionLoop(ActionKind.armpullLeft);
        }
        else if (direction == DirectionKind.NULL)
        {
            addingActionLoop(ActionKind.armpull);
        }
    }

    void updateMovingState(DirectionKind direction, bool dirRecover)
    {
        // Checks run in priority order and each returns: success or failure result, drifting,
        // underwater, the failed fallback, then steering. A failed result therefore hides all
        // steering until the flags are reset.
        if (gameControlInput.actionKind == ActionKind.succeed)
        {
            addActionOnce(ActionKind.succeed, 0.2f);
            return;
        }

        if (gameControlInput.actionKind == ActionKind.failed)
        {
            if (!isAddedFailedAction)
            {
                addingActionOnce(ActionKind.failed);
                AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_pity);
                addBoardFlyAction();
                isAddedFailedAction = true;
            }
            return;
        }

        if (isInDriftingTime && isUseWaterInAction)
        {
            addingActionOnce(ActionKind.sky_inwater);
            return;
        }
        if (isUnderWater)
        {
            if (Settings.isTestStepAction)
            {
                if (!updateStepSkyAction())
                {
                    updateActionHalf(ActionKind.underWave, 0.5f, 1);
                }
            }
            else
            {
                updateActionHalf(ActionKind.underWave, 0.5f, 1);
            }

            return;
        }
        if (!isUseWaterInAction)
        {
            if (!isAddedFailedAction)
            {
                addingActionOnce(ActionKind.failed);
                isAddedFailedAction = true;
            }
            return;
        }

        if (dirRecover)
        {
            // Restores speed 1 on clips 5, 2 and 1, which updateActionHalf may have frozen at 0.
            PlayerAnimation[ActionNames[5]].speed = 1;
            PlayerAnimation[ActionNames[2]].speed = 1;
            PlayerAnimation[ActionNames[1]].speed = 1;
        }
        else if (direction == DirectionKind.NULL)
        {
            PlayerAnimation.CrossFade(ActionNames[0]);
        }
        else if (direction == DirectionKind.right)
        {
            // Steering holds the hand clip partway: right at 50%, left at 45% of its length.
            updateActionHalf(ActionKind.rightHand, 0.5f, 1);
        }
        else if (direction == DirectionKind.left)
        {
            updateActionHalf(ActionKind.leftHand, 0.45f, 1);
        }
    }

    /// <summary>
    /// Returns true when it started a queued trick or kept a running one paused or resumed, and
    /// false when no trick is active, letting the underwater path fall back to its own clip.
    /// </summary>
    bool updateStepSkyAction()
    {
        if (gameControlInput.skyActionKind != ActionKind.NULL)
        {
            isActed = true;
            curActionId = actionMap[(int)gameControlInput.skyActionKind];
            curSkyActionKind = gameControlInput.skyActionKind;
            addActionOnce(gameControlInput.skyActionKind);
            gameControlInput.skyActionKind = ActionKind.NULL;
            isHaveOneActionInSky = true;
        }
        else if (isHaveOneActionInSky && curSkyActionKind != ActionKind.NULL)
        {
            int action = (int)curSkyActionKind;
            // Example: clip 3 stops at 0.6, so past 60% it is frozen at speed 0; while at or below
            // that it runs at its saved speed.
            if (PlayerAnimation[ActionNames[action]].normalizedTime > actionStopPoint[action])
            {
                PlayerAnimation[ActionNames[action]].speed = 0; //到达停顿点时，同一动作暂停,由旋转结束动画恢复 
            }
            else
            {
                PlayerAnimation[ActionNames[action]].speed = actionSpeed[action];
            }
        }
        else
            return false;
        return true;
    }

    public int addAutoHighRotate(float skyTime)
    {
        // Airtime picks the spin. Under 1.9 s there is none (level 1), and under 2.5 s one turn
        // over 1.8 s (level 2). Otherwise two turns over (skyTime − 2.5) / 2 + 2.5 s, e.g. 3.5 s
        // of airtime gives 3 s (level 3).
        if (skyTime < 1.9f)
        {
            return 1;
        }
        else if (skyTime < 2.5f)
        {
            rotationMananger.addRotateAction(Vector3.up, 360, 1.8f);
            return 2;
        }
        else
        {
            rotationMananger.addRotateAction(Vector3.up, 720, (skyTime - 2.5f) / 2 + 2.5f);
            return 3;
        }
    }

    void addStepSkyRotate(float dirFactor)
    {
        // Queues a step rotation only while curDir is zero, so at most one direction per jump
        // until initStartJump clears it.
        if (Mathf.Abs(curDir) <= ZMyth.Eps)
        {
            curDir = dirFactor;
            rotationMananger.addRotateAction(curDir);
        }
    }

    void updateSkyAction()
    {
        // Only the first trick of a jump is accepted: it shows the success UI, crossfades the
        // clip, queues the rotation from the input's direction, angle and duration, and consumes
        // the input.
        if (!isHaveOneActionInSky && gameControlInput.skyActionKind != ActionKind.NULL)
        {
            isActed = true;
            curActionId = actionMap[(int)gameControlInput.skyActionKind];
            curSkyActionKind = gameControlInput.skyActionKind;
            playerControl.showActionSuccedUI(curSkyActionKind);
            addActionOnce(gameControlInput.skyActionKind);
            rotationMananger.addRotateAction(gameControlInput.actionRotationDir,
                    gameControlInput.actionRotationAngle, gameControlInput.actionRotationTimeLenth);
            gameControlInput.skyActionKind = ActionKind.NULL;
            isHaveOneActionInSky = true;
        }
        else if (isHaveOneActionInSky)
        {
            // Later frames only pause or resume that clip at its stop point until a reset clears
            // isHaveOneActionInSky.
            int action = (int)curSkyActionKind;
            if (PlayerAnimation[ActionNames[action]].normalizedTime > actionStopPoint[action])
            {
                PlayerAnimation[ActionNames[action]].speed = 0; //到达停顿点时，同一动作暂停,由旋转结束动画恢复
            }
            else
            {
                PlayerAnimation[ActionNames[action]].speed = actionSpeed[action];
            }
        }
    }

    Vector3 updateActionState()
    {
        // Rotation advances only while the input is pressed; each step is added to allAngle and
        // the step itself is returned.
        Vector3 dis = rotationMananger.update(gameControlInput.IsPressing);
        allAngle += dis;
        return dis;
    }

    Vector3 updateActionState_WholeAngle()
    {
        // Advances as if pressed and returns the whole accumulated angle.
        Vector3 dis = rotationMananger.update(true);
        allAngle += dis;
        return allAngle;
    }

    public void Play(string str)
    {
        PlayerAnimation.Play(str);
    }

    //添加动作到动画管理系统中
    public void addActionOnce(ActionKind actionKind)
    {
        // Crossfades on every call with no one-shot flag; NULL and out-of-range kinds are skipped.
        if (actionKind != ActionKind.NULL && (int)actionKind < ActionNames.Length)
        {
            PlayerAnimation.CrossFade(ActionNames[(int)actionKind]);
        }
    }

    public void addActionOnce(ActionKind actionKind, float deltaTime)
    {
        int actIndex = (int)actionKind;
        // One-shot form: the clip starts only while its isAddedAction flag is clear, then the flag
        // is set.
        if (actionKind != ActionKind.NULL && actIndex < ActionNames.Length && !isAddedAction[actIndex])
        {
            isAddedAction[actIndex] = true;
            PlayerAnimation.CrossFade(ActionNames[actIndex]);
        }
    }

    public void addAction(ActionKind actionKind)
    {
        if (actionKind != ActionKind.NULL)
        {
            // Crossfades over one second instead of the default fade length.
            PlayerAnimation.CrossFade(ActionNames[(int)actionKind], 1);
        }
    }

    public Vector3 getActionAngle()
    {
        return allAngle;
    }

    public void initActionAngle()
    {
        allAngle = Vector3.zero;
    }

    public void addingActionOnce(ActionKind actKind)
    {
        int actIndex = (int)actKind;
        // Uses Play, an immediate switch with no fade, at most once until the flags are cleared;
        // NULL is not filtered here.
        if (!isAddedAction[actIndex])
        {
            isAddedAction[actIndex] = true;
            PlayerAnimation.Play(ActionNames[actIndex]);
        }
    }

    public void updateActionPause(ActionKind actKind, float pauseTime, float speed = 1)
    {
        int actIndex = (int)actKind;
        // Only affects a clip that is already playing: past pauseTime it is frozen at speed 0,
        // otherwise it runs at the given speed.
        if (PlayerAnimation.IsPlaying(ActionNames[actIndex]))
        {
            if (PlayerAnimation[ActionNames[actIndex]].normalizedTime > pauseTime)
            {
                PlayerAnimation[ActionNames[actIndex]].speed = 0;
            }
            else
            {
                PlayerAnimation[ActionNames[actIndex]].speed = speed;
            }
        }
    }

    public void updateFinishedAction(ActionKind actKind, float speed = 1)
    {
        PlayerAnimation[ActionNames[(int)actKind]].speed = speed;
    }

    void addingActionLoop(ActionKind actKind)
    {
        int actIndex = (int)actKind;
        // Starts the loop if it is not playing; otherwise plays the pull sound once per loop.
        if (actKind != ActionKind.NULL && !PlayerAnimation.IsPlaying(ActionNames[actIndex]))
        {
            PlayerAnimation.CrossFade(ActionNames[actIndex]);
        }
        else
        {
            //播放声音
            float normalTime = PlayerAnimation[ActionNames[actIndex]].normalizedTime;
            // The fraction of the current loop drives the sound: at 2.7 the fraction is 0.7, so
            // the sound plays once; when the next loop drops it below 0.5 the flag is cleared for
            // the next pass.
            int loopTimes = (int)normalTime;
            if (normalTime - loopTimes > 0.5f)
            {
                if (!isAddSound)
                {
                    isAddSound = true;
                    AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_pull);
                }

            }
            else
            {
                isAddSound = false;
            }
        }
    }
    //暂停播放
    public void updateActionHalf(ActionKind actKind, float pauseTime, float speed = 1)
    {
        int actIndex = (int)actKind;
        // Once past pauseTime the clip stays frozen at speed 0; this method never unfreezes it,
        // which is left to callers such as the dirRecover step.
        if (PlayerAnimation.IsPlaying(ActionNames[actIndex]))
        {
            if (PlayerAnimation[ActionNames[actIndex]].normalizedTime > pauseTime)
            {
                PlayerAnimation[ActionNames[actIndex]].speed = 0;
            }
        }
        else
        {
            // Starts a clip that is not playing at the given speed.
            PlayerAnimation.CrossFade(ActionNames[actIndex]);
            PlayerAnimation[ActionNames[actIndex]].speed = speed;
        }
    }
    /// <summary>
    /// Cleared by init; no code here sets it.
    /// </summary>
    public bool IsActionFailed
    {
        get { return isActionFailed; }
    }

    public bool IsActed
    {
        get
        {
            return isActed;
        }
    }

    /// <summary>
    /// Id from actionMap for the last sky trick started, not its ActionKind index.
    /// </summary>
    public int CurActionId
    {
        get
        {
            return curActionId;
        }
    }

}
