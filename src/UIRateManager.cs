/*
 * Shows the rating popup with its tween as soon as it starts. Back and cancel close it and
 * reactivate actionShow when the game data's actionUnLock is 0 or more. Rate calls Platform.Rating
 * and then closes it.
 */
using UnityEngine;

////////////////////////////////////////////////////////
// 评价窗口
////////////////////////////////////////////////////////
public class UIRateManager : MonoBehaviour 
{
	public GameObject backButton;
	public GameObject cancelButton;
	public GameObject rateButton;
	
	public UITweener showAction;
	public GameObject actionShow;
	
	private Transform m_transform;
	
	void Awake() 
	{
		m_transform = transform;
		
		#region 按钮事件响应
		UIEventListener.GetPressSmall(backButton).onClick = BackButtonClick;
		UIEventListener.GetPressSmall(cancelButton).onClick = BackButtonClick;
		UIEventListener.GetPressSmall(rateButton).onClick = RateButtonClick;
		#endregion
	}
	
	// Use this for initialization
	void Start () 
	{
		addShowAction();
    }
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void show() 
	{
		m_transform.localPosition = Vector3.zero;
	}
	
	public void hide() 
	{
		m_transform.localPosition = new Vector3(0, 800, 0);
		// Closing deactivates the whole object, so showing the popup again first requires
		// reactivating it.
		m_transform.gameObject.SetActiveRecursively(false);
	}

	public void addShowAction()
	{
		show();
		
		showAction.enabled = true;
		showAction.ResetToBeginning();
	}
	
	void BackButtonClick(GameObject root)
	{
		hide();
		
		if(GameState.Instance.getGameData().actionUnLock >= 0)
		{
			actionShow.SetActiveRecursively(true);
		}
	}
	
	void RateButtonClick(GameObject root)
	{
		Platform.Rating();
		hide();
	}
}
