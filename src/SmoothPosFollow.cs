/*
 * Moves and turns the game camera to follow a target, blending between fixed offsets held in
 * wantedInfo. Update advances two progress values in real seconds, one for the intro wave and one
 * for the failure shot. While the game is failed it also swaps the look target to the player's
 * failure point. LateUpdate then places the camera by the first case that applies: the one-time
 * snap, eased intro or failure offsets, the underwater follow, a recovery glide, or the damped
 * follow in updateSmoothCamera. The scripted cases store the offset they leave through
 * fixedCameraChange, so the damped follow starts from there.
 */
using UnityEngine;
using System;

public class SmoothPosFollow : MonoBehaviour
{
    public bool isHasRain;

    public Transform target;
    private Transform failedTarget;
    private Transform myTransform;
    /// <summary>
    /// Offset from the target last set by setTargetPos. updateSmoothCamera overwrites x and y each
    /// frame but takes z from here.
    /// </summary>
    public Vector3 wantedPos;

    public UISprite underWaterSprite;

    ActionKind curAction = ActionKind.NULL;
    private GameControlInput gameCtrl;
    AimPosInfo[] wantedInfo;

    public Vector3 underWaterPos;
    private OceanWave oceanWave;

    public float minZPos = 150;
    public float lookAtdamping = 6.0f;

    private Transform curTarget;
    private Vector3 standPos;
    private bool isFaildActionFinished;

    private Vector3 tmpPos;

    private float curXDamping;

    //动态切换摄像机动作
    private float startProcessDeltaTime = 0.8f;   //暂停到开始的切换时间


    /// <summary>
    /// Seconds of intro blend, counted in real time by dividing deltaTime by timeScale;
    /// startProcess is its 0 to 1 fraction.
    /// </summary>
    private float curStartProcess = 0;
    private float startProcess;
    private float curFailProcess = 0;
    private float failProcess;
    private float failProcessDeltaTime = 1f;   //判断失败后的摄像机动画进度

    private bool preGameOBState;
    private bool curGameOBState;
    /// <summary>
    /// The stand offset pulled to 28 on x with z at 0. It is set on the first snap and is the start
    /// point of every eased blend.
    /// </summary>
    private Vector3 aimStandPos;

    //恢复正常视角 rec recover
    private float curRecoverTime;
    private float recoverDeltaTime = 1.5f;

    //微观摄像机参数
    private bool isSmoothCamera;
    //微观切换的渐变参数
    private float changeStartTime = 0f;
    //摄像机当前位置自带
    private Vector3 myPreTransform;
    //局部摄像机目标切换位置
    private Vector3 targetPreTransform;

    private float curWantedZ, curWantedX, curWantedY;
    public float underWaterDamp = 5.0f;
    public float changeSpeed = 10.0f;
    private float changeDeltaTime = 0.2f;
    private Vector3 changeDis = Vector3.zero;		//位置切换的距离

    //微观摄像机的参数动画
    public float wantedXDamp = 3.0f;
    public float wantedYDamp = 10.0f;
    public float wantedZDamp = 1.5f;
    private bool preOnGround;

	void Awake()
	{
        // Entries not assigned below stay null, and setTargetPos skips a null entry.
        wantedInfo = new AimPosInfo[Type.GetType("ActionKind").GetFields().Length];
        wantedInfo[(int)ActionKind.stand] = new AimPosInfo(new Vector3(30.0f, 8.0f, -16.0f), 3.0f, 8);
        wantedInfo[(int)ActionKind.skyTouch] = new AimPosInfo(new Vector3(18.11f, 8.6f, -12.0f), 5.0f, 5);
        wantedInfo[(int)ActionKind.rightHand] = new AimPosInfo(new Vector3(22.0f, 5.0f, 0.0f), 3.0f, 40);
        wantedInfo[(int)ActionKind.leftHand] = new AimPosInfo(new Vector3(22.0f, 15.0f, -15.0f), 3.0f, 80);
        wantedInfo[(int)ActionKind.sky_inwater] = new AimPosInfo(new Vector3(0.0f, 4.0f, -18.0f), 10.0f, 40);
        wantedInfo[(int)ActionKind.underWave] = new AimPosInfo(new Vector3(5.0f, 3.0f, 18.0f), 5.0f, 5);
        wantedInfo[(int)ActionKind.succeed] = new AimPosInfo(new Vector3(0.0f, 0.0f, 14.0f), 5.0f, 5);
        // jumpUp shares the stand entry object, so a change to one changes both.
        wantedInfo[(int)ActionKind.jumpUp] = wantedInfo[(int)ActionKind.stand];

        underWaterPos = new Vector3(9.5f, 16.0f, -12.0f);
        oceanWave = GameObject.Find("OceanWave").GetComponent<OceanWave>();

        // Rain is added only when isHasRain is set on a device that is not a common phone. It is
        // loaded from Profeb/Rain_Light under Resources and parented to the camera.
        if (!MobileLayer.isCommonPhone())
        {
            if (isHasRain)
            {
                GameObject go = Instantiate(readProfeb("Profeb", "Rain_Light")) as GameObject;
                if (go != null)
                    go.transform.parent = transform;
            }
        }
    }
	
	void Start ()
    {
        curTarget = target;
        curStartProcess = 0;
        curFailProcess = 0;

        gameCtrl = GameObject.FindGameObjectWithTag("GameControlInput").GetComponent<GameControlInput>();
        myTransform = transform;
        // curAction is set to stand first, so setTargetPos uses the stand entry's own change
        // speed.
        curAction = ActionKind.stand;
        setTargetPos(ActionKind.stand);

        failedTarget = gameCtrl.playerCtrl.playerPart.failedTarget;

        //设置站位的位置
        standPos = wantedInfo[(int)ActionKind.stand].pos;
	}

    GameObject readProfeb(string HeadName, string fileName)
    {
        return Resources.Load(HeadName + "/" + fileName, typeof(GameObject)) as GameObject;
    }
	
	void Update()
    {
        // The intro blend grows while the game is beginning and the wave is half stood up and not
        // moving away. Once it reaches 0.8 this branch no longer applies, so the value then holds
        // only while the wave shape is still being created and falls back otherwise. Steps are
        // skipped while timeScale is near zero.
        if (curStartProcess < startProcessDeltaTime && gameCtrl.IsGameBegining && !oceanWave.isWaveMoveAway() && oceanWave.isStanUpHalf())
        {
            if (Time.timeScale > ZMyth.Eps)
                curStartProcess += Time.deltaTime / Time.timeScale;
        }
        else
        {
            if (curStartProcess > 0)
            {
                if (oceanWave.isWaveShapeCreating() && !gameCtrl.IsGameFinding && !oceanWave.isWaveMoveAway())
                {
                    if (curStartProcess < startProcessDeltaTime && Time.timeScale > ZMyth.Eps)
                        curStartProcess += Time.deltaTime / Time.timeScale;
                }
                else
                {
                    if (Time.timeScale > ZMyth.Eps)
                        curStartProcess -= Time.deltaTime / Time.timeScale;
                }
            }
            else
            {
                // A value pushed just below zero is snapped back, so isCameraChangeFinished
                // reports true.
                curStartProcess = 0;
            }
        }

        // Example: 0.4 seconds of blend gives 0.5.
        startProcess = Mathf.Clamp01(curStartProcess / startProcessDeltaTime);

        updateGameFailedCamera();
    }

    //角色失败后更新摄像机
    void updateGameFailedCamera()
    {
        // The failure blend climbs for one second while failed, then counts back down after
        // setFailCameraFinished. Once it is at zero and the game is no longer failed, the finished
        // flag clears so a later failure can play again.
        if (GameState.Instance.isGameFailed() && curFailProcess < 1f && !isFaildActionFinished && Time.timeScale > ZMyth.Eps)
        {
            // Like the start blend, it stands still while paused (no division by a zero timeScale).
            curFailProcess += Time.deltaTime / Time.timeScale;
            failProcess = Mathf.Clamp01(curFailProcess / failProcessDeltaTime);
        }

        if (curFailProcess > 0 && isFaildActionFinished && Time.timeScale > ZMyth.Eps)
        {
            curFailProcess -= Time.deltaTime / Time.timeScale;
            failProcess = Mathf.Clamp01(curFailProcess / failProcessDeltaTime);
        }
        else if (curFailProcess <= 0 && !GameState.Instance.isGameFailed())
        {
            isFaildActionFinished = false;				//重置失败动画的播放状态
        }

        //镜头注视点的改变
        if (GameState.Instance.isGameFailed())
        {
            // While failed, the camera both looks at and is offset from the player's failure point
            // instead of target.
            curTarget = failedTarget;
        }
        else
            curTarget = target;
    }


    /// <summary>   是否失败的播放动画播放完毕
    /// 
    /// </summary>
    public void setFailCameraFinished()
    {
        isFaildActionFinished = true;
    }

    /// <summary>
    /// 否摄像机远离
    /// </summary>
    /// <returns><c>true</c>, if camera change finished was ised, <c>false</c> otherwise.</returns>
    public bool isCameraChangeFinished()
    {
        // True once the intro blend has run back to zero.
        return curStartProcess <= 0;
    }

    public bool IsStartWaveStandUp()
    {
        return GameState.Instance.isGameStarting();
    }

    void LateUpdate()
    {
        // Cleared every frame; only the recovery glide and the grounded follow set it again.
        isSmoothCamera = false;

        curGameOBState = GameState.Instance.isGameOBState();
        if ((curTarget && !curGameOBState))
        {
            // preGameOBState is only ever set to true, so this snap runs on the first frame with a
            // target outside the OB state and never again.
            if (!preGameOBState)
            {
                preGameOBState = true;
                aimStandPos = new Vector3(28f, wantedInfo[(int)ActionKind.stand].pos.y, 0);
                myTransform.position = curTarget.position + aimStandPos;
                Quaternion lookAtRot = Quaternion.LookRotation(curTarget.position - myTransform.position);
                myTransform.rotation = lookAtRot;
            }
            else
            {
                if (gameCtrl.IsGameFinding || gameCtrl.IsGameBegining || oceanWave.isWaveShapeCreating())
                {
                    // Both eased blends start from aimStandPos; the failure blend is used instead
                    // of the intro one while its progress is above zero.
                    if (curFailProcess <= 0)
                    {
                        // Cosine ease: (cos(p*PI)-1)*-0.5 goes 0 to 1 with soft ends, e.g. p=0.5
                        // gives 0.5, halfway from the stand offset to the underWave offset.
                        myTransform.position = curTarget.position + aimStandPos + (Mathf.Cos(startProcess * Mathf.PI) - 1.0f) * -0.5f * (wantedInfo[(int)ActionKind.underWave].pos - aimStandPos);
                        fixedCameraChange();
                    }
                    //如果发生失败后恢复 会伴随失败动画切镜头 有一些平滑
                    else
                    {
                        myTransform.position = curTarget.position + aimStandPos + (Mathf.Cos(failProcess * Mathf.PI) - 1.0f) * -0.5f * (wantedInfo[(int)ActionKind.succeed].pos - aimStandPos);
                        fixedCameraChange();
                    }
                }
                else if (curFailProcess > 0)
                {
                    //切换失败动画时，摄像机有往下平滑移动的动画
                    myTransform.position = curTarget.position + aimStandPos + (Mathf.Cos(failProcess * Mathf.PI) - 1.0f) * -0.5f * (wantedInfo[(int)ActionKind.succeed].pos - aimStandPos);
                    fixedCameraChange();
                }
                else if (gameCtrl.IsUnderWaterCamera)
                {
                    updateUnderWaterCamera();
                    fixedCameraChange();
                }
                else if (curRecoverTime < recoverDeltaTime)
                {
                    // Recovery uses RealTime so it runs even when time is scaled; over 1.5s the
                    // offset moves linearly from underWave to stand.
                    curRecoverTime += RealTime.deltaTime;
                    float alpha = Mathf.Clamp01(curRecoverTime / recoverDeltaTime);
                    isSmoothCamera = true;
                    myTransform.position = curTarget.position + wantedInfo[(int)ActionKind.underWave].pos + alpha * (wantedInfo[(int)ActionKind.stand].pos - wantedInfo[(int)ActionKind.underWave].pos);
                    fixedCameraChange();
                }
                //游戏正常时
                else
                {
                    updateSmoothCamera();
                }

                // The turn closes lookAtdamping times real deltaTime of the remaining angle each
                // frame; at 6 and 0.05 seconds that is 30 percent.
                Quaternion lookAtRot = Quaternion.LookRotation(curTarget.position - transform.position);

                myTransform.rotation = Quaternion.Slerp(transform.rotation,
                     lookAtRot, RealTime.deltaTime * lookAtdamping);
            }
        }

    }

    //每帧保存摄像机微观参数图
    void fixedCameraChange()
    {
        // Records the camera's offset from the target, so updateSmoothCamera's Lerp continues from
        // where a scripted move left the camera instead of jumping.
        curWantedX = myTransform.position.x - curTarget.position.x;
        curWantedY = myTransform.position.y - curTarget.position.y;
        curWantedZ = myTransform.position.z - curTarget.position.z;
    }

    void updateUnderWaterCamera()
    {
        tmpPos = myTransform.position;
        //观察点的移动
        Vector3 tmpWavePos = oceanWave.OceanPostion;
        // Each axis closes underWaterDamp times real deltaTime of its gap per frame; at 5 and 0.02
        // seconds that is 10 percent. x and y follow the wave surface, while z follows the target.
        tmpPos.x = Mathf.Lerp(tmpPos.x, underWaterPos.x + tmpWavePos.x, underWaterDamp * RealTime.deltaTime);
        tmpPos.y = Mathf.Lerp(tmpPos.y, underWaterPos.y + tmpWavePos.y, underWaterDamp * RealTime.deltaTime);
        tmpPos.z = Mathf.Lerp(tmpPos.z, underWaterPos.z + curTarget.position.z, underWaterDamp * RealTime.deltaTime);
        myTransform.position = tmpPos;
        fixedCameraChange();
    }

    //微观摄像机的控制方法

    void setCameraChangeStart(float _changeSpeed, Vector3 pos)
    {
        changeSpeed = _changeSpeed;
        myPreTransform = myTransform.position;
        targetPreTransform = curTarget.position;
        // changeDis is how far the camera must move to reach the target plus pos, and the largest
        // axis divided by the speed gives the duration. Example: a distance of (12, -3, 5) at
        // speed 4 takes 3 seconds.
        changeDis = pos + targetPreTransform - myPreTransform;

        float changeX = Mathf.Abs(changeDis.x);
        float changeY = Mathf.Abs(changeDis.y);
        float changeZ = Mathf.Abs(changeDis.z);
        float change_tmp = Mathf.Max(changeX, changeY, changeZ);

        changeDeltaTime = change_tmp / changeSpeed;
        changeStartTime = Time.time;
    }

    void updateSmoothCamera()
    {
        // Defaults of sin 1 and cos 0 give the full x offset and no z offset.
        float sin = 1.0f;
        float cos = 0.0f;
        if (gameCtrl.playerCtrl.IsOnGround)
        {
            isSmoothCamera = true;
            wantedPos.x = 30.0f;
            sin = gameCtrl.playerCtrl.CurSinYAngle;
            cos = gameCtrl.playerCtrl.CurCosYAngle;

            wantedXDamp = 1.0f;
        }
        else
        {
            wantedXDamp = 4.0f;
            if (gameCtrl.playerCtrl.isUpMoving())
            {
                wantedPos.x = 15.0f;
            }
            else
            {
                wantedPos.x = 30.0f;
            }
            sin = 1.0f;
            cos = 0.0f;
        }

        if (gameCtrl.IsMoveDownPress)
        {
            wantedPos.y = 4.0f;
        }
        else
        {
            wantedPos.y = standPos.y;
        }
        preOnGround = gameCtrl.playerCtrl.IsOnGround;


        // Example: on the ground with sin 0.5, 0.25 times 1.2 is 0.3, so x moves toward 9. Any sin
        // above about 0.91 clamps to 1 and gives the full 30.
        curWantedX = Mathf.Lerp(curWantedX, Mathf.Clamp01(Mathf.Abs(sin * sin * 1.2f)) * wantedPos.x, wantedXDamp * RealTime.deltaTime);

        //假设wantedPos.y被设置为4，curWantedY是当前的y坐标，不断的变化接近4
        curWantedY = Mathf.Lerp(curWantedY, wantedPos.y, wantedYDamp * RealTime.deltaTime);
        // In the air cos is 0, so z drifts to zero. On the ground z follows cos times wantedPos.z,
        // which is -16 after the stand entry set in Start.
        curWantedZ = Mathf.Lerp(curWantedZ, cos * wantedPos.z, wantedZDamp * RealTime.deltaTime);

        tmpPos.x = curTarget.position.x + curWantedX;
        //判断是否在water
        if (gameCtrl.IsUnderWater)
        {
            // In water the height follows the wave and curWantedY is rewritten from it, so after
            // leaving water the y Lerp resumes from the current height.
            tmpPos.y = Mathf.Lerp(tmpPos.y, underWaterPos.y + oceanWave.OceanPostion.y, underWaterDamp * RealTime.deltaTime);
            curWantedY = tmpPos.y - curTarget.position.y;

        }
        else
            tmpPos.y = curTarget.position.y + curWantedY;

        tmpPos.z = curTarget.position.z + curWantedZ;
        myTransform.position = tmpPos;
    }

    void setTargetPos(AimPosInfo info)
    {
        setTargetPos(info, info.changeSpeed);
    }

    void setTargetPos(AimPosInfo info, float changeSpeed)
    {
        if (info == null)
        {
            return;
        }

        setCameraChangeStart(changeSpeed, info.pos);

        wantedPos = info.pos;
        curXDamping = info.XDamping;
    }

    void setTargetPos(ActionKind action)
    {
        // When leaving any action but stand, the old action's change speed drives the move to the
        // new one; from stand, the new entry's own speed is used.
        if (curAction != ActionKind.stand)
        {
            setTargetPos(wantedInfo[(int)action], wantedInfo[(int)curAction].changeSpeed);
        }
        else
        {
            setTargetPos(wantedInfo[(int)action]);
        }
        curAction = action;
    }

    public bool IsSmoothCamera
    {
        get
        {
            return isSmoothCamera;
        }
    }

}
