/*
 * Runs the strip of recent action icons and the rating popup shown after a jump. Three
 * ActSignActionManager slots are used in rotation: each new action goes into the next slot and the
 * other two slide left. actionCnt counts the actions and later picks good, great or extreme.
 * showActionSuccedUI and the parameterless addActionPerformance each fire once until initLock
 * clears their lock; init restarts the count and the rotation.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ActionShowGroupManager : MonoBehaviour
{
	
	public bool isShow;
	/// <summary>
	/// Needs at least three entries, since slots are chosen modulo 3.
	/// </summary>
	public List<ActSignActionManager> actionGroup;

	int curIndex = 0;

	int actionCnt = 0;

	public UISprite actionPerformance;

    private TweenScale performShowAction;
    private TweenAlpha performHideAction;
    private TweenAlpha groupHideAction;

	private bool isLock = false;

	private bool isLockSignShow = false;

	string[] performanceName = { "UI_Game_good jump", "UI_Game_great jump", "UI_Game_extreme jump"};

	int leftIndex = -1; 
	int midIndex = -1;
	int rightIndex = -1;

	ActionKind curSuccessActionKind = ActionKind.NULL;

	// Use this for initialization
	void Start ()
	{
        //显示评价动作
        performShowAction = actionPerformance.GetComponent<TweenScale>();
        performHideAction = actionPerformance.GetComponent<TweenAlpha>();
        groupHideAction = GetComponent<TweenAlpha>();
        
		actionPerformance.alpha = 0;
	}

	// Update is called once per frame
	void Update () 
	{

	}
    
	public void init()
	{
		actionCnt = 0;
		curIndex = 0;
        leftIndex = -1;
        midIndex = -1;
        rightIndex = -1;
	}

	public void initLock()
	{
		isLock = false;
        isLockSignShow = false;
	}

	public void addActionPerformance()
	{
		if (isLock)
			return;
		
		isLock = true;
		addActionPerformance(actionCnt);
	}

	public void addActionPerformance(int actLevel) {
		if (actLevel <= 0)
			return;
		
		// Example: one action gives good, two give great, and three or more give extreme.
		actLevel = Mathf.Min (actLevel - 1, 2);
		actionPerformance.spriteName = performanceName [actLevel];
		actionPerformance.MakePixelPerfect ();

		actionPerformance.alpha = 1.0f;

		performShowAction.ResetToBeginning();
		performShowAction.enabled = true;
		performHideAction.ResetToBeginning();
		performHideAction.enabled = true;
	}

	public void setSuccessActionUI(ActionKind actKind)
	{
		curSuccessActionKind = actKind;
	}

	public void showActionSuccedUI(bool isHasSound)
	{
		if (isLockSignShow)
			return;
		
		isLockSignShow = true;
		if (curSuccessActionKind != ActionKind.NULL)
		{
			addShowAction(curSuccessActionKind);

			if (isHasSound)
				AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_success);
		}
	}

	public void addShowAction(ActionKind actKind) {
        if (groupHideAction != null)
        {
            groupHideAction.ResetToBeginning();
        }

		actionCnt++;

        int currentActionIndex = findCurNeedActionIndex();
        actionGroup[currentActionIndex].setActionKind(actKind);
        actionGroup[currentActionIndex].playShowAction();

		if (midIndex != -1)
		{
            actionGroup[midIndex].playMoveAction();
		}

		if (rightIndex != -1)
		{
            actionGroup[rightIndex].playMoveAction();
		}
	}

	/// <summary>
	/// Example: after init the first call shows slot 0 and moves slots 1 and 2; the next shows slot
	/// 1 and moves 2 and 0. The newest icon therefore starts at the origin while older ones shift
	/// left.
	/// </summary>
	int findCurNeedActionIndex() {
        leftIndex = curIndex;
        midIndex = (curIndex + 1) % 3;
        rightIndex = (curIndex + 2) % 3;
        curIndex = (curIndex + 1) % 3;
        return leftIndex;
	}
}
