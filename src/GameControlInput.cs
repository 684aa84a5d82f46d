using UnityEngine;

/// <summary>
/// Joins GameCtrl's input to the player: passes on the wheel and button state GameCtrl reads, keeps
/// the trick and action the player should play, and answers where the rider is (on the wave, in the
/// air, in the tube) and which part of the run the game is in.
/// </summary>
public class GameControlInput : MonoBehaviour
{
    public GameCtrl gameCtrl;
    public PlayerController playerCtrl;
    public OceanWave oceanWave;
    public ControlType ctrlType = ControlType.LeftDirRightAB;

    // Forward speed scales GameCtrl picks: max while the wheel is held, mid for 2 s after release, then min.
    public float minAimMoveForwardScale = 0.3f;
    public float midAimMoveForwardScale = 0.6f;
    public float maxAimMoveForwardScale = 1f;

    // The clip the rider should play, and the trick waiting to start (PlayerAnimationManager takes it).
    public ActionKind actionKind = ActionKind.stand;
    public ActionKind skyActionKind = ActionKind.NULL;

    // A trick's turn outside the step mode: one turn about the up axis, as the step mode's auto turn.
    public Vector3 actionRotationDir = Vector3.up;
    public float actionRotationAngle = 360f;
    public float actionRotationTimeLenth = 1.8f;

    private bool isPressA = false;

    void Update()
    {
        // The rider plays the success clip once the run is won.
        if (GameState.Instance.isGameSucceed())
        {
            actionKind = ActionKind.succeed;
        }
    }

    public void setSkyActionKind(ActionKind kind)
    {
        skyActionKind = kind;
    }

    /// <summary>
    /// A held while the wave stands up: the rider stands up and turns down the wave by himself.
    /// </summary>
    public void setIsPressA(bool _isPressA)
    {
        isPressA = _isPressA;
    }

    /// <summary>
    /// Back to finding a wave: no A held, no failed clip, no trick waiting.
    /// </summary>
    public void initGameRestart()
    {
        isPressA = false;
        actionKind = ActionKind.stand;
        skyActionKind = ActionKind.NULL;
    }

    /// <summary>
    /// The wheel's sideways push while airborne; 0 on the water.
    /// </summary>
    public float getSkyRotateDir()
    {
        if (IsOnGround)
        {
            return 0f;
        }
        return gameCtrl.frontDir;
    }

    public float TurnDir
    {
        get { return gameCtrl.turnDir; }
    }

    public float FrontDir
    {
        get { return gameCtrl.frontDir; }
    }

    public float AimAngle
    {
        get { return gameCtrl.AimAngle; }
    }

    public float frontFactor
    {
        get { return gameCtrl.frontFactor; }
    }

    public float AimMoveForwardScale
    {
        get { return gameCtrl.aimMoveForwardScale; }
    }

    public bool IsMoveDownPress
    {
        get { return gameCtrl.IsMoveDownPress; }
    }

    public bool IsWaveDownPressAcc
    {
        get { return gameCtrl.IsWaveDownPressAcc; }
    }

    public bool IsPressing
    {
        get { return gameCtrl.IsPressing; }
    }

    public bool IsOnGround
    {
        get { return playerCtrl.IsOnGround; }
    }

    /// <summary>
    /// In the tube: while playing, on the lower face (UnderWaterMinX..MaxX) under the head's lip
    /// (z between the head, outLineZ, and minZPos). Pressing down takes the rider there; pushing
    /// forward takes him out along z.
    /// </summary>
    public bool IsUnderWater
    {
        get
        {
            Vector3 pos = playerCtrl.PlayerPos;
            return GameState.Instance.isGaming() && pos.z > oceanWave.outLineZ && pos.z < oceanWave.minZPos &&
                pos.x >= oceanWave.UnderWaterMinX && pos.x <= oceanWave.UnderWaterMaxX;
        }
    }

    public bool IsUnderWaterCamera
    {
        get { return IsUnderWater; }
    }

    public bool IsGameFinding
    {
        get { return GameState.Instance.isGameFinding(); }
    }

    public bool IsGameBegining
    {
        get { return GameState.Instance.isGameStarting(); }
    }

    public bool IsGameStandingUp
    {
        get { return isPressA && GameState.Instance.isGameStarting(); }
    }
}
