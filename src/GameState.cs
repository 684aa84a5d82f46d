/*
 * Singleton MonoBehaviour holding the session's game status, a stack of open screen kinds and the
 * hot-sale countdown. Instance reuses a GameState found in the scene or creates one that survives
 * scene loads. Every frame counts the hot-sale time down with RealTime and writes it rounded to
 * Settings; the status setters report a failure to FlurryManager and play win or lose sounds;
 * Settings is saved on pause and on quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameState : MonoBehaviour {
	public const int NULL = 0, TOP = 1, IN_WATER = 2, IN_SKY = 3;
	private static GameState _instance = null;	
	public GameModel gameModel;
	public GameStatus gameState;
	public int changjingKind = 1;
	public float hotSailLeftTime = 0;

	public static GameState Instance {
		get{            
			if (_instance == null) {	
				// A GameState already in the scene is reused before a new object is created.
				_instance	= FindObjectOfType(typeof(GameState)) as GameState;	
				if (_instance == null) {		
					GameObject   go = new GameObject("_GameState");					
					DontDestroyOnLoad(go);		
					
					_instance	= go.AddComponent<GameState>();	
	
				}	
			}
			return _instance;
		}
	}

	private ScreenKind curScreenKind = ScreenKind.LoadingScreen;
	private Stack<ScreenKind> screenStack;
	public bool isGameStart = false;
	private bool isGameOver = false;
	public void setGameOver(bool _isGameOver) { isGameOver = _isGameOver; }
	public bool IsGameOver() {return isGameOver;}
	private float curOnLineTime = 0;
	public bool isRefindWave = false;

	void Awake() {
        Settings.isBlueState = false;
		// A repeated Awake empties the existing stack instead of making a new one.
		if (screenStack == null) {
			screenStack = new Stack<ScreenKind>();
		}
		else {
			screenStack.Clear();
		}
	}

	void Start () {
		hotSailLeftTime = Settings.hoteSailLeftTime;
	}

	void Update () {
		updateHotSailLeftTime();
		updateGameTime();
	}

	void updateHotSailLeftTime()
	{
		// The guard reads the stored Settings value, not this field, and the countdown is written
		// back every frame rounded to whole seconds.
		if(Settings.hoteSailLeftTime<=0) return;
		hotSailLeftTime-=RealTime.deltaTime;
		Settings.saveHotSailLeftTime(Mathf.RoundToInt(hotSailLeftTime));
	}

	void updateGameTime() {

	}

	public bool isGameStarting (){
		return gameState == GameStatus.GameStart;
	}

	public bool isGameFinding (){
		return gameState == GameStatus.GameFind;
	}

	public bool isGameOBState (){
		return gameState == GameStatus.OceanOB;
	}

	public bool isGameSucceed (){
		return gameState == GameStatus.GameSucceed;
	}

	public bool isGameLose() {
		return gameState == GameStatus.GameOver;
	}
	
	public bool isGameFinished() {
		return gameState == GameStatus.GameSucceed || gameState == GameStatus.GameOver;
	}
	
	public bool isGaming (){
		return gameState == GameStatus.Gaming;
	}

	public bool isStillGaming() {
		// True while gaming and also after success or game over.
		return gameState == GameStatus.Gaming || isGameFinished();
	}

	public bool isGameFailed() {
		return gameState == GameStatus.GameFailed;
	}

	public bool isShowTrail() {
		return gameState == GameStatus.GameSucceed || gameState == GameStatus.Gaming || gameState == GameStatus.GameFind || gameState == GameStatus.GameStart;
	}
	
	public void setGameStatus (GameStatus status){
		// Reports the failure with the mission number counted from 1.
		if(status == GameStatus.GameFailed)
			FlurryManager.LevelFall(Settings.curUsingMissionIndex + 1);
		gameState = status;
	}

	/// <summary>
	/// Returns true only on the first call per win; later calls change nothing, so the win sound
	/// plays once.
	/// </summary>
	public bool setGameWin() {
		if(gameState!=GameStatus.GameSucceed) {
			setGameStatus(GameStatus.GameSucceed);
			setGameOver(true);
			AudioManager.instance.play (AudioManager.AUDIO_TYPE.UI_win);
			return true;
		}
		return false;
	}

	public void setGameLose() {
		setGameOver(true);
		setGameStatus(GameStatus.GameOver);
		AudioManager.instance.play (AudioManager.AUDIO_TYPE.UI_lose);
	}

	/// <summary>
	/// Pushes only when the kind differs from the current one, so adding A, A, B stacks [A, B]; the
	/// starting LoadingScreen is never pushed.
	/// </summary>
	public void addScreenKind(ScreenKind screenKind){
		if(curScreenKind != screenKind) {
			curScreenKind = screenKind;
			screenStack.Push(screenKind);
		}
	}
	public  ScreenKind removeScreenKind(ScreenKind screenKind) {
		ScreenKind kind = ScreenKind.NULL;
		// Pops only when the given kind is on top, then returns the new top, or NULL when the
		// stack is empty; if the kind was not on top it returns NULL and leaves curScreenKind as
		// it was.
		if(screenStack.Count>0&&screenStack.Peek() == screenKind) {
			screenStack.Pop();
			if(screenStack.Count>0)kind = screenStack.Peek();
			curScreenKind = kind;
		}		
		return kind;
	}
	public ScreenKind getScreenKind() {
		return curScreenKind;
	}
	
	public NormalModelData getGameData() {
		// Indexes the challenge table by the mission currently in use.
		return (NormalModelData)AttributionInfo.normalModelData[Settings.curUsingMissionIndex];
	}

	public void OnApplicationQuit()
	{
		Platform.SetNotificationAlarm();
		Settings.SaveData();
		Destroy(this.gameObject);
		_instance = null;
	}

	private void OnApplicationPause(bool isPause) {
		if(isPause) {
			Settings.SaveData();
		}
	}
}
