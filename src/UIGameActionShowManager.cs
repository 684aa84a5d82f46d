using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Presents a newly unlocked action. Start calls show with actionUnLock minus one when that value
/// is positive. show restarts showTween, loads the action into roleActionManager, and sets the
/// action icon and gesture signs. Pressing play hides the play renderer and plays the action once;
/// when updatePlayingAnimation returns true, Update re-shows the renderer and moves the tutorial
/// from the play button to the next button. addShowAction_ForActionFinished starts a 0.2 second
/// timer that ends in showTweenEnd; hide clears that timer and turns off the 3D camera.
/// </summary>
public class UIGameActionShowManager : MonoBehaviour {
	
	public Camera blurCamera;
	public Camera action3DCamera;
	public GameObject backButton;
	
	public GameObject playButton;
	public Transform playTutorParent;
	public GameObject nextButton;
	
	public List<UISprite> sign;
	public List<UISprite> plusSign;
	private string[] signName = new string[2]{"UI_Game_a 1", "UI_Game_b 1"};
	
	public Role3DActionManager roleActionManager;
	public Renderer playRender;
	public UISprite actionSign;
	public UITweener showTween;
	public UITweener SignTween;
	public Transform signContainer;
	public Transform tutorBg;
	public Transform winNextButton;
	public Transform play;
	public Transform role;
	
	public bool isTest;
	
	public float cc;
	private bool isAdd_ad;
	private float curAdTime;
	/// <summary>
	/// Delay in seconds between addShowAction_ForActionFinished and showTweenEnd.
	/// </summary>
	private float curAdDeltaTime = 0.2f;
	// Use this for initialization
	void Awake () {
		UIEventListener.Get(playButton).onPress += new UIEventListener.BoolDelegate(playButtonPress);
		UIEventListener.Get(backButton).onClick += new UIEventListener.VoidDelegate(backButtonClick);
		UIEventListener.Get(nextButton).onClick += new UIEventListener.VoidDelegate(nextButtonClick);
	}
	
	void Start () {
		int firstUnlockActionid = GameState.Instance.getGameData().actionUnLock;
		if(firstUnlockActionid > 0){
			show(firstUnlockActionid-1);
		}
		
		if(TutorManager_root2.Instance.isNeedShowTutor(TUTOR_UPGRADE_TYPE.UPGRADE_ACTIONSHOW)){
			TutorManager_root2.Instance.addShowButtonClickTutor(playTutorParent.parent,playTutorParent, false);
			tutorBg.gameObject.SetActiveRecursively(true);
			tutorBg.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Maps the 2D play button into the 3D view. The button is projected to screen space with
	/// blurCamera, then back into action3DCamera's world at depth 1, relative to that camera. The
	/// result's z goes into local x and its y into local y; the role is placed 2.5 units lower.
	/// </summary>
	private void resetPosition(){
		Vector3 vec = 	blurCamera.WorldToScreenPoint(playButton.transform.position);
		vec.z = 1f;
		vec = action3DCamera.ScreenToWorldPoint(vec) - action3DCamera.transform.position;
		play.localPosition = new Vector3(vec.z,vec.y,play.localPosition.z);
		role.localPosition = new Vector3(vec.z,vec.y-2.5f,role.localPosition.z);
	}
	
	// Update is called once per frame
	void Update () {
		// An inspector toggle that replays show once, then clears itself.
		if(isTest){
			show(GameState.Instance.getGameData().actionUnLock-1);
			isTest = false;
		}
		
		if(roleActionManager.updatePlayingAnimation()){
			setPlayButtonShow(true);
			if(TutorManager_root2.Instance.isCurTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGRADE_ACTIONSHOW)){
				TutorManager_root2.Instance.finishedTutorClicked();
				TutorManager_root2.Instance.addShowButtonClickTutor(nextButton.transform.parent,nextButton.transform, false);
			}
		}
		
		// Counts frame time until curAdDeltaTime is reached, then fires showTweenEnd a single
		// time.
		if(isAdd_ad){
			curAdTime += Time.deltaTime;
			if(curAdTime >= curAdDeltaTime){
				showTweenEnd();
				isAdd_ad = false;
			}
		}
	}
	
	public void addShowAction_ForActionFinished(){
		isAdd_ad = true;
		curAdTime = 0;
		this.SignTween.enabled = true;

		SignTween.ResetToBeginning();
		setPlayButtonShow(true);
		action3DCamera.enabled=true;
		resetPosition();
	}

	private void setPlayButtonShow(bool isShow){
		playRender.enabled = isShow;
	}
	
	private void show(int actionID){
		Settings.ActionLevelUp(actionID);
		this.showTween.enabled = true;
		showTween.ResetToBeginning();
		ActionKind action = ABCtrlUtil.getActionKind(actionID);
		gameObject.SetActiveRecursively(true);
		roleActionManager.initActionShow(action);
		flushActionSign(action);
		flushGestureShow(actionID);
	}
	
	/// <summary>
	/// Chooses 1 to 3 signs, each sprite a or b. Ids 0 to 1 give one sign by parity. Ids 2 to 5
	/// give two: the first is a for 2 to 3, and the second follows parity. Ids 6 to 13 give three,
	/// from (id-6) &lt; 4, then ((id-6)/2) parity, then id parity. Ids 14 and up give two: the
	/// first is a when id-14 &lt; 2. For example, id 9 gives acid 3, so a, then b (3/2 is odd),
	/// then b (9 is odd).
	/// </summary>
	private void flushGestureShow(int actionId){
		int signCnt = 0;
		if(actionId < 14){
		if(actionId % 14 < 2){
			signCnt = 1;
			if(actionId % 2 == 0){
				setSignKind(0, 0);
			}else{
				setSignKind(0, 1);
			}
		}else if(actionId % 14 < 6){
			signCnt = 2;
			int acid = (actionId-2) % 14;
			if(acid < 2){
				setSignKind(0, 0);
			}else{
				setSignKind(0, 1);
			}
			if(actionId % 2 == 0){
				setSignKind(1, 0);
			}else{
				setSignKind(1, 1);
			}
		}else{
			signCnt = 3;
			int acid = (actionId-6) % 14;
			if(acid < 4){
				setSignKind(0, 0);
			}else{
				setSignKind(0, 1);
			}
			if((acid / 2) % 2 == 0){
				setSignKind(1, 0);
			}else{
				setSignKind(1, 1);
			}
			if(actionId % 2 == 0){
				setSignKind(2, 0);
			}else{
				setSignKind(2, 1);
			}
		}
		
		}else{
			int acid = actionId-14;
			signCnt = 2;
			if(acid < 2){
				setSignKind(0, 0);
			}else{
				setSignKind(0, 1);
			}
			if(actionId % 2 == 0){
				setSignKind(1, 0);
			}else{
				setSignKind(1, 1);
			}
		}
		
		// Shifts the row right by 24 per unused slot: three signs give x 0, two give 24, one gives
		// 48.
		signContainer.localPosition = new Vector3((3-signCnt) * 24, 0, 0);
		
		for(int i = 0; i < sign.Count; i++){
			if(i < signCnt){
				sign[i].enabled = true;
			}else{
				sign[i].enabled = false;
			}
		}
		
		// Enables one plus sign between each adjacent pair, so signCnt minus one.
		for(int i = 0; i < plusSign.Count; i++){
			if(i < signCnt-1){
				plusSign[i].enabled = true;
			}else{
				plusSign[i].enabled = false;
			}
		}
		
	}
	
	private void setSignKind(int index, int ab){
		sign[index].spriteName = signName[ab];
		sign[index].MakePixelPerfect();
	}
	
	private void flushActionSign(ActionKind actionKind){
		actionSign.spriteName = ABCtrlUtil.getActionIconName(actionKind);
		actionSign.MakePixelPerfect();
	}
	
	private void hide(){
		isAdd_ad = false;
		action3DCamera.enabled=false;
		gameObject.SetActiveRecursively(false);
	}
	
	private void playButtonPress(GameObject root, bool press){
		// Only the press-down edge acts; releases are ignored.
		if(press){
			setPlayButtonShow(false);
			roleActionManager.playOnce();
			if(TutorManager_root2.Instance.isCurTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGRADE_ACTIONSHOW)){
				TutorManager_root2.Instance.hideButton();
			}
		}
	}
	
	private void backButtonClick(GameObject root){
		// During the back tutorial step, back is blocked so the player must use next.
		if(TutorManager_root2.Instance.isCurTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGRADE_ACTIONSHOW_BACK)){
			return;
		}
		
		hide();
	}
	
	private void nextButtonClick(GameObject root){
		// During the play step, next is blocked. During the back step, next advances the tutorial
		// to winNextButton before hiding.
		if(TutorManager_root2.Instance.isCurTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGRADE_ACTIONSHOW)){
			return;
		}
		
		if(TutorManager_root2.Instance.isCurTutorStepShowing(TUTOR_UPGRADE_TYPE.UPGRADE_ACTIONSHOW_BACK)){
			TutorManager_root2.Instance.finishedTutorClicked();
			TutorManager_root2.Instance.addShowButtonClickTutor(winNextButton.parent,winNextButton, false);
		}
		
		hide();
	}
	
	public void showTweenEnd(){
		// On the rate mission with curSetRateTure set, no ad is shown. Otherwise the flag is
		// cleared and both the ad and the feature view are shown.
		if(Settings.curSetRateTure && Settings.curUsingMissionIndex == GameDefine.RateLevel){
			return;
		}
		Settings.curSetRateTure = false;
		
		Platform.ShowFullScreenSmall();
		Platform.ShowFeatureView();
	}
}
