/*
 * Drives the level-selection panel for six big levels. Awake fills fixed tables of camera targets
 * and of button and arrow placements per big level, and binds every small-level button to
 * smallLevelGroupClick. initLevelUI labels the buttons, sets each one's passed, current or locked
 * sign from Settings.curUnlockLevel, and chooses a default small level. setLevelSelect stores the
 * mission id, moves the selection marker and refreshes the detail labels. addShowAction and
 * addHideAction move the camera and the panel. The str builder is created in Start and reused by
 * every label formatter, so formatting must not run before Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

// 关卡选择界面
public class UILevelShowManager : MonoBehaviour
{
    public UILabel levelLabel;								// 第几大关
    public UILabel placeNameLabel;							// 地点名字
    public UILabel aimScoreLabel;							// 目标分数
	public UILabel timeLabel;								// 游戏时长
	public UILabel goldLabel;								// 第一次通关奖励
	public UILabel dollarLabel;								// 基础奖励
	public UISprite goldGroup;
	public UISprite firstPassGroup;

	public UITweener leftShowAction;						// 左边动画
	public UITweener rightShowAction;						// 右边动画
	public Transform leftGroup;
	private UITweener []baseScoreShowAction;
	
	////////////////////////////////////////////////////
	
	public List<UILabel> samllLevel;						// 小关标记
	public List<UISprite> passedSign;						// 每小关通关标记
	public List<UISprite> passingSign;						// 每小关正在通关标记
	public List<UISprite> passSign;							// 每小关没有通关标记
	public UISprite selectSign;								// 小关选中标记
	public List<Transform> smallLevelGroup;					// 每小关按钮
	public List<Transform> directSign;						// 方向指示

	private Transform m_transform;
	private StringBuilder str;
	private int selectBigLevel;								// 选中的大关
	
	Vector3 fromPos = new Vector3(0.65f, 2.013f, 1.47f);	// 切换动画使用的初始角度
	public Transform cameraRotation;						// 关卡信息界面的照相机
	private TweenPosition[] tweenActions;					// 照相机动画
	private TweenPosition tweenAction;						// 照相机动画
	private int curPageIndex;								// 当前大关
	private Vector3 [,]directPos;
	private Vector3 [,]directAngle;
	private Vector3 [,]directScale;
	private Vector3 [,]smallLevelGroupPos;					// 每个关卡状态的位置移动
	private Vector3 [] cameraAims;							// 照相机目标角度


	
	void Awake()
	{
		tweenActions = cameraRotation.GetComponents<TweenPosition>();
		for(int i = 0, len = tweenActions.Length; i < len; ++i)
		{
			// If several TweenPosition components share group 10, the last one wins; if none do,
			// tweenAction stays null.
			if(tweenActions[i].tweenGroup == 10)
			{
				tweenAction = tweenActions[i];
			}
		}

		// Indexed by page (big level); addShowAction reads cameraAims[pageIndex], so pageIndex
		// must be 0 to 5.
		cameraAims = new Vector3[6];
		cameraAims[0] = new Vector3(0.67f, 1.93f, 1.65f);
		cameraAims[1] = new Vector3(0.65f, 2.1f, 1.65f);
		cameraAims[2] = new Vector3(0.73f, 2.09f, 1.7f);
		cameraAims[3] = new Vector3(0.92f, 2.02f, 1.55f);
		cameraAims[4] = new Vector3(1.18f, 1.9f, 1.31f);
		cameraAims[5] = new Vector3(1.227f, 2.1f, 1.4f);

		// Row is the big level and column is the small-level button; addShowAction reads
		// [curPageIndex, i] for every entry of smallLevelGroup, so that list may hold at most 5
		// buttons.
		smallLevelGroupPos = new Vector3[6,5];
		smallLevelGroupPos[0,0] = new Vector3(-39.50995f,0.5199966f,0);
		smallLevelGroupPos[0,1] = new Vector3(25.37f,-66.3f,0);
		smallLevelGroupPos[0,2] = new Vector3(179.7f,-58.5f,0);
		smallLevelGroupPos[0,3] = new Vector3(58.3f,-202.9f,0);
		smallLevelGroupPos[0,4] = new Vector3(185.6f,-258f,0);


		smallLevelGroupPos[1,0] = new Vector3(-34.57f,0.5f,0);
		smallLevelGroupPos[1,1] = new Vector3(38.85f,-6.5f,0);
		smallLevelGroupPos[1,2] = new Vector3(172.77f,-26f,0);
		smallLevelGroupPos[1,3] = new Vector3(166.8f,-175.3f,0);
		smallLevelGroupPos[1,4] = new Vector3(238.1f,-287.1f,0);


		smallLevelGroupPos[2,0] = new Vector3(64.7f,12.1f,0);
		smallLevelGroupPos[2,1] = new Vector3(104.2f,-74.2f,0);
		smallLevelGroupPos[2,2] = new Vector3(228.8f,-24f,0);
		smallLevelGroupPos[2,3] = new Vector3(83.3f,-176.42f,0);
		smallLevelGroupPos[2,4] = new Vector3(226.9f,-226.1f,0);



		smallLevelGroupPos[3,0] = new Vector3(-23f,12.1f,0);
		smallLevelGroupPos[3,1] = new Vector3(46.4f,-55.9f,0);
		smallLevelGroupPos[3,2] = new Vector3(199.9f,-24f,0);
		smallLevelGroupPos[3,3] = new Vector3(166.8f,-213.1f,0);
		smallLevelGroupPos[3,4] = new Vector3(277.5f,-156.4f,0);



		smallLevelGroupPos[4,0] = new Vector3(-33.16f,-51.5f,0);
		smallLevelGroupPos[4,1] = new Vector3(55f,-55.9f,0);
		smallLevelGroupPos[4,2] = new Vector3(120.4f,-216.2f,0);
		smallLevelGroupPos[4,3] = new Vector3(221f,-81.1f,0);
		smallLevelGroupPos[4,4] = new Vector3(274f,-200.6f,0);




		smallLevelGroupPos[5,0] = new Vector3(83.4f,30.2f,0);
		smallLevelGroupPos[5,1] = new Vector3(188.7f,12.2f,0);
		smallLevelGroupPos[5,2] = new Vector3(159f,-130.8f,0);
		smallLevelGroupPos[5,3] = new Vector3(-2.2f,-252.5f,0);
		smallLevelGroupPos[5,4] = new Vector3(120.9f,-289.9f,0);





		// Placements for the directSign arrows, four per big level, read as [curPageIndex, i];
		// directSign may hold at most 4 entries.
		directPos = new Vector3[6,4];
		directPos[0,0] = new Vector3(-12.88f,-61.8f,0);
		directPos[0,1] = new Vector3(106.83f,-93.46f,0);
		directPos[0,2] = new Vector3(125.88f,-151.1f,0);
		directPos[0,3] = new Vector3(118.6f,-255.7f,0);




		directPos[1,0] = new Vector3(-2.1f,-28.5f,0);
		directPos[1,1] = new Vector3(100.5f,-41.8f,0);
		directPos[1,2] = new Vector3(192.3f,-115.8f,0);
		directPos[1,3] = new Vector3(192.2f,-255.7f,0);




		directPos[2,0] = new Vector3(74f,-49.2f,0);
		directPos[2,1] = new Vector3(161.7f,-78f,0);
		directPos[2,2] = new Vector3(164.9f,-135.8f,0);
		directPos[2,3] = new Vector3(162.2f,-231.7f,0);



		directPos[3,0] = new Vector3(6.9f,-48.9f,0);
		directPos[3,1] = new Vector3(125.3f,-69.2f,0);
		directPos[3,2] = new Vector3(204.5f,-127.5f,0);
		directPos[3,3] = new Vector3(223f,-212.1f,0);



		directPos[4,0] = new Vector3(13.3f,-79.79f,0);
		directPos[4,1] = new Vector3(80.6f,-154.1f,0);
		directPos[4,2] = new Vector3(171.4f,-173.1f,0);
		directPos[4,3] = new Vector3(241.4f,-168.2f,0);



		directPos[5,0] = new Vector3(128.3f,2.1f,0);
		directPos[5,1] = new Vector3(195.2f,-78.9f,0);
		directPos[5,2] = new Vector3(79.1f,-204.7f,0);
		directPos[5,3] = new Vector3(50.8f,-300.1f,0);


		// Rotations paired one to one with directPos; a y of 180 flips the arrow sprite.
		directAngle = new Vector3[6,4];
		directAngle[0,0] = new Vector3(0,180,355.1f);
		directAngle[0,1] = new Vector3(0,0,59.82f);
		directAngle[0,2] = new Vector3(0,0,0);
		directAngle[0,3] = new Vector3(0,180,327.93f);


		
		directAngle[1,0]  = new Vector3(0,180,312.8f);
		directAngle[1,1]  = new Vector3(0,0,46.8f);
		directAngle[1,2]  = new Vector3(0,0,37.59999f);
		directAngle[1,3]  = new Vector3(0,180,2.2f);
		

		
		directAngle[2,0]  = new Vector3(0,180,15.7f);
		directAngle[2,1]  = new Vector3(0,0,75.6f);
		directAngle[2,2]  = new Vector3(0,0,356.6799f);
		directAngle[2,3]  = new Vector3(0,180,327.7f);
		

		
		directAngle[3,0]  = new Vector3(0,180,355.0999f);
		directAngle[3,1]  = new Vector3(0,0,62.7f);
		directAngle[3,2]  = new Vector3(0,0,28.2f);
		directAngle[3,3]  = new Vector3(0,180,276.6f);
		

		
		directAngle[4,0]  = new Vector3(0,180,313.5999f);
		directAngle[4,1]  = new Vector3(0,0,339.9998f);
		directAngle[4,2]  = new Vector3(0,180,249.6f);
		directAngle[4,3]  = new Vector3(0,180,20.5f);
		

		
		directAngle[5,0]  = new Vector3(0,0,118.7f);
		directAngle[5,1]  = new Vector3(0,180,332.3998f);
		directAngle[5,2]  = new Vector3(0,180,88.59998f);
		directAngle[5,3]  = new Vector3(0,180,318.9f);

		for (int i = 0, len = smallLevelGroup.Count; i < len; ++i)
		{
			// The handler is assigned rather than added, so it replaces any earlier onClick on
			// these buttons.
			UIEventListener.GetPressSmall(smallLevelGroup[i].gameObject).onClick = smallLevelGroupClick;
		}
		// Every tweener on leftGroup; showAction starts group 0 of them on show and group 1 on
		// hide.
		baseScoreShowAction = leftGroup.GetComponents<UITweener>();
	}
	
	// Use this for initialization
	void Start () 
	{
        m_transform = transform;
        str = new StringBuilder();
    }
	
	// Update is called once per frame
	void Update ()
    {
    }
	
	// 出现动画
	public void addShowAction(int pageIndex, bool isShowCamera = true)
	{
		// Remembered so that addHideAction tweens the camera back from the same target and the
		// layout tables use the same row.
		curPageIndex = pageIndex;
		if(isShowCamera)
		{
			// Restarting after setting from and to makes the camera play from fromPos to this
			// page's target every time, even if a previous tween was midway.
			tweenAction.from = fromPos;
			tweenAction.to = cameraAims[pageIndex];
			tweenAction.ResetToBeginning();
			tweenAction.enabled = true;

			showAction(baseScoreShowAction, 0);
			// 基础分数动画需要延时
			leftShowAction.delay = 1;
		}
		else
		{
			// Without the camera move the left panel has nothing to wait for, so it plays at once.
			leftShowAction.delay = 0;
		}
		leftShowAction.ResetToBeginning();
        leftShowAction.enabled = true;
		
		rightShowAction.ResetToBeginning();
		rightShowAction.enabled = true;
		
		// Brings the panel on screen; addHideAction parks it at y 800.
		m_transform.localPosition = new Vector3(0, 0, 0);
		
		for (int i = 0, len = smallLevelGroup.Count; i < len; ++i)
		{
			smallLevelGroup[i].localPosition = smallLevelGroupPos[curPageIndex, i];
		}
		for (int i = 0, len = directSign.Count; i < len; ++i)
		{
			directSign[i].localPosition = directPos[curPageIndex, i];
			directSign[i].localEulerAngles = directAngle[curPageIndex, i];
		}
    }
	
	/// <summary>
	/// Starts every tweener in the array whose tweenGroup equals index, and leaves the others
	/// untouched.
	/// </summary>
	void showAction(UITweener []actions, int index)
	{
		for(int i = 0, len = actions.Length; i < len; ++i)
		{
			if(actions[i].tweenGroup == index)
			{
                actions[i].enabled = true;
                actions[i].ResetToBeginning();
            }
		}
	}
	
	// 消失动画
	public void addHideAction(bool showCamera = true)
	{
		// Plays the camera tween in reverse, from the page target back to fromPos.
		if(showCamera)
		{
			tweenAction.from = cameraAims[curPageIndex];
			tweenAction.to = fromPos;
			tweenAction.ResetToBeginning();
			tweenAction.enabled = true;
			
			showAction(baseScoreShowAction, 1);
		}

		// The panel moves off screen whether or not the camera is animated.
		m_transform.localPosition = new Vector3(0, 800, 0);
	}
	
	/// <summary>
	/// level is a global mission index (big level times eachLevelCnt plus small level), used
	/// directly to index AttributionInfo.normalModelData.
	/// </summary>
	public void flushLevelInfo(int level)
	{
		setLevelLabel(level);
		setPlaceName(level);
		NormalModelData tmpData = AttributionInfo.normalModelData[level];
		
		aimScoreLabel.text = ZHelp.getNumFormat(str, tmpData.aimScore);
		timeLabel.text = ZHelp.getTimeFormat(str, tmpData.gameTime);
		
		goldLabel.text = ZHelp.getNumFormat(str, tmpData.firstPassReward);
		dollarLabel.text = ZHelp.getNumFormat(str, tmpData.baseReward);
	}
	
	// 刷新大关信息
	public void initLevelUI(int bigLevel)
	{
		// Kept for setLevelSelect and for the unlock check in smallLevelGroupClick.
		selectBigLevel = bigLevel;
		
		// 当前已解锁的大关
		int unlockBig = (Settings.curUnlockLevel - 1) / GameDefine.eachLevelCnt;
		// Each button reads "big-small", 1-based; for bigLevel 1 the third button shows "2-3".
		for (int i = 0; i < samllLevel.Count; ++i)
		{
			str.Length = 0;
			str.Append(bigLevel + 1);
			str.Append('-');
			str.Append(i + 1);
			samllLevel[i].text = str.ToString();
		}
		
		// A big level before the unlocked one is fully passed.
		if(bigLevel < unlockBig)
		{
			for (int i = 0; i < passSign.Count; ++i)
			{
				setSign(i, -1);
			}
			// 已通过的大关，默认选中最后一小关
			setLevelSelect(GameDefine.eachLevelCnt - 1);
		}
		else if(bigLevel == unlockBig)
		{
			// With eachLevelCnt 5 and curUnlockLevel 8, unlockBig is 7 / 5 = 1 and the sub-level
			// is 7 % 5 = 2. Buttons 0 and 1 are marked passed, 2 is current, 3 and 4 are locked,
			// and button 2 is selected.
			setLevelSelect((Settings.curUnlockLevel - 1) % GameDefine.eachLevelCnt);
			
			for (int i = 0; i < passSign.Count; ++i)
			{
				int unlockSubLevel = (Settings.curUnlockLevel - 1) % GameDefine.eachLevelCnt;	//当前正在解锁的小关,索引从0开始
				if(unlockSubLevel > i)		//通关了
				{
					setSign(i, -1);
				}
				else if(unlockSubLevel == i)	//正在解锁的关卡
				{
					setSign(i, 0);
				}
				else						//还未解锁的关卡
				{
					setSign(i, 1);
				}
			}
		}
		else
		{
			// A big level past the unlocked one shows every button as locked but still selects its
			// first small level.
			for (int i = 0; i < passSign.Count; ++i)
			{
				setSign(i, 1);
			}
			setLevelSelect(0);
		}
	}
	
	public void setLevelSelect(int level)
	{
		// Converts back to a global mission index; with eachLevelCnt 5, big level 2 and small
		// level 3 give 13.
		int missionIndex = (selectBigLevel * GameDefine.eachLevelCnt + level);
        Settings.setMissionId(missionIndex);
		
		// The marker sits 4.5 units above the chosen button, so the buttons must already be placed
		// for this page.
		selectSign.transform.localPosition = smallLevelGroup[level].localPosition + new Vector3(0, 4.5f, 0);
		
		flushLevelInfo(missionIndex);
	}

	/// <summary>
	/// kind &lt; 0 means passed, 0 means currently unlocking, and &gt; 0 means locked; exactly one
	/// of the three sprites is enabled.
	/// </summary>
	private void setSign(int i, int kind)
	{
		if(kind < 0)
		{
			passedSign[i].enabled = true;
			passingSign[i].enabled = false;
			passSign[i].enabled = false;
		}
		else if(kind == 0)
		{
			passedSign[i].enabled = false;
			passingSign[i].enabled = true;
			passSign[i].enabled = false;
		}
        else
        {
			passedSign[i].enabled = false;
			passingSign[i].enabled = false;
			passSign[i].enabled = true;  
        }
	}
	
    /**
	* 刷新关卡信息
	*/
	private void setLevelLabel(int level) 
	{
		// With eachLevelCnt 5, level 13 reads "3-4".
		str.Length = 0;
		str.Append(level / GameDefine.eachLevelCnt + 1);
		str.Append('-');
		str.Append(level % GameDefine.eachLevelCnt + 1);
		levelLabel.text = str.ToString();
	}
	
	private void setPlaceName(int level) 
	{
		placeNameLabel.text = GameDefine.LevelName[level / GameDefine.eachLevelCnt];
	}
	
	/// <summary>
	/// The button index comes from the last character of the object's name, read as a 1-based
	/// digit. A name ending in "3" gives index 2. If that character is not a digit, TryParse leaves
	/// 0 and the first button is chosen. Only names ending in 1 to 9 map onto distinct buttons.
	/// </summary>
	void smallLevelGroupClick(GameObject root)
	{
        int missionIndex = 0;
        if (int.TryParse(root.name.Substring(root.name.Length - 1, 1), out missionIndex))
        {
            missionIndex -= 1;
        }
        // Outside test mode, clicks on missions at or beyond curUnlockLevel are ignored. With
        // curUnlockLevel 8 and eachLevelCnt 5, index 2 of big level 1 (mission 7) is allowed, and
        // index 3 (mission 8) is not.
        if (!Settings.isTestModel)
        {
            if (selectBigLevel * GameDefine.eachLevelCnt + missionIndex >= Settings.curUnlockLevel)
                return;
        }
        setLevelSelect(missionIndex);
    }
}
