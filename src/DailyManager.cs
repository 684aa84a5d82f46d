using System.Text;
using UnityEngine;

/// <summary>
/// Daily bonus panel of the main menu: seven days, one claim a day (Settings.setDailyBonusGot),
/// each paying that day's dollars. After the seventh claim the menu's bonus button leaves
/// (UIMainScreenManager).
/// </summary>
public class DailyManager : MonoBehaviour
{
	const int DayCnt = 7;

	public GameObject backButton;

	/// <summary>
	/// Claims today's bonus; shown only while one is due.
	/// </summary>
	public GameObject getButton;

	/// <summary>
	/// The seven days, each with children "count" (UILabel: its dollars), "got" (shown once
	/// claimed) and "today" (shown on the day that can be claimed now).
	/// </summary>
	public Transform[] dayItems;

	public DailyGiftWindowManger giftWindowManager;

	/// <summary>
	/// Dollars paid on day 1 to 7.
	/// </summary>
	public int[] dayDollars = {500, 1000, 1500, 2000, 2500, 3000, 5000};

	private UITweener[] actions;

	private Transform m_transform;

	void Awake()
	{
		m_transform = transform;
		actions = GetComponents<UITweener>();
		UIEventListener.GetPressSmall(backButton).onClick = BackButtonClick;
		UIEventListener.GetPressSmall(getButton).onClick = GetButtonClick;

		StringBuilder str = new StringBuilder();
		for (int i = 0; i < DayCnt; i++)
		{
			dayItems[i].Find("count").GetComponent<UILabel>().text = ZHelp.getNumFormat(str, dayDollars[i]);
		}
		m_transform.localPosition = new Vector3(0, 800, 0);
	}

	public void addShowAction()
	{
		GameState.Instance.addScreenKind(ScreenKind.DailyBonusScreen);
		flushDays();
		m_transform.localPosition = Vector3.zero;
		for (int i = 0; i < actions.Length; i++)
		{
			actions[i].ResetToBeginning();
			actions[i].enabled = true;
		}
	}

	public void addHideAction()
	{
		GameState.Instance.removeScreenKind(ScreenKind.DailyBonusScreen);
		m_transform.localPosition = new Vector3(0, 800, 0);
	}

	/// <summary>
	/// Days before curBonusDay are claimed; curBonusDay is today's unless it was claimed today.
	/// </summary>
	void flushDays()
	{
		int today = Settings.isDailyBonusGetted ? -1 : Settings.curBonusDay;
		for (int i = 0; i < DayCnt; i++)
		{
			NGUITools.SetActive(dayItems[i].Find("got").gameObject, i < Settings.curBonusDay);
			NGUITools.SetActive(dayItems[i].Find("today").gameObject, i == today);
		}
		NGUITools.SetActive(getButton, today >= 0 && today < DayCnt);
	}

	void BackButtonClick(GameObject root)
	{
		addHideAction();
	}

	void GetButtonClick(GameObject root)
	{
		int day = Settings.curBonusDay;
		if (day < DayCnt && Settings.setDailyBonusGot())
		{
			Settings.addDollarCnt(dayDollars[day]);
			addHideAction();
			giftWindowManager.addShowAction(dayDollars[day]);
		}
	}
}
