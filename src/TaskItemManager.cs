/*
 * Shows one task, a short sequence of presses of kind 0 or 1, and checks the player's input
 * against it. flushTask picks a task kind by weighted chance, sets the score, builds actionList
 * through flushActionList and draws the press icons. setCurActPress takes one press at a time; a
 * wrong press or wrong water state locks the task as failed until waterInInit resets progress.
 * addTaskFinishedAction plays the score tweens, and the first tween's onFinished adds the score to
 * pointMananger and plays the hide tween. Update replays the shine tweens every deltaTime seconds,
 * and addShowAction and setCurActPress both shift that timer through curTime.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskItemManager : MonoBehaviour
{
	const string pressAName = "UI_Game_a 1";
	const string pressBName = "UI_Game_b 1";

	const string taskFinishedStr = "UI_Action_level"; 
	const string taskProcessingStr = "UI_Game_mission_unfinishICON";

	const string taskBgFinishedStr = "UI_Game_blueline"; 
	const string taskBgProcessingStr = "UI_Game_black";

	const string task1Str = "DO SHUNTS IN THE AIR";
	const string task2Str = "DO SHUNTS IN THE WATER";
	/// <summary>
	/// Task kind 3 is the underwater kind. It uses the water label, asks for 2 presses and accepts
	/// presses only under water.
	/// </summary>
	const int UNDERWATERSTATE = 3;

	public UISprite[] actionSigns;

	public UISprite[] plusSigns;

	public UILabel taskStr;
	public UILabel taskStr_Water;
	public UILabel taskScore;

	public UISprite taksFinishedSign;

	public UISprite taskBgSign;

	public PointMananger pointMananger;

	private int[] actionList;
	private int actionNum;

	private bool isRightAction = true;

	private bool isActionFinished = false;

	private int curActStep;

	private Transform m_transform;

	private System.Text.StringBuilder str;

	private UITweener[] taskScoreActions;

	private TweenScale hideAction;
	private TweenPosition showAction;

	public float deltaTime = 10;
	
	public Transform shineLine;
	private float curTime = 0;

	private int score = 100;

	void Awake()
	{
		// Room for at most three presses, matching the three icons drawn by setShowActionNumbers.
		actionList = new int[3];
		m_transform = transform;
		str = new System.Text.StringBuilder();

		taskScoreActions = taskScore.GetComponents<UITweener>();

		hideAction = m_transform.GetComponent<TweenScale>();
		showAction = m_transform.GetComponent<TweenPosition>();
		showAction.ResetToBeginning();

		tmpList = new List<int>();
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		curTime += Time.deltaTime;
		if (curTime >= deltaTime)
		{
			curTime -= deltaTime;
			addShineAction();
		}
	}

	int randomActionKind()
	{
		NormalModelData normalModelData = GameState.Instance.getGameData();
		// Example: probabilities 40, 30, 20 and 10 with rand 75 give running totals 40, 70 and 90,
		// so kind 2 is chosen. If the four sum to less than 100, a high roll falls through to kind
		// 3.
		int rand = UnityEngine.Random.Range(0, 100);
		int kind = 0;
		int per = normalModelData.task1Probability;
		if (rand < per)
		{
			return kind;
		}
		kind++;

		per += normalModelData.task2Probability;
		if (rand < per)
		{
			return kind;
		}
		kind++;

		per += normalModelData.task3Probability;
		if (rand < per)
		{
			return kind;
		}
		kind++;
		
		per += normalModelData.task4Probability;
		if (rand < per)
		{
			return kind;
		}

		return kind;
	}

	public bool isTest;
	private int task;

	private List<int> tmpList;
	
	public void flushTask()
	{
		flushTask(randomActionKind());
	}
	
	private void flushTask(int taskKind)
	{
		task = taskKind;
		// Score is the base taskScore times this kind's scale, truncated to an int.
		score = (int)(GameDefine.taskScoreScale[task] * GameState.Instance.getGameData().taskScore);

		isActionFinished = false;

		curActStep = 0;
		isRightAction = true;

		// Kind k asks for k+1 presses, so kinds 0 to 2 give 1 to 3 presses. For kind 3, num is 4
		// but flushActionList cuts actionNum to 2.
		int num = taskKind + 1;
		flushActionList(num, task == UNDERWATERSTATE);
		setShowActionNumbers(actionNum);

		setTaskValue();
	}
	public void waterInInit()
	{
		// Resets progress but keeps actionList, so the same sequence can be tried again.
		curActStep = 0;
		isRightAction = true;
		isActionFinished = false;
		for (int i = 0; i < actionSigns.Length; i++)
		{
			actionSigns[i].color = Color.white;
		}
	}

	public bool setCurActPress(int a, bool isUnderWater)
	{
		if (!isRightAction)
		{
			return false;
		}

		// Once every press is in, further presses change nothing and only repeat the current
		// result.
		if (isActionFinished)
		{
			return isRightAction;
		}

		// A press counts only if it matches the expected kind and the water state fits the task:
		// under water for kind 3, out of water for every other kind.
		if (actionList[curActStep] == a && (isUnderWater && task == UNDERWATERSTATE || (!isUnderWater && task != UNDERWATERSTATE)))
		{
			actionSigns[curActStep].color = Color.green;
		}
		else
		{
			isRightAction = false;
		}

		curActStep++;

		if (curActStep == actionNum)
		{
			isActionFinished = true;
			// Zeroing curTime pushes the next shine a full deltaTime away.
			curTime = 0;
		}

		return isRightAction;
	}

	bool IsActionFinished()
	{
		return isActionFinished;
	}

	public bool isTaskSucceed()
	{
		return isRightAction && isActionFinished;
	}

	bool flushActionList(int num, bool isUnderWater)
	{
		// Returns false when the player owns none of the actions in the range; begIndex is then
		// decoded as the sequence.
		bool result = true;
		actionNum = num;
		if (isUnderWater)
		{
			actionNum = 2;
		}
		int begIndex = 0;
		int endIndex = 0;
		// Sequences are numbered by length: length 1 uses ids 0 to 1, length 2 uses ids 2 to 5,
		// and length 3 uses ids 6 to 13. The end id is capped at ABCtrlUtil.ActionTotleCnt.
		for (int i = 1; i < num; i++)
		{
			begIndex += 1 << i;
		}
		endIndex = begIndex + (1 << num);
		endIndex = Mathf.Min(endIndex, ABCtrlUtil.ActionTotleCnt);

		tmpList.Clear();
		
		for (int i = begIndex; i < endIndex; i++)
		{
			if (Settings.isHasAction(i))
			{
				tmpList.Add(i);
			}
		}
		
		int index = begIndex;
		if (tmpList.Count != 0)
		{
			index = tmpList[UnityEngine.Random.Range(0, tmpList.Count)];
		}
		else
		{
			result = false;
		}
		int rand = index - begIndex;

		// The offset is read as actionNum bits, highest bit first, and each bit becomes one press.
		// Example: num 3 and index 11 give offset 5, binary 101, so the presses are 1, 0, 1.
		for (int i = 0; i < actionNum; i++)
		{
			int temp = 1 << (actionNum - i - 1);
			if (rand < temp)
			{
				actionList[i] = 0;
			}
			else
			{
				actionList[i] = 1;
			}
			rand -= temp * actionList[i];
		}
		return result;
	}

	void setShowActionNumbers(int cnt)
	{
		// There are three icons and two plus signs. The first cnt icons are shown, with cnt-1 plus
		// signs between them.
		for (int i = 0; i < 3; i++)
		{
			if (i < cnt)
			{
				actionSigns[i].enabled = true;
				if (actionList[i] == 0)
				{
					actionSigns[i].spriteName = pressAName;
				}
				else
				{
					actionSigns[i].spriteName = pressBName;
				}
				actionSigns[i].MakePixelPerfect();
			}
			else
			{
				actionSigns[i].enabled = false;
			}
		}
		int plusCnt = cnt - 1;
		for (int i = 0; i < 2; i++)
		{
			if (i < plusCnt)
			{
				plusSigns[i].enabled = true;
			}
			else
			{
				plusSigns[i].enabled = false;
			}
		}
	}

	public void setTaskValue()
	{
		if (task == UNDERWATERSTATE)
		{
			taskStr.alpha = 0;
			taskStr_Water.alpha = 1;
		}
		else
		{
			taskStr.alpha = 1;
			taskStr_Water.alpha = 0;
		}
		setTaskStart();
		m_transform.localScale = Vector3.one;
	}

	public void setTaskStart()
	{
		taksFinishedSign.spriteName = taskProcessingStr;
		taskBgSign.spriteName = taskBgProcessingStr;
	}

	

	public void addTaskFinishedAction()
	{
		setTaskScoreStart();
		setTaskFinished();

		// EventDelegate.Set replaces the earlier onFinished handlers, so repeated finishes do not
		// stack callbacks.
		EventDelegate.Set(taskScoreActions[0].onFinished, setTaskFinishedForActionFinished);
	}

	void setTaskScoreStart()
	{
		str.Length = 0;
		str.Append('+');
		str.Append(score);
		taskScore.text = str.ToString();
		for (int i = 0; i < taskScoreActions.Length; i++)
		{
			taskScoreActions[i].ResetToBeginning();
			taskScoreActions[i].enabled = true;
		}
	}

	public void setTaskFinished()
	{
		taksFinishedSign.spriteName = taskFinishedStr;
		taskBgSign.spriteName = taskBgFinishedStr;
	}

	public void setTaskFinishedForActionFinished()
	{
		// The score reaches pointMananger only after the first score tween ends, not at the moment
		// the task succeeds.
		pointMananger.addScore(score);
		addHideAction();
	}

	void addHideAction()
	{
		hideAction.ResetToBeginning();
		hideAction.enabled = true;
	}

	public void addShowAction(float delayTime)
	{
		// With deltaTime 10, curTime 25 plus the delay makes the next two Update calls each replay
		// the shine, after which curTime holds 5 plus the delay.
		curTime = 25 + delayTime;
		showAction.delay = delayTime;
		showAction.ResetToBeginning();
		showAction.enabled = true;
	}

	public void addShineAction()
	{
		UITweener[] tweeners = shineLine.GetComponents<UITweener>();
		for (int i = 0; i < tweeners.Length; i++)
		{
			tweeners[i].ResetToBeginning();
			tweeners[i].enabled = true;
		}
	}
	
	public void setTaskValueForActionFinished()
	{
		// Rolls a new task and slides it in after 0.2 seconds.
		flushTask();
		addShowAction(0.2f);
	}
}
