/*
 * Moves, turns and lifts a surfer each frame and tracks the states of jumping, drifting and
 * balancing on a wave crest. Update uses the player's world x to choose a mode. Outside the wave's
 * x edges, the finding-wave routines move the player over a surface ocean at findingWaveV. Inside
 * them, updatePlayerMoving runs the height and jump step, then rotation, then position. The steps
 * share fields such as sin, cos, preAngle, isOnGround, isOnTopWave, isDrifting and the scratch
 * vectors pos and tmpPos, so each step reads values written earlier in the frame or in the
 * previous frame. Start calls setRole before building the animation manager, because that manager
 * needs the Animation and board that setRole creates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public float moveForwardSpeed = 50.0F;//玩家前进速度
    public GameControlInput gameControlInput;
    public OceanWave oceanWave;
    public SurfaceOcean surfaceOcean;
    /// <summary>
    /// Input axes copied from gameControlInput by updateControl each frame; updatePlayerRotation
    /// can overwrite them when it forces an automatic turn.
    /// </summary>
    private float turnDir = 0f;
    private float frontDir = 0f;
    private float frontFactor = 0f;
    /// <summary>
    /// Target of curMoveForwardScale, which eases toward it by Lerp every frame; updateControl may
    /// force it to 1.
    /// </summary>
    private float aimMoveForwardScale = 1f;//玩家向前的加速度
    /// <summary>
    /// Per-second rate for the Lerp of the forward scale and of the z tilt, so a value of 4 closes
    /// about 4·deltaTime of the gap each frame.
    /// </summary>
    private float MoveForwarScaleDamp = 4f;
    /// <summary>
    /// Forward speed adds Max(cos, 0.4)·moveBackSpeed − moveBackSpeed, which is 0 when facing +z
    /// (cos 1) and −6 at the default 10 once cos is 0.4 or lower.
    /// </summary>
    public float moveBackSpeed = 10.0F;
    /// <summary>
    /// Lower bound for playerV and base speed of the backward x drift; with down pressed or under
    /// water it is also the top speed of the pull toward UnderWaterAimX.
    /// </summary>
    public float MoveBackXSpeed = 30f;
    /// <summary>
    /// Start copies this into playerV.
    /// </summary>
    public float PlayerBaseSpeed = 10f;
    /// <summary>
    /// Rate in units per second per second at which curDriftSpeed grows while drifting; at 100 it
    /// reaches the default cap of 100 in one second.
    /// </summary>
    public float gravity_Drift = 100f;
    public float gravityDamp = 0.3f;
    public float MoveBackXSpeedMax = 20f;
    public float MoveBackXSpeedMin = 2f;
    public Transform playerPos;//玩家
    public Transform playerAngle;//玩家的父节点
    public Transform PlayerRotationPart;//玩家旋转根节点
    public float turnSpeedPlay = 100.0F;//游戏过程中转弯速度
    public float turnSpeedFinding = 200.0F;//寻找波浪时转弯速度
    private const float PlayerMinDriftSpeed = 1f;//最小飘移速度
    /// <summary>
    /// Heading, in degrees, that updatePlayerRotation aims for under water when facing +z (cos ≥
    /// 0).
    /// </summary>
    private const float maxBalanceXAngle = 35f;
    /// <summary>
    /// Copied into gravity at every jump start; gravity then slows the upward speed in
    /// updateJumpingPos and updateCurUpSpeed.
    /// </summary>
    public float gravity_base = 100.0F;
    private float gravity = 120.0F;
    /// <summary>
    /// Scales only the per-frame change of height in updateJumpingPos and not the deceleration, so
    /// the apex height scales linearly with it.
    /// </summary>
    public float PlayerSkyHeightScale = 0.65f;
    private bool isOnGround = true;
    private float curMoveForwardScale = 1f;
    /// <summary>
    /// Target yaw in degrees that a turn step snaps to once the step would pass it.
    /// </summary>
    private float aimAngle = 0f;
    /// <summary>
    /// Z tilt in degrees when curPlayerZAngle reaches 1, that is, while down is held.
    /// </summary>
    public float maxSpeedDownAngle = 15f;
    public DirectionKind dir = DirectionKind.NULL;
    private float curUpSpeed = 0f;
    /// <summary>
    /// Slope-table index stored by updatePlayerAngle; getHeigtNormal clamps it into the tangent
    /// array.
    /// </summary>
    private int curHeightIndex = 0;
    public PlayerAnimationManager animationManager;
    public Animation PlayerAnimation;
    public PointMananger pointManager;
    private bool isMoveDownPress = false;
    private bool isWaveDownPressAcc = false;
    public UnderWaterCtrl underWaterCtrl;
    private bool isJump = false;
    /// <summary>
    /// setPlayerData overwrites this with the sum of the player and board jump stats.
    /// </summary>
    private float maxJumpHeight = 75f;
    public TaskManager taskManager;
    public PlayerPart playerPart;

    public Transform roleParent;//帽子和船底饰物的父节点
    /// <summary>
    /// 每种帽子的预设
    /// </summary>
    public List<GameObject> roles;
    /// <summary>
    /// 每种船底配饰的预设
    /// </summary>
    public List<GameObject> boards;

    [HideInInspector]
    /// <summary>
    /// 3D人物动作管理器
    /// </summary>
    public Role3DActionManager role3DActionManager;

    /// <summary>
    /// 选好角色和船底饰物之后，添加到场景中，准备开始
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="boardIndex"></param>
    public void setRole(int playerIndex, int boardIndex)
    {
        // role3DActionManager receives the board prefab from the list, not the instance made
        // below.
        role3DActionManager.setRole(playerIndex, boards[boardIndex]);
        // The role prefab is instantiated under roleParent at a fixed offset and a 90 degree yaw.
        role = Instantiate(roles[playerIndex]) as GameObject;
        role.transform.parent = roleParent;
        role.transform.localPosition = new Vector3(0, 0.3f, 0);
        role.transform.localEulerAngles = new Vector3(0, 90, 0);

        board = (Instantiate(boards[boardIndex]) as GameObject).transform;
        // PlayerPart comes from the first child of the role instance; the board instance is then
        // parented to its boardParent with zeroed local position and rotation.
        playerPart = role.transform.GetChild(0).GetComponent<PlayerPart>();
        // The texture index comes from Settings.curUsingPlayerIndex, not from playerIndex; when it
        // lies past the name table the prefab keeps its own texture.
        if (Settings.curUsingPlayerIndex < GameDefine.roleTextureName.Length)
        {
            playerPart.roleMaterial.mainTexture = readTexture("RoleTexture", GameDefine.roleTextureName[Settings.curUsingPlayerIndex]);
        }
        board.parent = playerPart.boardParent;
        board.localPosition = Vector3.zero;
        board.localEulerAngles = Vector3.zero;
        PlayerAnimation = role.GetComponent<Animation>();
        // Runs after the instances exist, and depends on pointManager, which Awake sets.
        setPlayerData(AttributionInfo.getCurPlayerInfo(), AttributionInfo.getCurBoardInfo());
        // When the board has no MeshRenderer in its children, no texture is applied;
        // renderer.material gives this renderer its own material copy, so the prefab's shared
        // material stays unchanged.
        MeshRenderer boardRender = board.GetComponentInChildren<MeshRenderer>();
        if (boardRender != null)
        {
            if (Settings.curUsingBoardIndex < GameDefine.boardTextureName.Length)
            {
                boardRender.material.mainTexture = readTexture("BoardTexture", GameDefine.boardTextureName[Settings.curUsingBoardIndex]);
            }
        }
    }
    /// <summary>
    /// Loads from a Resources subfolder, for example HeadName "RoleTexture" gives
    /// "RoleTexture/&lt;fileName&gt;"; the as-cast yields null if nothing loads.
    /// </summary>
    private Texture readTexture(string HeadName, string fileName)
    {
        return Resources.Load(HeadName + "/" + fileName, typeof(Texture)) as Texture;
    }

    /// <summary>
    /// Player and board stats are added together. For example, rotateSpeed 60 + 40 gives
    /// turnSpeedPlay 100 and turnSpeedFinding 200. The score scale gets +1, so bonuses of zero give
    /// a scale of 1.
    /// </summary>
    public void setPlayerData(PlayerAttribution playerData, BoardAttribution boardData)
    {
        findingWaveV = playerData.moveSpeed + boardData.moveSpeed;
        turnSpeedPlay = playerData.rotateSpeed + boardData.rotateSpeed;
        maxJumpHeight = playerData.jumpHeight + boardData.jumpHeight;
        pointManager.setScoreScale(playerData.scoreAddtion + boardData.scoreAddtion + 1);
        turnSpeedFinding = turnSpeedPlay * 2;
    }

    void Awake()
    {
        // Fixes the frame rate at 45 before any other setup.
        Application.targetFrameRate = 45;
        // Missing references are found by scene object name, so objects named GameControl,
        // OceanWave and UI Root must exist with these components.
        if (gameControlInput == null)
        {
            gameControlInput = GameObject.Find("GameControl").GetComponent<GameControlInput>();
        }
        if (oceanWave == null)
        {
            oceanWave = GameObject.Find("OceanWave").GetComponent<OceanWave>();
        }

        if (playerPos == null)
        {
            playerPos = transform;
        }
        // The fallback needs playerAngle to be assigned, since it takes that transform's first
        // child.
        if (PlayerRotationPart == null)
        {
            PlayerRotationPart = playerAngle.GetChild(0);
        }
        if (pointManager == null)
        {
            pointManager = GameObject.Find("UI Root").GetComponent<PointMananger>();
        }
    }

    void Start()
    {
        // setRole must come first: it creates PlayerAnimation and board, which the animation
        // manager constructor receives.
        setRole(Settings.curUsingPlayerModelIndex, Settings.curUsingBoardModelIndex);
        animationManager = new PlayerAnimationManager(PlayerAnimation, gameControlInput, pointManager, board, oceanWave, this);
        GameState.Instance.setGameOver(false);
        // Reference height for initGoINWater, which can turn a drop below it into extra speed.
        basePrePosY = playerPos.localPosition.y;
        float defaultAngle = PlayerRotationPart.GetChild(0).localEulerAngles.y;
        animationManager.Play("normal");
        playerV = PlayerBaseSpeed;
        isOnSurfaceWave = true;
        // Seeds preAngle from the current yaw so that the first turn step continues from the
        // actual rotation.
        preAngle = ZMyth.getRegularAngle(PlayerRotationPart.localEulerAngles.y);
    }

    float basePrePosY = 0f;
    bool isOnSurfaceWave = false;

    void Update()
    {
        // Nothing moves while GameState reports the game-over state.
        if (GameState.Instance.isGameOBState())
        {
            return;
        }
        updateControl();
        // The mode test uses world x, while updateTimeSlow is given local x.
        if (isOutOfWaveXEdge(playerPos.position.x))
        {
            isOnSurfaceWave = true;
            updateFindingWaveMoving();
        }
        else
        {
            isOnSurfaceWave = false;
            updatePlayerMoving();
            updateTimeSlow(playerPos.localPosition.x);
        }
    }

    /// <summary>
    /// The product of the distances to both edges is ≤ 0 only when x lies between them (inclusive),
    /// whichever edge is larger. With edges 0 and 100: x = 50 gives −2500, so inside (false); x =
    /// 120 gives 2400, so outside (true).
    /// </summary>
    private bool isOutOfWaveXEdge(float x)
    {
        if ((x - oceanWave.EdgeMinX) * (x - oceanWave.EdgeMaxX) <= 0f)
        {
            return false;
        }
        return true;
    }
    public void initAnimation()
    {
        animationManager.init();
    }
    /// <summary>
    /// preAngle and the yaw are set together, so the next rotation step starts from 270 and does
    /// not jump.
    /// </summary>
    public void setPlayerStartRotation()
    {
        preAngle = 270f;
        PlayerRotationPart.localEulerAngles = new Vector3(0, 270, 0);
    }

    private void updateControl()
    {
        if (this.gameControlInput == null)
        {
            return;
        }
        this.turnDir = this.gameControlInput.TurnDir;
        this.frontDir = this.gameControlInput.FrontDir;

        this.aimAngle = this.gameControlInput.AimAngle;
        this.frontFactor = this.gameControlInput.frontFactor;
        this.aimMoveForwardScale = this.gameControlInput.AimMoveForwardScale;
        this.isMoveDownPress = this.gameControlInput.IsMoveDownPress;
        this.isWaveDownPressAcc = gameControlInput.IsWaveDownPressAcc;
        // cos here still holds the previous frame's value. Holding down without wave acceleration
        // while facing +z forces the forward scale target to 1.
        if (isMoveDownPress && !isWaveDownPressAcc && this.cos > 0)
        {
            aimMoveForwardScale = 1f;
        }
    }
    /// <summary>
    /// 玩家在游戏中，浪在动的过程中移动
    /// </summary>
    private void updatePlayerMoving()
    {
        // After failure the board uses its fly action; otherwise it uses its fixed action.
        if (GameState.Instance.isGameFailed())
        {
            animationManager.updateBoardFlyAction();
        }
        else
        {
            animationManager.updateBoardFixedAction();
        }
        // The height step runs first, so rotation and position see this frame's isOnGround,
        // isOnTopWave and isTopState.
        updatePlayerHeightState();
        updatePlayerRotation(turnSpeedPlay);
        updatePlayerPosition();
    }
    /// <summary>
    /// Sets pitch (x) from the wave slope, tilt (z) from the down input, and keeps yaw on
    /// PlayerRotationPart.
    /// </summary>
    private void updatePlayerAngle(int index, float scale)
    {
        curHeightIndex = index;
        float playerAngle = getPlayerAngle(index, scale);
        playerXAngle = playerAngle;
        pos = this.playerAngle.localEulerAngles;
        // On a crest, in the air or in top state, onTopWaveTime rises toward AngleChangeTime and
        // the pitch blends from the slope angle toward 0 or 360. With AngleChangeTime 0.3, a slope
        // of 200 and 0.15 s elapsed, the blend is 0.5 and gives 0.5·(360−200)+200 = 280.
        if (isOnTopWave || !isOnGround || isTopState)
        {
            float TargetAngle = getMinChangeZeroAngle(playerAngle);
            if (onTopWaveTime < AngleChangeTime)
            {
                onTopWaveTime += Time.deltaTime;
            }
            pos.x = Mathf.Clamp01(onTopWaveTime / AngleChangeTime) * (TargetAngle - playerAngle) + playerAngle;
        }
        else
        {
            // Back on the face, the timer runs down again, so the pitch returns to the slope angle
            // over the same time.
            float TargetAngle = getMinChangeZeroAngle(playerAngle);
            if (onTopWaveTime > 0)
            {
                onTopWaveTime -= Time.deltaTime;
            }
            pos.x = Mathf.Clamp01(onTopWaveTime / AngleChangeTime) * (TargetAngle - playerAngle) + playerAngle;
        }
        pos.y = 0;
        // The tilt target is 1 only while down is held and the player is neither finding a wave
        // nor on a crest.
        if (gameControlInput.IsGameFinding || isOnTopWave)
        {
            AimPlayerZAngle = 0f;
        }
        else if (isMoveDownPress)
        {
            AimPlayerZAngle = 1f;
        }
        else
        {
            AimPlayerZAngle = 0;
        }

        curPlayerZAngle = Mathf.Lerp(curPlayerZAngle, AimPlayerZAngle, MoveForwarScaleDamp * Time.deltaTime);
        pos.z = this.curPlayerZAngle * this.maxSpeedDownAngle;
        // On failure at the surface position the whole pitch/tilt node is reset to zero.
        if (isAtSurfacePos && GameState.Instance.isGameFailed())
        {
            this.playerAngle.localEulerAngles = Vector3.zero;
        }
        else
        {
            this.playerAngle.localEulerAngles = pos;
        }

    }

    /// <summary>
    /// Drag as a function of speed. Below 40 it equals the speed, with negative speeds giving 0.
    /// From 40 to 60 it is the flat viscousForceStep1. From 60 up it is
    /// viscousForceC·V^curViscousForceA, so the defaults give 3600 at V = 60.
    /// </summary>
    private float getViscousForce(float V)
    {

        if (V < 40)
        {
            return Mathf.Max(V, 0);
        }
        else if (V < 60)
        {
            return viscousForceStep1;
        }
        else
        {
            return viscousForceC * Mathf.Pow(V, curViscousForceA);
        }

    }


    /// <summary>
    /// Pull down the wave face. It is 0 when playerX, measured from the ocean position, is
    /// negative. The height is normalised as (y−2.3)/(movePowHeight−2.3), clamped to 0..2 and
    /// raised to movePowA. With the defaults, y = 7.15 gives 0.5^4·300 = 18.75, and y = 12 gives
    /// the cap of 300.
    /// </summary>
    private float getOceanGrivatyForce(float playerX, float y, float dir)
    {
        if (playerX < 0)
        {
            return 0f;
        }

        // d keeps the sign of dir with a magnitude of at least 0.5; dir 0 falls to −0.5. The final
        // clamp to [0, max] turns any negative d into zero force.
        float d = 1;
        if (dir > 0)
        {
            d = Mathf.Max(0.5f, dir);
        }
        else
        {
            d = Mathf.Min(-0.5f, dir);
        }

        // Under water without down held, the direction is forced positive, so the pull still acts.
        if (!isMoveDownPress && gameControlInput.IsUnderWater)
        {
            d = Mathf.Max(0.5f, dir);
        }
        return Mathf.Clamp(Mathf.Pow(Mathf.Clamp((y - 2.3f) / (this.movePowHeight - 2.3f), 0, 2), movePowA) * maxOceanGrivatyForce * d, 0, maxOceanGrivatyForce);
    }

    private void updateDriftSpeed()
    {
        // While drifting, the drift speed grows by gravity_Drift per second up to maxDriftSpeed.
        if (isDrifting)
        {
            curDriftSpeed += this.gravity_Drift * Time.deltaTime;

            if (curDriftSpeed > maxDriftSpeed)
            {
                curDriftSpeed = maxDriftSpeed;
            }

            // curPercet is 1 at UnderWaterAimX and 0 at minXPos. Drifting ends once it drops to
            // |cos| or below, so a heading straight along z (|cos| = 1) ends it at once.
            float curPercet = 1 - Mathf.Clamp01((this.playerPos.localPosition.x - oceanWave.UnderWaterAimX) / (oceanWave.minXPos - oceanWave.UnderWaterAimX));
            if (curPercet <= Mathf.Abs(cos))
            {
                isDrifting = false;
                isBalancingOnTopWave = false;
            }
        }
        else
        {
            // Out of a drift, the leftover speed decays toward 0 at a rate of 3 per second.
            curDriftSpeed = Mathf.Lerp(curDriftSpeed, 0, Time.deltaTime * 3f);
        }
    }

    private void updatePlayerPosition()
    {

        // tmpPos holds the position from the start of this frame; the failure and edge checks
        // below compare it with the new position.
        tmpPos = this.playerPos.localPosition;


        float playerYAngle = PlayerRotationPart.localEulerAngles.y;
        // sin and cos of the yaw give the heading split: sin drives x, cos drives z. Other methods
        // read these values on the following frame.
        sin = Mathf.Sin(playerYAngle / 180 * Mathf.PI);
        cos = Mathf.Cos(playerYAngle / 180 * Mathf.PI);
        // Passes false, so a landing on this path keeps its speed and skips the drop-height
        // formula.
        initGoINWater(false);

        // The height scale is floored at 0.001 because it divides the height passed to the ocean
        // pull.
        curHeightScale = Mathf.Max(getPlayerHeightScale(playerPos.localPosition.z), 0.001f);
        float forwardOffset = 0f;
        // On the ground, speed integrates (pull·Clamp01(sin) − drag)·deltaTime and never goes
        // below −MoveBackXSpeed. With playerV 30, pull 100, sin 1 and deltaTime 0.02, speed rises
        // by 1.4.
        if (isOnGround)
        {
            float playerCurV = this.playerV;
            forwardOffset = (getOceanGrivatyForce(playerPos.localPosition.x - oceanWave.OceanPostion.x, ((playerPos.localPosition.y - oceanWave.OceanPostion.y) / curHeightScale), sin) * Mathf.Clamp01(sin) - this.getViscousForce(playerV)) * Time.deltaTime;
            playerV += forwardOffset;
            playerV = Mathf.Max(-MoveBackXSpeed, playerV);
        }

        curMoveForwardScale = Mathf.Lerp(curMoveForwardScale, aimMoveForwardScale, MoveForwarScaleDamp * Time.deltaTime);
        float aimMoveScale = 1f;
        // Under water, the backward drift is switched off and the spray sound plays. Otherwise the
        // drift eases back toward full strength at a rate of 0.5 per second.
        if (gameControlInput.IsUnderWater)
        {
            curMoveBackScale = 0;
            AudioManager.instance.playSpray();
        }
        else
        {

            AudioManager.instance.stopSpray();
            aimMoveScale = 1f;
            curMoveBackScale = Mathf.Lerp(curMoveBackScale, aimMoveScale, Time.deltaTime * 0.5f);
        }
        updateDriftSpeed();
        // x displacement is playerV·sin − backward drift + drift speed, floored at
        // −MoveBackXSpeed·|sin|. With playerV 20, sin 0.5, full drift and a drift speed of 0: 10 −
        // 30 = −20, floored to −15, then multiplied by deltaTime.
        PlayerVectory.x = Mathf.Max(this.playerV * sin - MoveBackXSpeed * curMoveBackScale + curDriftSpeed, -MoveBackXSpeed * Mathf.Abs(sin)) * Time.deltaTime;
        if (isMoveDownPress || gameControlInput.IsUnderWater)
        {
            // With down held or under water, x instead moves toward UnderWaterAimX in proportion
            // to the distance, reaching ±MoveBackXSpeed once the distance is UnderWaterAimX_Dis or
            // more.
            PlayerVectory.x = Mathf.Clamp((oceanWave.UnderWaterAimX - playerPos.localPosition.x) / oceanWave.UnderWaterAimX_Dis, -1, 1) * MoveBackXSpeed * Time.deltaTime;
        }
        // Forward input under water sets speed to 50; holding down stops it.
        if (gameControlInput.IsUnderWater && frontFactor > 0)
        {
            playerV = 50;
        }
        else if (isMoveDownPress)
        {
            playerV = 0;
        }
        float curFrontMoveVectory = 0f;
        if (isMoveDownPress)
        {
            curFrontMoveVectory = -25f;
        }
        else
        {
            // With playerV 20 and all scales 1, cos 1 gives 20 + 10 − 10 = 20, while cos 0 gives 0
            // + 4 − 10 = −6.
            curFrontMoveVectory = playerV * this.cos * this.curHeightScale * this.curMoveForwardScale + Mathf.Max(cos, 0.4f) * this.moveBackSpeed - this.moveBackSpeed;
        }
        PlayerVectory.z = curFrontMoveVectory * Time.deltaTime;
        // The z speed is latched while grounded, so a jump keeps its take-off z speed for the
        // whole flight.
        if (isOnGround)
        {
            skyZSpeed = curFrontMoveVectory;
        }
        else
        {
            PlayerVectory.z = this.skyZSpeed * Time.deltaTime;
        }

        // After failure the displacement is computed but not applied.
        if (!GameState.Instance.isGameFailed())
        {

            // In the air, z moves at 0.3 of the take-off speed; the x value set by this factor is
            // replaced by curSkyXSpeed further down.
            float deccScale = 1f;
            if (!this.isOnGround)
            {
                deccScale *= 0.3f;
            }
            PlayerVectory *= deccScale;
            // While the wave shape is being created during play, the displacement shrinks by
            // min(timeSlowScale, Time.timeScale), in addition to the time scaling already in
            // deltaTime.
            if (oceanWave.isWaveShapeCreating() && GameState.Instance.isGaming())
            {
                PlayerVectory *= Mathf.Min(timeSlowScale, Time.timeScale);
            }
            // During game start, a player still short of the ocean x cannot move in +x.
            if (GameState.Instance.isGameStarting())
            {
                if (oceanWave.OceanPostion.x > tmpPos.x)
                {
                    PlayerVectory.x = Mathf.Min(0, PlayerVectory.x);
                }
            }
            // x movement is scaled by the cosine of the slope pitch: a 60 degree slope halves it.
            PlayerVectory.x *= Mathf.Cos(playerXAngle / 180 * Mathf.PI);
            if (!isOnGround)
            {
                PlayerVectory.x = this.curSkyXSpeed * Time.deltaTime;
            }
            else
            {
                maxSkyXMove = 0f;
            }

            if (Settings.isBlueState)
            {
                PlayerVectory = Vector3.zero;
            }

            Vector3 tmpPlayerPos = tmpPos + PlayerVectory;

            // Only below minZPos: crossing minXPos from ≥ to ≤ fails the game, and crossing from ≤
            // to ≥ triggers a drop action; when both offsets are 0, failure wins.
            if (tmpPos.z < oceanWave.minZPos)
            {
                float oldXOffset = tmpPos.x - oceanWave.minXPos;
                float newXOffset = tmpPlayerPos.x - oceanWave.minXPos;
                if (oldXOffset >= 0 && newXOffset <= 0)
                {
                    GameState.Instance.setGameStatus(GameStatus.GameFailed);
                }
                else if (newXOffset >= 0 && oldXOffset <= 0)
                {
                    underWaterCtrl.addDropAction();
                }
            }
            if (GameState.Instance.isGaming())
            {
                // Near the ocean edge (within jumpEdgeDis) and not drifting, heading down steeply enough
                // (sin < -0.5) starts a jump. Any other heading puts the surfer into the crest
                // state instead. Once in the crest state, a jump cannot start until the surfer
                // leaves the edge.
                if (tmpPlayerPos.x < (oceanWave.OceanPostion.x + jumpEdgeDis) && !isDrifting)
                {
                    if (sin < jumpLimitedSin && !isTopState)
                    {
                        isJump = true;
                    }
                    else
                    {
                        isTopState = true;
                        isJump = false;
                    }
                }
                else
                {
                    isJump = false;
                    isTopState = false;
                }
                // During play x never goes below the ocean position.
                tmpPlayerPos.x = Mathf.Max(oceanWave.OceanPostion.x, tmpPlayerPos.x);
            }
            else
            {
                isTopState = false;
            }
            playerPos.localPosition = tmpPlayerPos;

            // Tutorial step 14 completes once the player's world z is closer than 62 units past
            // the wave z.
            if (TutorManager.Instance.isCurTutorStepShowing(14))
            {
                if (this.playerPos.position.z - oceanWave.WavePosZ < 62)
                {
                    TutorManager.Instance.finishedTutorClicked();
                }
            }
        }
    }

    /// <summary>
    /// Detects the frame of landing by comparing isOnGround with preIsOnGround, which is written at
    /// the end; calling it more than once a frame would hide the transition.
    /// </summary>
    private void initGoINWater(bool isFlushSpeed = true)
    {
        if (isOnGround && !preIsOnGround)//刚入水
        {
            if (isFlushSpeed)
            {
                if (playerPos.localPosition.y < basePrePosY)
                {
                    // Converts the drop below the start height into speed: v = √|2·gravityA·h +
                    // v²|. With gravityA 10, h 5 and v 10: √200 ≈ 14.1.
                    playerV = Mathf.Sqrt(Mathf.Abs((basePrePosY - playerPos.localPosition.y) * gravityA * 2 + playerV * playerV));
                }
            }
            this.gameControlInput.gameCtrl.initABCtrlHelp();

            // Every landing starts a drift; updateDriftSpeed ends it later.
            isDrifting = true;
            bool isSurfBourdActed = false;

            // Landing at a world z behind the wave's flow head fails the game; only a landing that
            // does not fail reports the trick flag to the points.
            if (playerPos.position.z < oceanWave.curWaveFlowHeadPosZ)
            {
                GameState.Instance.setGameStatus(GameStatus.GameFailed);
                gameControlInput.actionKind = ActionKind.failed;
            }
            else
            {
                isSurfBourdActed = animationManager.IsActed;
            }
            pointManager.goInWaterClear(isSurfBourdActed, animationManager.CurActionId);
            animationManager.initActedFlag();
            curDriftSpeed = 0;
            // The trick yaw is folded into preAngle before the action angle is reset, so the
            // heading stays continuous.
            preAngle += animationManager.getActionAngle().y;
            animationManager.initActionAngle();
        }
        preIsOnGround = isOnGround;
    }

    public void initGoOutFromWater()
    {
        this.gameControlInput.gameCtrl.initABCtrlHelp();
        // Settles points for leaving the water with the current trick flag and action id.
        pointManager.goOutFromWaterClear(animationManager.IsActed, animationManager.CurActionId);
    }
    #region 非游戏过程中的，正在找浪过程中的实现

    private float updateFindingWavePlayerHeight(float x, float z)
    {
        return surfaceOcean.getRealHeight(x, z);
    }

    /// <summary>
    /// Position runs first, because it writes sin and cos, which the rotation step then reads.
    /// </summary>
    private void updateFindingWaveMoving()
    {
        updateFindingWaveMovingPos();
        updateFindingWaveMovingAngle();
        updateFindingWave_PlayerRotation(turnSpeedFinding);
    }

    /// <summary>
    /// True when either axis exceeds ZMyth.Eps.
    /// </summary>
    private bool isTouchMove()
    {
        return Mathf.Abs(frontDir) > ZMyth.Eps || Mathf.Abs(turnDir) > ZMyth.Eps;
    }

    private void updateFindingWaveMovingPos()
    {

        float playerYAngle = PlayerRotationPart.localEulerAngles.y;
        sin = Mathf.Sin(playerYAngle / 180 * Mathf.PI);
        cos = Mathf.Cos(playerYAngle / 180 * Mathf.PI);

        // With input, the forward scale eases to 1; without it, to 0.1, so an idle player still
        // crawls, for example at 3 with findingWaveV 30.
        if (isTouchMove())
        {
            curMoveForwardScale = Mathf.Lerp(curMoveForwardScale, 1f, MoveForwarScaleDamp * Time.deltaTime);
            // preIsAcc records the previous state, so the arm-pull animation speed (2 or 0.5) is
            // set only when input starts or stops.
            if (!preIsAcc)
            {
                animationManager.setActionSpeed(ActionKind.armpull, 2f);
            }
            preIsAcc = true;
        }
        else
        {

            curMoveForwardScale = Mathf.Lerp(curMoveForwardScale, 0.1f, MoveForwarScaleDamp * Time.deltaTime);
            if (preIsAcc)
            {
                animationManager.setActionSpeed(ActionKind.armpull, 0.5f);
            }
            preIsAcc = false;
        }
        float curMoveSpeed = findingWaveV * curMoveForwardScale;
        PlayerVectory.x = curMoveSpeed * sin;
        PlayerVectory.z = curMoveSpeed * cos;
        PlayerVectory.y = 0;

        if (GameState.Instance.isGameStarting())
        {
            if (oceanWave.OceanPostion.x > playerPos.localPosition.x)
            {
                PlayerVectory.x = Mathf.Min(0, PlayerVectory.x);
            }
        }
        if (Settings.isBlueState)
        {
            PlayerVectory = Vector3.zero;
        }


        tmpPos = playerPos.localPosition;
        // Height comes from the surface ocean, and the vertical displacement is 0, so y follows
        // the surface.
        tmpPos.y = updateFindingWavePlayerHeight(tmpPos.x, tmpPos.z);

        Vector3 tmpPlayerPos = tmpPos + PlayerVectory * Time.deltaTime;
        // The finding area is clamped to z within ±500 and x up to 800.
        tmpPlayerPos.z = Mathf.Clamp(tmpPlayerPos.z, -500, 500);
        tmpPlayerPos.x = Mathf.Min(800, tmpPlayerPos.x);
        playerPos.localPosition = tmpPlayerPos;
    }

    public void resetToFindingWaveState()
    {
        // Restores normal time, which slow motion may have left at timeScale 0.25.
        Time.timeScale = 1;
        curDriftSpeed = 0;
        isDrifting = false;
        isBalancingOnTopWave = false;
        isAtSurfacePos = false;
        gameControlInput.initGameRestart();
        oceanWave.initFindingWaveState();
        GameState.Instance.setGameStatus(GameStatus.GameFind);
        initAnimation();
        setPlayerStartRotation();
    }
    private bool isSlowingTime = false;
    private bool preTimeSlow = false;
    private float timeSlowScale = 0.25f;
    private void updateTimeSlow(float x)
    {
        // Slow motion runs while the game is beginning, the wave is half stood up, sin < 0.5 and x
        // is past the ocean x; normal time is restored only if this method set the slow motion.
        if (IsGameBegining && oceanWave.isStanUpHalf() && sin < 0.5f && x > oceanWave.OceanPostion.x)
        {//time slow
            isSlowingTime = true;
            Time.timeScale = timeSlowScale;
        }
        else
        {
            if (isSlowingTime)
            {
                Time.timeScale = 1;
            }
            isSlowingTime = false;
        }
        // Facing mostly +x (sin > 0.8) past the ocean x starts play; the task start is added only
        // on the change into Gaming.
        if (IsGameBegining && oceanWave.isStanUpHalf() && sin > 0.8f)
        {
            if (x > oceanWave.OceanPostion.x)
            {
                if (!GameState.Instance.isGaming())
                {
                    taskManager.addTaskStart();
                }
                GameState.Instance.setGameStatus(GameStatus.Gaming);
            }
        }

        preTimeSlow = isSlowingTime;


        // While finding, x below OceanStartPos.x + EdgeMaxX moves the game to GameStart.
        if (x < (oceanWave.OceanStartPos.x + oceanWave.EdgeMaxX) && GameState.Instance.isGameFinding())
        {
            GameState.Instance.setGameStatus(GameStatus.GameStart);
        }
    }

    /// <summary>
    /// Maximum pitch and roll change in degrees per second for updateFindingWaveMovingAngle.
    /// </summary>
    public float angleChangeSpeed = 100f;
    /// <summary>
    /// Used as g in the landing speed formula of initGoINWater.
    /// </summary>
    public float gravityA = 10f;

    /// <summary>
    /// Steps pitch and roll toward the surface angle by at most angleChangeSpeed·deltaTime in the
    /// direction of ZMyth.getClockwiseDiff. At 100 and deltaTime 0.02 the step is at most 2
    /// degrees; a difference of 1.5 is closed at once.
    /// </summary>
    private void updateFindingWaveMovingAngle()
    {
        Vector3 curPoint = playerAngle.localEulerAngles;
        Vector3 endPoint = surfaceOcean.getCurPosWaveAngle();
        float offsetX = ZMyth.getClockwiseDiff(curPoint.x, endPoint.x);
        float offsetXAngle = angleChangeSpeed * Time.deltaTime;
        float newOffSetX = Mathf.Min(offsetXAngle, Mathf.Abs(offsetX)) * (offsetX > 0 ? 1 : -1);

        float offsetZ = ZMyth.getClockwiseDiff(curPoint.z, endPoint.z);
        float newOffSetZ = Mathf.Min(offsetXAngle, Mathf.Abs(offsetZ)) * (offsetZ > 0 ? 1 : -1);

        curPoint.x += newOffSetX;
        curPoint.z += newOffSetZ;
        // Yaw lives on PlayerRotationPart, so this node keeps y at 0.
        curPoint.y = 0;

        playerAngle.localEulerAngles = curPoint;
    }


    /// <summary>
    /// Set by updateHandleJump between the crest and the pull-back zone, where it makes
    /// isNeedAutoTurnDown return true.
    /// </summary>
    private bool isForceDown = true;
    /// <summary>
    /// Turn speed multiplier: 8 under slow motion, and 4 when isNeedAutoTurnDown finds top state
    /// near minZPos.
    /// </summary>
    private float moveScale = 1f;
    private float maxDriftSpeed = 100;
    private int topWaveDirection = 1;//大海的右方向
    private void updateFindingWave_PlayerRotation(float turnSpeed)
    {
        float aimXAngle = 0;
        dir = DirectionKind.NULL;
        float AddAngle = 0f;


        float timeScale = 1;
        // Under slow motion the turn is multiplied by 8.
        if (Time.timeScale < 0.5f)
        {
            timeScale = 8f;
        }
        if (gameControlInput.ctrlType == ControlType.FourButtonDir ||
       gameControlInput.ctrlType == ControlType.LeftRightDir ||
       gameControlInput.ctrlType == ControlType.LeftDirRightAB)
        {
            // The turn size is the larger input axis; the sign flips when ZMyth.isRightDirAngle
            // returns true for the current and target angles.
            float turnFactor = Mathf.Max(Mathf.Abs(turnDir), Mathf.Abs(frontDir));
            if (ZMyth.isRightDirAngle(preAngle, aimAngle))
            {
                turnFactor *= -1;
            }

            AddAngle = turnSpeed * RealTime.deltaTime * turnFactor * animationManager.getCtrlHardness() * timeScale;
            AddAngle = limitedOnTopWaveAngle(AddAngle, preAngle);

            if (!isOnGround)
            {
                curSkyRotateAngle += AddAngle;
            }
            aimXAngle = 0f;
            // A step larger than the remaining gap snaps to aimAngle; otherwise the heading
            // advances and dir records the side: a negative step is right, a positive step is
            // left.
            if (Mathf.Abs(AddAngle) > Mathf.Abs((aimAngle - preAngle)))
            {
                aimXAngle = aimAngle;
            }
            else
            {
                if (AddAngle < -ZMyth.Eps)
                {
                    dir = DirectionKind.right;
                }
                else if (AddAngle > ZMyth.Eps)
                {
                    dir = DirectionKind.left;
                }
                else
                {
                    dir = DirectionKind.NULL;
                }
                aimXAngle = preAngle + AddAngle;
            }
        }

        Vector3 dealAngle = animationManager.Update(dir, false, false, isOnGround, isDrifting, false);
        preAngle = ZMyth.getRegularAngle(aimXAngle);

        // Roll follows the wave's z angle at the player's z, weighted by cos and eased by
        // SurfBourdAngle per second.
        nextZAngle = oceanWave.getPlayerZAngle(playerPos.localPosition.z) * cos;
        curSurfBourdZAngle = Mathf.Lerp(curSurfBourdZAngle, nextZAngle, RealTime.deltaTime * timeScale * this.SurfBourdAngle);
        tmpPos.Set(curSurfBourdAngle, aimXAngle, curSurfBourdZAngle);
        if (isAtSurfacePos && GameState.Instance.isGameFailed())
        {
            PlayerRotationPart.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            PlayerRotationPart.localRotation = Quaternion.Euler(tmpPos);
        }
    }
    #endregion

    /// <summary>
    /// Forces a turn toward 90 degrees. Its conditions are: in the air (in the test step mode, only
    /// without sky rotate input), forced down, standing up, or top state within 40 units of
    /// minZPos. The last case also sets moveScale to 4.
    /// </summary>
    private bool isNeedAutoTurnDown()
    {
        //减速
        if (!isOnGround)
        {
            if (!Settings.isTestStepAction || (Settings.isTestStepAction && Mathf.Abs(gameControlInput.getSkyRotateDir()) <= ZMyth.Eps))
            {
                return true;
            }
        }
        if (isForceDown)
        {
            return true;
        }
        if (gameControlInput.IsGameStandingUp)
        {
            return true;
        }

        if (isTopState)
        {
            if (playerPos.localPosition.z < oceanWave.minZPos + 40)
            {
                moveScale = 4;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 玩家在游戏过程中旋转
    /// </summary>
    /// <param name="turnSpeed"></param>
    private void updatePlayerRotation(float turnSpeed)
    {
        float aimXAngle = 0f;
        dir = DirectionKind.NULL;
        float AddAngle = 0f;
        bool isSuccessAddAngle = false;
        moveScale = 1f;
        if (Time.timeScale < 0.5f)
        {
            moveScale = 8f;
        }
        // Down held while facing +z aims at 0; under water the aim is maxBalanceXAngle when facing
        // +z and 180 otherwise.
        if (this.isMoveDownPress && this.cos >= 0f)
        {
            this.aimAngle = 0f;
        }
        else if (gameControlInput.IsUnderWater)
        {
            if (this.cos >= 0)
            {
                this.aimAngle = maxBalanceXAngle;
            }
            else
            {
                this.aimAngle = 180f;
            }
        }

        // Success and auto turn-down override the input with a fixed aim and a turn direction.
        if (GameState.Instance.isGameSucceed())
        {
            aimAngle = 50;
            turnDir = ZMyth.isRightDirAngle(preAngle, aimAngle) ? 1 : -1;
            frontDir = 0;
        }
        else if (isNeedAutoTurnDown())
        {
            aimAngle = 90f;
            turnDir = -1;
            frontDir = 0f;
        }

        float deltaTime = Time.deltaTime;
        // During game start the step uses RealTime.deltaTime instead of Time.deltaTime.
        if (GameState.Instance.isGameStarting())
        {
            deltaTime = RealTime.deltaTime;
        }
        if (gameControlInput.ctrlType == ControlType.FourButtonDir ||
            gameControlInput.ctrlType == ControlType.LeftRightDir ||
            gameControlInput.ctrlType == ControlType.LeftDirRightAB)
        {
            float turnFactor = Mathf.Max(Mathf.Abs(turnDir), Mathf.Abs(frontDir));
            if (ZMyth.isRightDirAngle(preAngle, aimAngle) && !gameControlInput.IsGameStandingUp)
            {
                turnFactor *= -1;
            }
            // In the air, the turn always heads for 90 degrees at least at 110 degrees per second.
            if (!isOnGround)
            {
                aimAngle = 90f;
                turnFactor = 1;
                turnSpeed = Mathf.Max(turnSpeed, 110f);
            }

            // Step size in degrees: for example 100 · 0.02 · 1 · hardness 1 · 1 = 2 degrees this
            // frame.
            AddAngle = turnSpeed * deltaTime * turnFactor * animationManager.getCtrlHardness() * this.moveScale;


            //限制浪尖上旋转的太大
            AddAngle = limitedOnTopWaveAngle(AddAngle, preAngle);

            if (Mathf.Abs(AddAngle) > Mathf.Abs((aimAngle - preAngle)))
            {
                aimXAngle = this.aimAngle;
                isSuccessAddAngle = true;
            }
            else
            {
                if (AddAngle < -ZMyth.Eps)
                {
                    dir = DirectionKind.right;
                }
                else if (AddAngle > ZMyth.Eps)
                {
                    dir = DirectionKind.left;
                }
                else
                {
                    dir = DirectionKind.NULL;
                }
                aimXAngle = preAngle + AddAngle;
            }
        }

        // The returned angle is the trick rotation, which is applied on top of the base rotation
        // below.
        Vector3 dealAngle = animationManager.Update(dir, isSuccessAddAngle, gameControlInput.IsUnderWater, isOnGround, isDrifting, true);

        if (!isOnGround)//y轴上转过的角度
        {
            curSkyRotateAngle = ZMyth.getDis(dealAngle);
        }


        preAngle = ZMyth.getRegularAngle(aimXAngle);
        // Roll is updated only on the ground or a crest; in the air the last roll is held.
        if (isOnGround || isOnTopWave)
        {
            nextZAngle = oceanWave.getPlayerZAngle(playerPos.localPosition.z) * cos;
            curSurfBourdZAngle = Mathf.Lerp(curSurfBourdZAngle, nextZAngle, deltaTime * moveScale * this.SurfBourdAngle);
            tmpPos.Set(0, aimXAngle, curSurfBourdZAngle);
        }
        else
        {
            tmpPos.Set(0, aimXAngle, curSurfBourdZAngle);
        }
        curSkyRotateAngle = ZMyth.getDis(dealAngle);

        if (isAtSurfacePos && GameState.Instance.isGameFailed() && !Settings.isTestStepAction)
        {
            PlayerRotationPart.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            // The trick angle multiplies after the base rotation, so it acts in the board's own
            // frame.
            PlayerRotationPart.localRotation = Quaternion.Euler(tmpPos) * Quaternion.Euler(dealAngle);
        }
    }

    /// <summary>
    /// Only on a crest: near the crest edges a turn shrinks to stop the player rotating too far. A
    /// negative step at 350 keeps full size, at 340 half, and at 330 none. A positive step at 190
    /// keeps full size, at 200 half, and near 210 almost none. Angles outside these bands are not
    /// limited.
    /// </summary>
    private float limitedOnTopWaveAngle(float step, float preAngle)
    {
        if (!isOnTopWave)
        {
            return step;
        }
        float scale = 1f;//0 - 330[-30',30']  180[150',210']
        if (step < 0)
        {
            if (preAngle >= 330 && preAngle < 360)
            {
                scale = Mathf.Clamp01((preAngle - 330) / 20f);
            }
        }
        else
        {
            if (preAngle > 180 && preAngle < 180f + 360 - 330)
            {
                scale = Mathf.Clamp01((180 + 360 - 330 - preAngle) / 20f);
            }
        }

        return scale * step;
    }

    #region DEBUG

    /// <summary>
    /// 在位置回复上创建克隆体
    /// </summary>
    /// <param name="v"></param>
    /// <param name="name"></param>
    public void addClone(Vector3 v, string name)
    {
        // Spawns a unit-scale clone at v and names it.
        addClone(v.x, v.y, v.z, 1).name = name;
    }

    /// <summary>
    /// Instantiates the clone prefab at a world position and multiplies the prefab's own scale by
    /// Scale.
    /// </summary>
    public GameObject addClone(float x, float y, float z, float Scale)
    {
        GameObject retObj = Instantiate(clone) as GameObject;
        retObj.transform.position = new Vector3(x, y, z);
        retObj.transform.localScale = retObj.transform.localScale * Scale;
        return retObj;

    }
    #endregion

    /// <summary>
    /// 获取当前索引，当前平均多少度
    /// </summary>
    public float getPlayerAngle(int index, float scale)
    {
        if (index >= 0 && index < oceanWave.WaveHeightArrowMaxCnt)
        {
            if (index + 1 >= oceanWave.WaveHeightArrowMaxCnt)
            {
                return oceanWave.BaseBigWaveAngle[index];
            }
            return oceanWave.BaseBigWaveAngle[index] + scale * (oceanWave.BaseBigWaveAngle[index + 1] - oceanWave.BaseBigWaveAngle[index]);
        }
        else
        {
            if (index < 0)
            {
                return 0;
            }
            else
            {
                if (oceanWave.WaveHeightArrowMaxCnt < oceanWave.BaseBigWaveAngle.Length && oceanWave.WaveHeightArrowMaxCnt > 0)
                {
                    return oceanWave.BaseBigWaveAngle[oceanWave.WaveHeightArrowMaxCnt - 1];
                }
                return oceanWave.BaseBigWaveAngle[oceanWave.BaseBigWaveAngle.Length - 1];
            }
        }
    }


    /// <summary>
    /// Converts z into the wave's local, size-normalised coordinate before asking for the height
    /// scale.
    /// </summary>
    private float getPlayerHeightScale(float z, bool isShowLog = false)
    {
        return oceanWave.getWaveHeightScale((z - oceanWave.WavePosZ) / oceanWave.SizeScale.z, isShowLog);
    }

    /// <summary>
    /// Clamps the stored index into the tangent array, stretches the tangent's y, and crosses it
    /// with +z, which turns it 90 degrees in the xy plane: a tangent of (1,0,0) gives (0,−1,0).
    /// </summary>
    public Vector3 getHeigtNormal()
    {
        int curHeightIndexTmp = curHeightIndex;
        if (curHeightIndexTmp >= oceanWave.BaseBigWaveTagentDir.Length)
        {
            curHeightIndexTmp = oceanWave.BaseBigWaveTagentDir.Length - 1;
        }
        else if (curHeightIndexTmp < 0)
        {
            curHeightIndexTmp = 0;
        }
        Vector3 tagentDir = this.oceanWave.BaseBigWaveTagentDir[curHeightIndexTmp];
        tagentDir.y *= this.curWaveWholeHeightScale;
        return Vector3.Cross(tagentDir.normalized, Vector3.forward).normalized;
    }

    private void updatePlayerHeightState()
    {
        // pos is a working copy: the jump step changes pos.y, which is written back before the
        // pitch update.
        pos = playerPos.localPosition;
        updateHandleJump();
        playerPos.localPosition = pos;
        updatePlayerAngle(this.oceanWave.getCurHeightXIndex(), this.oceanWave.getCurHeightXScale());
    }

    private void updateHandleJump()
    {
        // Enters the jump path when already airborne or when a new jump is requested; if jumping
        // is not allowed, control falls through to the ground logic.
        if (!isOnGround || (isJumpPressed() && !limitedJumpOnce))
        {
            if (isAllowedJumping())
            {
                if (isJumpPressed() && !limitedJumpOnce)
                {
                    // limitedJumpOnce blocks a second start while isJump stays true; landing and
                    // grounded frames clear it.
                    limitedJumpOnce = true;
                    initJump();
                    animationManager.addingActionOnce(ActionKind.jumpUp);
                }
                else
                {
                    updateJumpingPos();
                    float playerHeight = this.oceanWave.getRealPlayerHeight(pos.x, pos.z);
                    // Landing needs both: height below the wave and no longer rising, so a jump
                    // that starts under the surface can still climb.
                    if (pos.y < playerHeight && !isJumpUping)
                    {
                        animationManager.updateFinishedAction(ActionKind.jumpUp);
                        pos.y = playerHeight;
                        isOnGround = true;
                        limitedJumpOnce = false;
                    }
                }
                return;
            }
        }

        if (isOnGround)
        {
            limitedJumpOnce = false;
        }
        // Height snaps to the surface ocean at the surface position, otherwise to the wave while
        // grounded.
        if (isAtSurfacePos)
        {
            pos.y = surfaceOcean.getRealHeight(pos.x, pos.z);
        }
        else if (isOnGround)
        {
            pos.y = this.oceanWave.getRealPlayerHeight(pos.x, pos.z);
        }

        if (!GameState.Instance.isGaming())
        {
            return;
        }
        //更新海浪顶部的情况
        isOnGround = true;
        isForceDown = false;
        // Within 0.1 of the ocean x and not drifting, the crest state starts or ticks. Within half
        // of UnderWaterAimX_Dis while still on the crest, the player is forced down. Further in,
        // the crest flags are cleared.
        if (playerPos.position.x < oceanWave.OceanPostion.x + 0.1f && !isDrifting)//在海浪区域的边缘
        {
            //在海浪顶部转动的情况
            if (!isOnTopWave)
            {
                initTopWave();
            }
            else
            {
                updateTopWave();
            }
        }
        else if (playerPos.position.x < (oceanWave.OceanPostion.x + oceanWave.UnderWaterAimX_Dis / 2f) && isOnTopWave)
        {
            isForceDown = true;
            isBalancingOnTopWave = false;

        }
        else
        {

            isOnTopWave = false;
            isBalancingOnTopWave = false;
        }
    }

    public void initActionUI()
    {
        setSuccessActionUI(ActionKind.NULL);
        // Clears the shown flag, so the next showActionSuccedUI(bool) can show again.
        isActionSuccedUIShowed = false;
    }

    public void setSuccessActionUI(ActionKind actKind)
    {
        pointManager.setSuccessActionUI(actKind);
    }


    public void showActionSuccedUI(bool isHasSound)
    {
        // Shows at most once until initActionUI resets the flag.
        if (!isActionSuccedUIShowed)
        {
            pointManager.showActionSuccedUI(isHasSound);
            isActionSuccedUIShowed = true;
        }
    }


    public void showActionSuccedUI(ActionKind actKind)
    {
        // Always shows, and marks the UI as shown so the bool overload stays silent.
        pointManager.ShowActionSuccedUI(actKind);
        isActionSuccedUIShowed = true;
    }

    public DirectionKind Direction
    {
        get
        {
            return dir;
        }
    }
    public bool IsOnGround
    {
        get
        {
            return isOnGround;
        }
    }

    public bool IsTopState
    {
        get
        {
            return isTopState;
        }
    }
    public bool IsOnTopWave
    {
        get
        {
            return isOnTopWave;
        }
    }
    public float CurSinYAngle
    {
        get
        {
            return sin;
        }
    }
    public float CurCosYAngle
    {
        get
        {
            return cos;
        }
    }
    /// <summary>
    /// World position, while the movement code works in local coordinates.
    /// </summary>
    public Vector3 PlayerPos
    {
        get
        {
            return playerPos.position;
        }

    }
    public Vector3 PlayerVirtualSpeed
    {
        get
        {
            // Adds this frame's automatic movement to the frame displacement in PlayerVectory.
            return this.PlayerVectory + Time.deltaTime * ZDefine.getAutoMovingVectory() * ZDefine.autoMovingSpeed;
        }
    }
    private bool isAllowedJumping()
    {
        // Jumps need play to be running, the player not under water, and no crest balancing.
        return (GameState.Instance.isGaming() &&
            !gameControlInput.IsUnderWater &&
            !isBalancingOnTopWave);
    }

    private bool isAllowedJump()
    {//能量不足时，不允许跳跃
        return pointManager.energyManager.isCanJump();
    }


    private void initJump()
    {
        // A jump completes tutorial steps 3 or 5.
        if (TutorManager.Instance.isCurTutorStepShowing(3) || TutorManager.Instance.isCurTutorStepShowing(5))
        {
            TutorManager.Instance.finishedTutorClicked();
        }
        curSkyTime = 0;
        topWaveDirection = cos > 0 ? 1 : -1;
        isJumpUping = true;
        isOnGround = false;
        isOnTopWave = false;
        animationManager.cleanActionFlag(ActionKind.sky_inwater);
        animationManager.cleanActionFlag(ActionKind.jumpUp);
        gravity = gravity_base;
        // Take-off speed is maxJumpHeight·Clamp01(−sin) + 70, scaled by height. With maxJumpHeight
        // 75, sin −1 and scales 1, the speed is 145. Tutorial steps 4 and 6 fix it at 80 or 120.
        curUpSpeed = maxJumpHeight * curWaveWholeHeightScale * Mathf.Clamp01(-sin) + 70f;
        curUpSpeed *= curHeightScale;//越大跳的越，越近地方跳的越小
        if (TutorManager.Instance.isCurTutorStep(4))
        {
            curUpSpeed = 80;
        }
        else if (TutorManager.Instance.isCurTutorStep(6))
        {
            curUpSpeed = 120;
        }
        // Flight time is 2v/g, the time for gravity to turn the speed around back to the launch
        // speed: 145/100·2 = 2.9 s.
        jumpSkyTime = curUpSpeed / gravity * 2f;

        //curUpSpeed是授速度，gravity 减速度
        float sx = UnityEngine.Random.Range(1f, 3f);
        // A random 1–3 units spread over the flight time, so the total sideways drift per jump is
        // 1–3 units.
        curSkyXSpeed = sx / jumpSkyTime;
        // Only flights lasting at least jumpLimiteTime get the trick panel; for example v = 70 and
        // g = 100 gives 1.4 s, which is under 1.5.
        if (jumpSkyTime >= jumpLimiteTime)
        {
            gameControlInput.gameCtrl.actProcessManager.Show();
            gameControlInput.gameCtrl.actProcessManager.setSkyTime(jumpSkyTime);
            int skyActID = animationManager.initStartJump(jumpSkyTime);
            gameControlInput.gameCtrl.actProcessManager.addJumpScorePerformance(skyActID);
        }
        initActionUI();
        pointManager.goInSkyInit();
        curSkyRotateAngle = 0;
    }

    /// <summary>
    /// Each call advances the sky clock by deltaTime, so it must be called once per frame to stay
    /// accurate.
    /// </summary>
    public bool isUpMoving()
    {
        curSkyTime += Time.deltaTime;
        return (curSkyTime <= jumpSkyTime);
    }


    /// <summary>
    /// Entering the crest stops vertical motion and starts the balance timer.
    /// </summary>
    private void initTopWave()
    {
        curUpSpeed = 0f;
        isOnTopWave = true;
        isOnGround = true;
        isBalancingOnTopWave = true;
        topWaveDirection = cos > 0 ? 1 : -1;
        curTopTime = 0;

        animationManager.cleanActionFlag(ActionKind.sky_inwater);
    }

    private bool updateTopWave()
    {
        // After deltaTopTime seconds, balancing ends and drifting begins; drifting then fails the
        // crest test in updateHandleJump.
        curTopTime += Time.deltaTime;
        if (curTopTime >= deltaTopTime)
        {
            isBalancingOnTopWave = false;
            isDrifting = true;
            return false;
        }
        return true;
    }

    private void updateJumpingPos()
    {
        // Constant deceleration: with v 145 and g 100 the apex comes after 1.45 s.
        this.curUpSpeed -= this.gravity * Time.deltaTime;


        animationManager.updateActionPause(ActionKind.jumpUp, 0.5f);

        if (this.curUpSpeed < 0)
        {
            isJumpUping = false;
        }
        else
        {
            isJumpUping = true;
        }
        pos.y += this.curUpSpeed * Time.deltaTime * this.PlayerSkyHeightScale;

        // Reports the height above the wave's MaxHeight, divided by JumpHeightScale, together with
        // the sky rotation.
        pointManager.updateActionState((pos.y - this.oceanWave.MaxHeight) / GameDefine.JumpHeightScale, curSkyRotateAngle);
    }
    #region DEBUG

    public GameObject clone;

    #endregion

    #region 海浪

    /// <summary>
    /// Uses the surface ocean while finding and the wave otherwise.
    /// </summary>
    public float getOceanSurfacePosY(Vector3 pos)
    {
        if (IsGameFinding)
        {
            return surfaceOcean.getRealHeight(pos.x, pos.z);
        }
        return this.oceanWave.getPlayerHeight(pos.x, pos.z);
    }

    #endregion

    /// <summary>
    /// When set, the height follows the surface ocean and a failure flattens the rotation.
    /// </summary>
    public void setPlayerPosAtWaveSurface(bool _isAtSurfacePos)
    {
        isAtSurfacePos = _isAtSurfacePos;
    }

    public float updateCurUpSpeed()
    {
        // Applies the same gravity step as a jump frame without moving; each call lowers the speed
        // again.
        curUpSpeed -= (gravity) * Time.deltaTime;
        return curUpSpeed;
    }

    /// <summary>
    /// Picks the zero (0 or 360) nearer to the angle: 200 blends toward 360 over 160 degrees, 100
    /// toward 0.
    /// </summary>
    public float getMinChangeZeroAngle(float angle)
    {
        if (angle >= 180)
        {
            return 360f;
        }
        return 0f;
    }

    public bool IsGameFinding
    {
        get
        {
            return gameControlInput.IsGameFinding;
        }
    }

    public bool IsGameBegining
    {
        get
        {
            return gameControlInput.IsGameBegining;
        }
    }

    public int getGameAccSpeedState()
    {
        // −1 while moving backward or pulling back on the forward axis, 0 otherwise.
        if (playerV < 0 || frontFactor < -(ZMyth.Eps))
        {
            return -1;
        }
        return 0;
    }

    public float outLineZ
    {
        get
        {
            return oceanWave.outLineZ;
        }
    }

    public float minZPos
    {
        get
        {
            return oceanWave.minZPos;
        }
    }

    public float minXPos
    {
        get
        {
            return oceanWave.minXPos;
        }
    }


    public bool IsOnSurfaceWave
    {
        get
        {
            return isOnSurfaceWave;
        }
    }
    private bool isJumpPressed()
    {
        return isJump;
    }

    /// <summary>
    /// Flat drag for speeds from 40 up to 60.
    /// </summary>
    public float viscousForceStep1;
    private float curHeightScale;
    private Vector3 tmpV3;
    private float skyZSpeed = 0;
    /// <summary>
    /// Distance past the ocean x within which a jump or the top state can start.
    /// </summary>
    public float jumpEdgeDis;
    private ActionKind preActionKind = ActionKind.NULL;
    public bool IsDrifting
    {
        get
        {
            return isDrifting;
        }
    }
    private bool preIsAcc = false;
    /// <summary>
    /// Scratch vector: it holds the position in the position methods and the euler angles in the
    /// rotation methods.
    /// </summary>
    private Vector3 tmpPos = new Vector3();
    public Transform board;
    public GameObject role;
    private float curSurfBourdAngle = 0f;
    public float SurfBourdAngle = 5f;
    private float curSurfBourdZAngle = 0;
    /// <summary>
    /// Heading components recomputed from the yaw by the position methods and read by the following
    /// frame's control and rotation steps.
    /// </summary>
    private float sin = 0;
    //各种值的cos值，用于计算前进方向
    private float cos = 1f;//cos值
    //玩家的速度向量
    public Vector3 PlayerVectory = Vector2.zero;
    private float nextZAngle = 0;
    private float curPlayerZAngle = 0;
    private float AimPlayerZAngle = 0;
    private float playerXAngle = 0f;
    private float curWaveWholeHeightScale = 1f;
    private float maxSkyXMove = 0;
    private float playerV = 0;
    private float curSkyRotateAngle = 0f;
    private bool preIsOnGround = true;
    private float preAngle = 0f;
    public float jumpLimiteTime = 1.5f;
    private float jumpSkyTime = 0f;
    private const float onTopWaveLimitedCos = 0.7f;
    public float viscousForceC = 1f;
    public float curViscousForceA = 2f;
    public float movePowHeight = 12f;
    public float maxOceanGrivatyForce = 300f;
    public float movePowA = 4f;
    private float curMoveBackScale = 1f;
    public float findingWaveV = 30f;
    public float AngleChangeTime = 0.3f;
    private const float jumpLimitedSin = -0.5f;
    private float curSkyXSpeed = 0;
    private float curSkyTime = 0;
    /// <summary>
    /// Seconds spent balancing on the current crest, compared with deltaTopTime.
    /// </summary>
    private float curTopTime = 0;
    private float curDriftSpeed = 0;
    //飘移
    private bool isDrifting = false;
    //浪尖状态
    private bool isOnTopWave = false;
    /// <summary>
    /// True from entering a crest until its time runs out or the player leaves; jumps are blocked
    /// while it is set.
    /// </summary>
    private bool isBalancingOnTopWave = false;
    private Vector3 pos = new Vector3();
    /// <summary>
    /// Seconds a crest balance lasts before drifting begins.
    /// </summary>
    private float deltaTopTime = 1;
    /// <summary>
    /// Blend timer for the pitch, kept between 0 and about AngleChangeTime by updatePlayerAngle.
    /// </summary>
    private float onTopWaveTime = 0;
    private bool limitedJumpOnce = false;
    /// <summary>
    /// True while the jump's vertical speed is not negative; landing is only possible after it
    /// turns false.
    /// </summary>
    private bool isJumpUping = false;
    //是否摄象机近的状态
    private bool isTopState = false;
    private bool isActionSuccedUIShowed = false;

    /// <summary>
    /// 主使玩家到水面有多接近
    /// </summary>
    private bool isAtSurfacePos = false;
}
