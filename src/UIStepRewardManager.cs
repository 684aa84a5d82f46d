/*
 * Runs the step-reward panel: a row of gift buttons, each drawn from its Settings.journeyGiftState
 * value, a detail area for the selected AttributionInfo.journeyGiftData entry, and a claim button.
 * Awake wires the buttons and parks the panel off screen. addShowAction brings the panel in and
 * redraws every gift, and pressing a gift updates the detail area and the claim button. Claiming a
 * gift whose state is 0 grants it through Settings.addGift, opens the gift window and sets the
 * state to 1, which stops that gift's animation and can clear the panel hint.
 */
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine;

public class UIStepRewardManager : MonoBehaviour
{
	public UISprite ProcessSprite;
	
	/// <summary>
	/// Fill amounts for the progress bar, indexed by the last gift whose state is 0 or more; an
	/// index past the end fills the bar completely.
	/// </summary>
	private float[] processSpriteLenth = { 0f, 0.12f, 0.26f, 0.405f, 0.536f, 0.68f, 0.84f, 1.0f };
	
	private const string giftingSpriteName = "UI_Journey_present02";
	
	private const string giftSpriteName = "UI_Journey_present03";
	
	private const string recieveButtonName = "UI_Main_greenbackground";
	
	private const string recievedButtonName = "UI_Main_greybackground";
	
	public GameObject backButton;
	
	public GameObject recieveButton;
	
	private UITweener[] giftAction;
	
	private UITweener[] actions;
	
	public Transform actionPart;
	
	public UILabel gameLevel;
	
	public UISprite roleSign;
	
	public UISprite goldSign;
	
	public UISprite dollarSign;
	
	public UILabel roleName;
	
	public UILabel goldNumLabel;
	
	public UILabel missionDiscribe;
	
	public UILabel giftName;
	
	public Transform selectBar;

	public List<GameObject> giftButton;
	
	public List<UISprite> giftedSign;
	
	public List<UISprite> giftingSign;
	
	public UIUpPanelManager upPanelManager;
	
	public UITweener hintAction1;

	public UITweener hintAction2;
	
	public UITweener hintAction3;
	
	public GiftWindowManger giftWindowManager;
	
	private StringBuilder str;

	private StringBuilder str2;

	/// <summary>
	/// Index of the selected gift and the one the claim button acts on; it starts at 0, so Start
	/// shows the first gift.
	/// </summary>
	private int curIndex;
	
	private UISprite recieveButtonSprite;

	private void Awake()
	{
		actions = actionPart.GetComponents<UITweener>();

		recieveButtonSprite = recieveButton.GetComponent<UISprite>(); 

		giftAction = new UITweener[giftButton.Count];

		for (int i = 0, length = giftButton.Count; i < length; i++)
		{
			// The gift buttons react on press-down, not on click, and giftAction is kept aligned
			// with giftButton by index.
			UIEventListener.Get(giftButton[i]).onPress = giftButtonClick;

			giftAction[i] = giftButton[i].GetComponent<UITweener>();
		}

		UIEventListener.GetPressSmall(backButton).onClick = backButtonClick;

		UIEventListener.GetPressSmall(recieveButton).onClick = recieveButtonClick;
		
		// y = 800 keeps the panel out of view until addShowAction moves it to the origin.
		transform.localPosition = new Vector3(0, 800, 0);
		
		str = new StringBuilder();

		str2 = new StringBuilder();
	}

	// Use this for initialization
	private void Start()
	{
		flushTaskHint();

		flushCurSelectReward(curIndex);
		
		int hasGetGiftIndex = 0;
		// Finds the highest index whose state is 0 or more. With states {1, 1, 0, -1, -1} that
		// index is 2 and the bar fills to 0.26; if no state qualifies the index stays 0 and the
		// bar is empty.
		for(int i = 0; i < Settings.journeyGiftState.Length; i++)
		{
			if(Settings.journeyGiftState[i] >= 0)
			{
				hasGetGiftIndex = i;
			}
		}

		if(hasGetGiftIndex < processSpriteLenth.Length)
		{
			ProcessSprite.fillAmount = processSpriteLenth[hasGetGiftIndex];
		}
		else
		{
			ProcessSprite.fillAmount = 1.0f;
		}
	}

	private void Update()
	{
	}

	//刷新某个按钮的状态
	private void flushTaskState(int id, int state)
	{
		// A state above 0 shows the received mark, 0 shows the gifting sprite with animation, and
		// below 0 shows the plain gift sprite without animation.
		if (state > 0)
		{
			giftedSign[id].enabled = true;

			giftingSign[id].enabled = false;
		}
		else if( state == 0)
		{
			giftedSign[id].enabled = false;

			giftingSign[id].enabled = true;

			giftingSign[id].spriteName = giftingSpriteName;
		}
		else
		{
			giftedSign[id].enabled = false;

			giftingSign[id].enabled = true;

			giftingSign[id].spriteName = giftSpriteName;
		}


		if (state == 0)
		{
			giftAction[id].ResetToBeginning();

			giftAction[id].enabled = true;
		}
		else
		{
			giftAction[id].enabled = false;

			// The scale is reset because stopping the tween can leave the button at a
			// mid-animation size.
			giftButton[id].transform.localScale = Vector3.one;
		}
	}

	//刷新成就进度
	private void flushTaskProcess()
	{
		if (Settings.journeyGiftState == null)
		{
			return;
		}

		// The loop runs over giftedSign, so journeyGiftState needs at least that many entries.
		for (int i = 0, length = giftedSign.Count; i < length; i++)
		{
			flushTaskState(i, Settings.journeyGiftState[i]);
		}
	}


	private void flushTaskHint()
	{
		if (isHint())
		{
			hintAction1.ResetToBeginning();

			hintAction1.enabled = true;

			hintAction2.ResetToBeginning();

			hintAction2.enabled = true;

			hintAction3.ResetToBeginning();

			hintAction3.enabled = true;
		}
		else
		{
			hintAction1.gameObject.transform.localScale = Vector3.one;

			hintAction2.gameObject.transform.localScale = Vector3.one;

			hintAction3.gameObject.transform.localScale = Vector3.one;

			hintAction1.enabled = false;

			hintAction2.enabled = false;

			hintAction3.enabled = false;
		}
	}

	private bool isHint()
	{
		for (int i = 0; i < Settings.journeyGiftState.Length; i++)
		{
			// The hint plays whenever any gift is waiting to be claimed (state 0).
			if (Settings.journeyGiftState[i] == 0)
			{
				return true;
			}
		}
		return false;
	}

	private void flushCurSelectReward(int id)
	{
		Vector3 selectBarPos = selectBar.localPosition;

		selectBarPos.x = giftButton[id].transform.localPosition.x;

		selectBar.localPosition = selectBarPos;
		
		flushCurButton(id);
		
		// levelNeed is a flat level index split into a map and a level. With eachLevelCnt 10,
		// levelNeed 17 gives map 1 and level 7, shown one-based as "2-8".
		int mapIndex = AttributionInfo.journeyGiftData[id].levelNeed / GameDefine.eachLevelCnt;

		int levelIndex = AttributionInfo.journeyGiftData[id].levelNeed % GameDefine.eachLevelCnt;

		str.Length = 0;

		str.Append(mapIndex + 1);

		str.Append('-');

		str.Append(levelIndex + 1);
		
		gameLevel.text = str.ToString();

		str2.Length = 0;

		str2.Append("Finished level ");

        // str is copied into str2 here, before the gold branch reuses str for the amount.
        str2.Append(str.ToString());

		str2.Append(" and  you will get ");

		// For boards and roles, gift is one-based, so subtracting 1 gives the sprite and attribute
		// index; the gold and dollar branches use gift as an amount and ignore giftIndex.
		int giftIndex = AttributionInfo.journeyGiftData[id].gift - 1;

		if (AttributionInfo.journeyGiftData[id].giftKind == GiftKind.board)
		{
			roleSign.enabled = true;
			
			goldSign.enabled = false;
			
			dollarSign.enabled = false;

			goldNumLabel.enabled = false;

			roleName.enabled = false;

			str2.Append("an  unusual board!");

			roleSign.spriteName = GameDefine.boardSprieName[giftIndex];

			roleSign.MakePixelPerfect();
		}
		else if (AttributionInfo.journeyGiftData[id].giftKind == GiftKind.role)
		{
			roleSign.enabled = true;

			goldSign.enabled = false;

			dollarSign.enabled = false;

			goldNumLabel.enabled = false;

			roleName.enabled = true;

			roleName.text = AttributionInfo.playerAttribution[giftIndex].name;

			str2.Append("an  unusual charactor!");

			roleSign.spriteName = GameDefine.charactorSprieName[giftIndex];

			roleSign.MakePixelPerfect();
		}
		else if (AttributionInfo.journeyGiftData[id].giftKind == GiftKind.gold)
		{
			goldNumLabel.enabled = true;

			roleName.enabled = false;

			roleSign.enabled = false;

			goldSign.enabled = true;

			dollarSign.enabled = false;

			str.Length = 0;
			
			str.Append(AttributionInfo.journeyGiftData[id].gift);
			
			goldNumLabel.text = str.ToString();

			str2.Append("many Gold!");
		}
		else
		{
			goldNumLabel.enabled = true;

			roleName.enabled = false;

			roleSign.enabled = false;

			goldSign.enabled = false;

			dollarSign.enabled = true;
		
			goldNumLabel.text = ZHelp.getNumFormat(str, AttributionInfo.journeyGiftData[id].gift);

			str2.Append("many dollar!");
		}

		missionDiscribe.text = str2.ToString();


	}

	private void flushCurButton(int id)
	{
		if(Settings.journeyGiftState[id] == 0)
		{
			recieveButtonSprite.spriteName = recieveButtonName;
		}
		else
		{
			recieveButtonSprite.spriteName = recievedButtonName;
		}
	}

	private void flushLabel(int level)
	{
		str.Length = 0;
	}

	public void addHideAction(bool isShowCamera = true)
	{
		if (isShowCamera)
		{
			GameState.Instance.removeScreenKind(ScreenKind.StepRewardScreen);
		}
		// Tween group 1 holds the hide animation and group 0 the show animation, and both are
		// played through showAction.
		showAction(1);

		transform.localPosition = new Vector3(0, 800, 0);
	}

	public void addShowAction()
	{
		GameState.Instance.addScreenKind(ScreenKind.StepRewardScreen);
		showAction(0);

		transform.localPosition = Vector3.zero;
		
		flushTaskProcess();
	}

	private void showAction(int groupIndex)
	{
		for (int i = 0, length = actions.Length; i < length; i++)
		{
			if (actions[i].tweenGroup == groupIndex)
			{
				// Each matching tweener is rewound before it is enabled, so it replays from the
				// start even if it already ran.
				actions[i].ResetToBeginning();

				actions[i].enabled = true;
			}
		}
	}
	
	private void backButtonClick(GameObject root)
	{
		// addHideAction removes StepRewardScreen from GameState first, so showCurScreen chooses
		// its manager from the kind GameState reports after that removal.
		addHideAction();
		
		upPanelManager.showCurScreen();
	}
	
	private void giftButtonClick(GameObject root, bool isPress)
	{
		if(isPress)
		{
			int id = 0;

			// The gift number is the last character of the button's name, so "Gift3" selects index
			// 2. If that character is not a digit, TryParse leaves id at 0 and the first gift is
			// selected.
			if (int.TryParse(root.name.Substring(root.name.Length - 1, 1), out id))
			{
				id--;
			}
			
			curIndex = id;
			
			flushCurSelectReward(id);
		}
	}
	
	private void recieveButtonClick(GameObject root)
	{
		// Only a state of 0 can be claimed: claimed gifts (above 0) and unreached gifts (below 0)
		// ignore the button.
		if(Settings.journeyGiftState[curIndex] == 0)
		{
			// gift is 1-based for boards and riders, the amount itself for gold and dollars.
			if (Settings.addGift(AttributionInfo.journeyGiftData[curIndex].giftKind, AttributionInfo.journeyGiftData[curIndex].gift - (AttributionInfo.journeyGiftData[curIndex].giftKind < GiftKind.gold ? 1 : 0)))
			{
				giftWindowManager.addShowAction(AttributionInfo.journeyGiftData[curIndex].giftKind, AttributionInfo.journeyGiftData[curIndex].gift - 1);
			}
			else
			{
				giftWindowManager.addShowAction(AttributionInfo.journeyGiftData[curIndex].giftKind, AttributionInfo.journeyGiftData[curIndex].gift - 1);
			}
			
			// The state is set before the refreshes, so flushTaskHint and flushCurButton already
			// see the gift as claimed.
			Settings.journeyGiftState[curIndex] = 1;
			
			flushTaskHint();
			
			flushCurButton(curIndex);
			
			flushTaskState(curIndex, 1);			
		}
	}
}
