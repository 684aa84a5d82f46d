/*
 * Runs a limited-time offer window. Start hides it, and Update polls Settings.hoteSailLeftTime,
 * rewriting both time labels only when the value changes. The buy button grants the offer directly
 * in test mode or otherwise starts platform billing, and show and buy events are logged through
 * FlurryManager.
 */
using UnityEngine;
using System.Text;

public class HotSailManager : MonoBehaviour {
    
	public GameObject backButton;
	public UITweener showAction;
	public GameObject buyButton;
	public UILabel leftTimeLabel;
	public UILabel signLeftTimeLabel;

	private Transform m_Transform;

	//helpers
	private StringBuilder str;

	void Awake()
	{
		UIEventListener.GetPressSmall(backButton).onClick += BackButtonClick;
		UIEventListener.GetPressSmall(buyButton).onClick += BuyButtonClick;
		
		m_Transform = transform;
		str = new StringBuilder();
	}

	void Start () 
	{
		addHideAction();
		setLeftTime(0);
	}

	/// <summary>
	/// Starts at -2 so the first Update relabels for any other left time.
	/// </summary>
	private int preLeftTime = -2;


	void Update () 
	{
		updateLeftTime();
	}

	public void updateLeftTime()
	{
		if(Settings.hoteSailLeftTime != preLeftTime)
		{
			preLeftTime = Settings.hoteSailLeftTime;
			setLeftTime(preLeftTime);
		}
	}
	void setLeftTime(int time)
	{
		leftTimeLabel.text = ZHelp.getTimeFormat(str , time);
		// The sign label copies the main label rather than formatting again with the shared
		// builder.
		signLeftTimeLabel.text = leftTimeLabel.text;
	}



	public void addShowAction()
	{
        FlurryManager.LTOShow();

		GameState.Instance.addScreenKind(ScreenKind.HotSailScreen);
		showAction.ResetToBeginning();
		showAction.enabled = true;
		m_Transform.localPosition = Vector3.zero;
	}
	public void addHideAction()
	{
		GameState.Instance.removeScreenKind(ScreenKind.HotSailScreen);
		m_Transform.localPosition = new Vector3(0,800,0);
	}

	void BackButtonClick(GameObject root)
	{
		addHideAction();
	}

	void BuyButtonClick(GameObject root)
	{
		if(Settings.isTestModel)
		{
			Settings.addHotSail();
		}
		else
		{
			Platform.Billing( Platform.coinSkus[12] );
		}
		FlurryManager.LTOBuy();
	}
}
