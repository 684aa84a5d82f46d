/*
 * Passes game events to every TaskItemManager in taskItems and counts the tasks credited as
 * finished. Start rolls a task for each item. addTaskStart slides the items in with staggered
 * 0.2-second delays, setButtonPress forwards each press, and calcTaskFinished credits at most one
 * succeeded item per call before resetting progress on all items. All three return early while
 * TutorManager reports tutor step 1. updateTutor shows tutorial 13 once the slide-in delay has
 * passed.
 */
using UnityEngine;

public class TaskManager : MonoBehaviour
{
	public TaskItemManager[] taskItems;
	
	private int curTaskFinishedCnt = 0;

	public UISprite TutorSprite;
	
	void Awake()
	{
		
	}

	void Start ()
	{
		init();
	}

	void init()
	{
		for (int i = 0; i < taskItems.Length; i++)
		{
			taskItems[i].flushTask();
		}
		curTaskFinishedCnt = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		updateTutor();
	}

	private bool isShowTutor = false;
	private float curTime = 0;
	private float deltaTime = 1f;
	
	void updateTutor()
	{
		if (!isShowTutor)
		{
			return;
		}

		// curTime holds the moment addTaskStart armed the hint; it is not a running timer.
		if (Time.time - curTime > deltaTime)
		{
			if (TutorManager.Instance.isNeedShowTutor(13))
			{
				TutorManager.Instance.addShowHintTutor(transform.parent, transform, true);
					
				// The description sits 25 units above the top of TutorSprite: this object's local
				// y plus the sprite's local y plus half the sprite's height.
				float height = transform.localPosition.y + TutorSprite.transform.localPosition.y + TutorSprite.height / 2 + 25;
				TutorManager.Instance.addShowDiscribeTutor("Get more scores by making the stunts in the taskbar", new Vector3(0, height, 0));
			
				TutorSprite.enabled = true;
			}
			// The hint stays armed until tutorial 13 stops showing. Then the sprite is hidden and
			// polling stops.
			if (TutorSprite.enabled)
			{
				if (!TutorManager.Instance.isCurTutorStepShowing(13))
				{
					TutorSprite.enabled = false;
					isShowTutor = false;
				}
			}
		}
	}

	public void setButtonPress(int a, bool isUnderWater)
	{
		if (TutorManager.Instance.isTutorStep1())
		{
			return;
		}
		for (int i = 0; i < taskItems.Length; i++)
		{
			taskItems[i].setCurActPress(a,isUnderWater);
		}
	}

	public void addTaskStart()
	{
		if (TutorManager.Instance.isTutorStep1())
		{
			return;
		}
		for (int i = 0; i < taskItems.Length; i++)
		{
			taskItems[i].addShowAction(i * 0.2f);
		}

		if (TutorManager.Instance.isCurTutorStepShowing(12))
		{
			TutorManager.Instance.finishedTutorClicked();
		}
	
		if (TutorManager.Instance.isNeedShowTutor(13))
		{
			isShowTutor = true;
			curTime = Time.time;
				
			// Example: with 3 items the last one starts sliding after 0.4 seconds, so the hint
			// waits 0.9 seconds.
			deltaTime = (taskItems.Length - 1) * 0.2f + 0.5f;
		}
	}
	
	
	public void calcTaskFinished(bool isHasAction = true)
	{
		if (TutorManager.Instance.isTutorStep1())
		{
			return;
		}
		bool flag = false;
		for (int i = 0; i < taskItems.Length; i++)
		{
			// flag limits credit to the first succeeded item. Passing isHasAction false credits no
			// item but still resets every one.
			if (isHasAction && !flag && taskItems[i].isTaskSucceed())
			{
				flag = true;
				// Adds 1 to achieve value 5 for each credited task.
				Settings.addAchieveValue(5, 1);
				taskItems[i].addTaskFinishedAction();
				curTaskFinishedCnt++;
			}
			taskItems[i].waterInInit();
		}
	}

	public int TaskFinishedCnt
	{
		get
		{
			return curTaskFinishedCnt;
		}
	}

	public void setTaskValueForActionFinished()
	{
	}
}
