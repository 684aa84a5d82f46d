/*
 * Shows and hides the daily-bonus window by moving it rather than deactivating it: it waits 800
 * above the centre, and a show snaps it to the centre, writes the formatted dollar count and
 * replays every UITweener on the object from the start. A show or hide also adds or removes the
 * window's screen kind with GameState.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// Small window that shows the dollars the daily bonus just paid.
/// </summary>
public class DailyGiftWindowManger : MonoBehaviour
{
	public GameObject backButton;

	public UILabel countLabel;

	private UITweener[] actions;

	private Transform m_transform;

	private StringBuilder str;

	void Awake()
	{
		m_transform = transform;
		actions = GetComponents<UITweener>();
		// One StringBuilder serves every show, handed to the formatter each time instead of a new
		// one.
		str = new StringBuilder();
		UIEventListener.GetPressSmall(backButton).onClick = BackButtonClick;
		m_transform.localPosition = new Vector3(0, 800, 0);
	}

	public void addShowAction(int dollars)
	{
		GameState.Instance.addScreenKind(ScreenKind.DailyBonusSmallWindowScreen);
		countLabel.text = ZHelp.getNumFormat(str, dollars);
		m_transform.localPosition = Vector3.zero;
		for (int i = 0; i < actions.Length; i++)
		{
			actions[i].ResetToBeginning();
			actions[i].enabled = true;
		}
	}

	public void addHideAction()
	{
		GameState.Instance.removeScreenKind(ScreenKind.DailyBonusSmallWindowScreen);
		m_transform.localPosition = new Vector3(0, 800, 0);
	}

	void BackButtonClick(GameObject root)
	{
		addHideAction();
	}
}
