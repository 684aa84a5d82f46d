/*
 * Controls the level-select screen: page buttons coloured by unlock progress, a small map window
 * per page over a darkened background, and start and step-reward buttons. Views are shown by
 * moving to the origin and hidden by moving 800 units up, with tweens picked by tweenGroup through
 * showAction. Screens are registered with GameState unless a showCamera flag says otherwise, and
 * the platform feature view is shown only while the page list is on top. Upgrade tutorial step 6
 * leads from a page button to the start button, and step 7 is finished and saved when the game
 * starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectScreenManager : MonoBehaviour {


	public GameObject startButton;
	public UILevelShowManager smallWindow;
	public Transform blackBg;
	private UITweener[] blackBgActions;
	
	private Transform m_transform;
	public Transform levelSelectGroup;	

	bool isActive;

	public List<GameObject> levelButtons;
    public List<UITweener> levelButtonActions;
    public List<UISprite> levelButtonSign;

    private const string UILevelBlueName = "UI_Map_blue";
    private const string UILevelGrayName = "UI_Map_grey";

    public GameObject stepRewardButton;

    public UIStepRewardManager stepRewardManager;

    bool isSmallMapActive;

    public UIRoleScreenManager roleScreenManager;
    public UIBoardScreenManager boardScreenManager;

	UITweener[] alphaAction;
	// Use this for initialization
	void Awake()
	{
		// blackBg plays tween group 1 when a small map opens and group 0 when it closes.
		blackBgActions = blackBg.GetComponents<UITweener>();
		
		UIEventListener.GetPressSmall(startButton).onClick += startButtonClick;
		UIEventListener.GetPressSmall(stepRewardButton).onClick += stepRewardButtonClick;
		
		m_transform = transform;
		
		// All page buttons share one handler, which tells them apart by the last character of the
		// object's name.
		for(int i = 0,imax = levelButtons.Count ; i < imax ; ++i)
		{
			UIEventListener.GetPressSmall(levelButtons[i]).onClick += levelButtonClick;
		}

		// This object's own tweens play group 0 on show and group 1 on hide.
		alphaAction = GetComponents<UITweener>();
		
	}

	// Use this for initialization
	void Start () 
	{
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
		m_transform.localPosition = new Vector3(0,800,0);
	}
	public void showMap()
	{
		levelSelectGroup.localPosition = Vector3.zero;
	}
	public void hideMap()
	{
		levelSelectGroup.localPosition = new Vector3(0,800,0);
	}

    bool isCameraChanging;

	public void addShowActionNoCamera()
	{
		showAction(alphaAction , 0);
		isActive = true;
		show();

        flushButtonState();
		for(int i = 0,imax = levelButtonActions.Count ; i < imax ; ++i)
		{
			levelButtonActions[i].ResetToBeginning();
			levelButtonActions[i].enabled = true;
		}

        showFeatureView();
	}

    private void flushButtonState()
    {
        // Integer division gives the page of the highest unlocked level: if eachLevelCnt were 10,
        // curUnlockLevel 15 gives (15-1)/10 = 1, so buttons 0 and 1 turn blue and the rest grey.
        int index =(Settings.curUnlockLevel -1) / GameDefine.eachLevelCnt;

        for (int i = 0; i < levelButtonSign.Count; ++i)
        {
            if (i <= index)
            {
                levelButtonSign[i].spriteName = UILevelBlueName;
            }
            else 
            {
                levelButtonSign[i].spriteName = UILevelGrayName;
            }

            levelButtonSign[i].MakePixelPerfect();
        }
    }

    /// <summary>
    /// While set, addHideAction returns without doing anything, until addShowAction clears it.
    /// </summary>
    public void setCameraStarting()
    {
        isCameraChanging = true;
    }
	public void addShowAction()
	{
        isCameraChanging = false;
		GameState.Instance.addScreenKind(ScreenKind.LevelSelectScreen);
		addShowActionNoCamera();

        if(TutorManager.Instance.isNeedShowUpgradeTutor(6))
        {
            int index = (Settings.curUnlockLevel - 1) / GameDefine.eachLevelCnt;
            // Clamped so that a player past the last page still gets the tutorial on the final
            // button.
            index = Mathf.Min(index, levelButtons.Count - 1);

            TutorManager.Instance.addShowButtonClickTutor(levelButtons[index].transform.parent, levelButtons[index].transform,false);
        }
	}
	public void addHideAction(bool showCamera = true)
	{       
        // With showCamera false the screen hides but keeps its GameState entry.
        if (isCameraChanging) return;
        if (showCamera)
        {
            GameState.Instance.removeScreenKind(ScreenKind.LevelSelectScreen);
        }
		isActive = false;
		showAction(alphaAction , 1);

        hideFeatureView();
	}
	int curShowSmallMapIndex;
	
	/// <summary>
	/// Remembers the page so that addSHowSmallMapAction can reopen it; the feature view is hidden
	/// while the small map covers the list.
	/// </summary>
	void addShowSmallMapAction(int pageIndex , bool isShowCamera = true)
	{
		curShowSmallMapIndex = pageIndex;
		if(isShowCamera)
		{
            GameState.Instance.addScreenKind(ScreenKind.levelSmallWindowScreen);
		}
		isSmallMapActive = true;
		
		smallWindow.addShowAction(pageIndex , isShowCamera);
		smallWindow.initLevelUI(pageIndex);
		
		showAction(blackBgActions, 1);

        hideFeatureView();
	}

	public void addSHowSmallMapAction(bool showCamera = true)
	{
		addShowSmallMapAction(curShowSmallMapIndex , showCamera);
	}
	
	/// <summary>
	/// Returns false and changes nothing when no small map is open.
	/// </summary>
	public bool addHideSmallMapAction( bool showCamera = true)
	{
		if(!isSmallMapActive)
			return false;
		
		if(showCamera)
		{
            GameState.Instance.removeScreenKind(ScreenKind.levelSmallWindowScreen);
		}
		isSmallMapActive = false;
		
		smallWindow.addHideAction(showCamera);
		showAction(blackBgActions, 0);
        showFeatureView();
		return true;
	}

    /// <summary>
    /// Returns isCameraChanging, which setCameraStarting sets.
    /// </summary>
    public bool IsCameraChaging
    {
        get
        {
            return isCameraChanging;
        }
    }
	void showFeatureView()
	{
        Platform.ShowFeatureView();
	}
	void hideFeatureView()
	{
        Platform.HideFeatureView();
	}

	//create helper
	void showAction(UITweener[] actions , int index)
	{
		// Only tweens whose tweenGroup equals index are enabled and rewound; the others are left
		// as they are.
		for(int i = 0 ,imax = actions.Length ; i < imax ; ++i)
		{
			if(actions[i].tweenGroup == index)
			{
				actions[i].enabled = true;
				actions[i].ResetToBeginning();
			}
		}
	}

	// click event
	void smallMapBackClick(GameObject root)
	{
		if(isSmallMapActive)
		{
			addHideSmallMapAction(true);
		}
	}

	void startButtonClick(GameObject root)
	{
        UILoadingScreenManager.loadGameScreen();

        if(TutorManager.Instance.isCurUpgradeTutorStepShowing(7))
        {
            TutorManager.Instance.finishedUpgradeTutor();
            TutorManager.Instance.saveUpgradeTutor();
        }
	}
	
	void levelButtonClick(GameObject root)
	{
        // Clicks are ignored while the screen is hidden.
        if (!isActive) return;

		string rootName = root.name;
		int index = 0;
        // Only the last character is parsed, so a button name must end in its page number as one
        // digit counting from 1: a name ending in 3 opens page index 2.
        int.TryParse(rootName.Substring(rootName.Length - 1, 1), out index);

        if (!Settings.isTestModel) 
        {
            // Outside test mode, a page opens only once at least one of its levels is unlocked:
            // with eachLevelCnt 10, page 3 needs curUnlockLevel above 20.
            if (Settings.curUnlockLevel <= (index - 1) * GameDefine.eachLevelCnt) return;
        }

		showMap();
		addShowSmallMapAction(index - 1);


        if (TutorManager.Instance.isCurUpgradeTutorStepShowing(6))
        {
            TutorManager.Instance.finishedUpgradeTutor();
            TutorManager.Instance.addShowButtonClickTutor(startButton.transform.parent, startButton.transform, false);
        }
	}

    void stepRewardButtonClick(GameObject root)
    {
        // Hides the screen while keeping its GameState entry, then hands over to the step-reward
        // window.
        addHideAction(false);
        stepRewardManager.addShowAction();
    }

}
