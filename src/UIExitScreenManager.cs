/*
 * Drives an exit-confirmation panel. Awake wires the three buttons and registers MoveToPos with
 * Platform. Start hides the panel, and addShowAction and addHideAction move the panel between
 * local y 0 and y 800 while adding or removing ExitScreen in GameState. When a small full-screen
 * ad is ready, the two containers are parked at their stored offsets while the ad shows; when
 * Platform calls MoveToPos, both containers tween back to zero over 0.2 seconds.
 */
using UnityEngine;

public class UIExitScreenManager : MonoBehaviour {
	
	public GameObject yesButton;
	public GameObject noButton;
	public GameObject moreGameButton;
	
	public GameObject upContainer;
	public GameObject downContainer;
	
	/// <summary>
	/// Start points of the slide-in tween; addShowAction also parks the containers here while the
	/// ad is up.
	/// </summary>
	private float upContainerY  = 131.69f;
	private float downContainerY = -129f;
	private Transform m_transform;
	
	// Use this for initialization
	void Awake () {
		m_transform = this.transform;
		UIEventListener.GetPressSmall(yesButton).onClick = YesButtonClick;
		UIEventListener.GetPressSmall(noButton).onClick = NoButtonClick;
		UIEventListener.GetPressSmall(moreGameButton).onClick = MoreGameButtonClick;
		Platform.Instance.RegisterFullScreenExitClosedListener(MoveToPos);
	}
	
	
	void Start () {
		addHideAction();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void MoveToPos(){
		// Begin targets zero, and setting from afterwards makes each slide start at its stored
		// offset.
		TweenPosition tweenPos =  TweenPosition.Begin(upContainer, 0.2f, new Vector3(0f,0f,0f));
		tweenPos.from = new Vector3(0f,upContainerY,0f);
		TweenPosition tweenPos2 =  TweenPosition.Begin(downContainer, 0.2f, new Vector3(0f,0f,0f));
		tweenPos2.from = new Vector3(0f,downContainerY,0f);
	}
	
	public void addShowAction(){
		if(Platform.IsFullScreenSmallReady()){
			// Without a ready ad, the containers go straight to zero, so no tween is needed.
			upContainer.transform.localPosition = new Vector3(0f,upContainerY,0f);
			downContainer.transform.localPosition = new Vector3(0f,downContainerY,0f);
			Platform.ShowFullScreenExitSmall();
			FlurryManager.AdsShow();
		}else{
			upContainer.transform.localPosition = new Vector3(0f,0f,0f);
			downContainer.transform.localPosition = new Vector3(0f,0f,0f);
		}
		
		GameState.Instance.addScreenKind(ScreenKind.ExitScreen);
		m_transform.localPosition = Vector3.zero;
	}
	
	public void addHideAction(){
		Platform.HideFullScreenSmall();
		GameState.Instance.removeScreenKind(ScreenKind.ExitScreen);
		m_transform.localPosition = new Vector3(0f,800f,0f);
	}
	
	private void YesButtonClick(GameObject root){
		Application.Quit();
	}
	
	private void NoButtonClick(GameObject root){
		addHideAction();
	}
	
	private void MoreGameButtonClick(GameObject root){
		Platform.ShowMoreGames();
	}
}
