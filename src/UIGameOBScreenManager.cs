using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Drives the pre-level briefing. Start shows the prepare container, moves the game UI container to
/// y 800, and fills the level, target score, region, temperature and wind labels from the current
/// game data. The OK button acts once: it logs the level start and a first play, then enables the
/// blackBg tweens in group 1. addGameStartAction sets the GameFind status, swaps the two
/// containers, and enables the group 2 tweens.
/// </summary>
public class UIGameOBScreenManager : MonoBehaviour {
	
	public UILabel levelLabel;
	public UILabel regionLabel;
	public UILabel temperatureLabel;
	public UILabel windSpeedLabel;
	public UILabel aimScoreLabel;
	public GameObject blackBg;
	public GameObject gameOBOKButton;
	private UITweener[] blackBgAction;
	public Transform GamePrepareUIContainer;
	public Transform GameUIContainer;
	
	StringBuilder str;
	bool isOkClicked ; 
	 
	// Use this for initialization
	void Awake () {
		UIEventListener.GetPressSmall(gameOBOKButton).onClick += OBOKButtonClick;
		if(blackBg != null){
			blackBgAction = blackBg.GetComponents<UITweener>();
		}
		
		str = new StringBuilder();
	}
	
	void Start () {
		isOkClicked = false;
		GamePrepareUIContainer.gameObject.SetActiveRecursively(true);
		GamePrepareUIContainer.localPosition = Vector3.zero;
		GameUIContainer.localPosition = new Vector3(0,800,0);
		flushGameData(GameState.Instance.getGameData());
		if(TutorManager.Instance.isNeedShowTutor((int)TUTOR_TYPE.TUTOR_GAMEOB)){
			TutorManager.Instance.addShowButtonClickTutor(gameOBOKButton.transform.parent,gameOBOKButton.transform, false);
			TutorManager.Instance.hideBg();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Each weather code picks temperature and wind ranges; any other code, including 0, uses the
	/// hottest, calmest set. Integer Random.Range excludes its max, so weather 1 gives 10 to 14
	/// degrees and 44 to 55 mph.
	/// </summary>
	private void flushTimeData(int weather){
		int tempMin = 10;
		int tempMax = 35;
		int windMin = 6;
		int windMax  = 56;
		if(weather == 1){
			tempMin = 10;
			tempMax = 15;
			windMin = 44;
			windMax = 56;
		}else if(weather == 2){
			tempMin = 16;
			tempMax = 20;
			windMin = 32;
			windMax = 44;
		}else if(weather == 3){
			tempMin = 21;
			tempMax = 30;
			windMin = 20;
			windMax = 31;
		}else{
			tempMin = 31;
			tempMax = 35;
			windMin = 6;
			windMax = 19;
		}
		
		str.Length = 0;
		str.Append(UnityEngine.Random.Range(tempMin, tempMax));
		temperatureLabel.text = str.ToString();
		str.Length = 0;
		str.Append(UnityEngine.Random.Range(windMin, windMax));
		str.Append("mph");
		windSpeedLabel.text = str.ToString();
	}
	
	private void flushGameData(NormalModelData gameData){
		setLevel(Settings.curUsingMissionIndex);
		setAimScore(gameData.aimScore);
		setPlacelName(Settings.curUsingMissionIndex);
		
		flushTimeData(gameData.weather);
	}
	
	private void setLevel(int value){
		str.Length = 0;
		str.Append(value / GameDefine.eachLevelCnt + 1);
		str.Append('-');
		str.Append(value % GameDefine.eachLevelCnt +1);
		levelLabel.text = str.ToString();
	}
	
	private void setAimScore(int value){
		str.Length = 0;
		
		aimScoreLabel.text = ZHelp.getNumFormat(str, value);
	}
	
	private void setPlacelName(int level){
		// Block 1 takes levelName2; every other block indexes LevelName by value divided by
		// eachLevelCnt.
		if(level/GameDefine.eachLevelCnt == 1){
			regionLabel.text = GameDefine.levelName2;
		}else{
			regionLabel.text = GameDefine.LevelName[(level/GameDefine.eachLevelCnt)];
		}
	}
	
	private void OBOKButtonClick(GameObject root){
		// Ignores repeat taps until Start clears the flag again.
		if(isOkClicked){
			return;
		}
		
		FlurryManager.LevelStart(Settings.curUsingMissionIndex +1);
		// Marks the mission so LevelFirstPlay is logged only the first time.
		if(!Settings.isFirstStartLevel[Settings.curUsingMissionIndex]){
			Settings.isFirstStartLevel[Settings.curUsingMissionIndex] = true;
			FlurryManager.LevelFirstPlay(Settings.curUsingMissionIndex + 1);
		}
		
		isOkClicked = true;
		
		for(int i = 0, iMax = blackBgAction.Length; i < iMax; i++){
			if(blackBgAction[i].tweenGroup == 1){
				blackBgAction[i].enabled = true;
				blackBgAction[i].ResetToBeginning();
			}
		}
		
		if(TutorManager.Instance.IsShowingTutor()){
			TutorManager.Instance.finishedTutorClicked();
		}
	}
	
	public void addGameStartAction(){
		GameState.Instance.setGameStatus(GameStatus.GameFind);
		GamePrepareUIContainer.localPosition = new Vector3(0,800,0);
		GameUIContainer.localPosition = new Vector3(0,0,0);
		// Only group 2 tweens start here; group 1 ran on the OK tap.
		for(int i = 0, iMax = blackBgAction.Length; i < iMax; i++){
			if(blackBgAction[i].tweenGroup == 2){
				blackBgAction[i].enabled = true;
				blackBgAction[i].ResetToBeginning();
			}
		}
	}
}
