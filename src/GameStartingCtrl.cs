/*
 * Slides the ocean toward the player when a game starts or fails, and restarts the wave search
 * when the wave passes. Update counts missed waves and auto-presses A after two misses during
 * start. It detects the start transition, moves the ocean along x, and calls resetWaveFinding once
 * the camera is ready or a refind is requested.
 */
using UnityEngine;

public class GameStartingCtrl : MonoBehaviour {
	public Transform ocean_transform;
	public Transform player;
	public SurfaceOcean surfaceOcean;
	public SmoothPosFollow cameraPosFollow;
	/// <summary>
	/// Ocean x moves 70 units every 3 seconds, with no stop at 70: after 1.5 s it sits 35 units
	/// past preOceanPos.x.
	/// </summary>
	float waveMoveDis = 70;
	Vector3 preOceanPos;
	float curMoveTime;
	float StartGameDeltaTime = 3f;
	bool isStartMoving;
	OceanWave oceanWave;
	PlayerController playerCtrl;
	GameControlInput gameControlInput;
	public BoxManager boxManager;
	public Material roleMaterial;

	int missOceanTimes;
	bool preGameStarting;

	// Use this for initialization
	void Start () {
		Time.timeScale = 1;
		if (playerCtrl == null) {
			playerCtrl = FindObjectOfType(typeof(PlayerController)) as PlayerController;
		}
		preOceanPos = ocean_transform.localPosition;
		oceanWave = ocean_transform.GetComponent<OceanWave>();
		gameControlInput = GetComponent<GameControlInput>();
		missOceanTimes = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (missOceanTimes >= 2 && GameState.Instance.isGameStarting ()) {
			gameControlInput.setIsPressA(true);
		}
		// Edge check against last frame's state, so the move timer restarts once per start.
		if (!preGameStarting && GameState.Instance.isGameStarting ()) {
			curMoveTime = 0;
			isStartMoving = true;
		} else if (GameState.Instance.isGameFailed()) { // fail need move ocean for show wave roll up
			isStartMoving = true;
		}
		preGameStarting = GameState.Instance.isGameStarting();
		if (isStartMoving && !GameState.Instance.isGaming () && !GameState.Instance.IsGameOver ()) {
			curMoveTime+= Time.deltaTime;
			Vector3 tmpV3 = ocean_transform.localPosition;
			if (!GameState.Instance.isGameFailed()) {
				// On failure z is left where it is; otherwise the ocean is kept 140 units behind
				// the player.
				tmpV3.z = player.localPosition.z-140f;
			}
			tmpV3.y = preOceanPos.y;
			tmpV3.x = preOceanPos.x + curMoveTime / StartGameDeltaTime * waveMoveDis;
			ocean_transform.localPosition = tmpV3;
		}
		if (oceanWave.isWaveMoveAway ()) {
			if (!GameState.Instance.isGameFinding ()) {
				// A miss counts only when the game was not already finding a wave.
				missOceanTimes++;
			}
			GameState.Instance.setGameStatus(GameStatus.GameFind);
			if (cameraPosFollow.isCameraChangeFinished() &&!GameState.Instance.IsGameOver()) {
				resetWaveFinding();
			}
		}
		// The refind flag is cleared here so the reset runs once per request.
		if (GameState.Instance.isRefindWave) {
			missOceanTimes = 0;
			GameState.Instance.setGameStatus(GameStatus.GameFind);
			cameraPosFollow.setFailCameraFinished();
			GameState.Instance.isRefindWave = false;
			if (!GameState.Instance.IsGameOver()) {
				oceanWave.initStartPos();
				resetWaveFinding();
			}
		}
	}

	/// <summary>
	/// Re-bases preOceanPos on the current ocean position, so the next move starts from here.
	/// </summary>
	public void resetWaveFinding()
	{
		playerCtrl.resetToFindingWaveState();
		isStartMoving = false;
		preGameStarting = false;
		preOceanPos = ocean_transform.localPosition;
		boxManager.randomBox(10, 0, 15);
		boxManager.randomBox(-10, 60, 25);
		if (TutorManager.Instance.isNeedFaildTutor()) {
			TutorManager.Instance.setFaildTutorStart();
		}
	}
}
