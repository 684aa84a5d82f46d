/*
 * Runs the action selection screen. Start builds one scroll icon and one footer dot for each entry
 * in AttributionInfo.actionData. After that, each frame picks the icon that reports itself as
 * showing and, once scrolling stops, makes it the current entry. Choosing an entry refreshes the
 * index label, the level rows, the current-level panel and the buy or upgrade button from
 * Settings.getActionLevel. Buying spends dollars and raises the level, while upgrading opens
 * levelUpWindow, which Start gives a reference to this manager. Show and hide play tween groups 0
 * and 1 and move the panel between the origin and y = 800.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
public class UIActionScreenManager : MonoBehaviour
{
    //按钮
    //返回
    public UIUpPanelManager upManager;
    public ActionScreem3DActionShowManager actionScreen3DActionShowManager;
    public GameObject backButton;
    public GameObject upGradeButton;
    public GameObject buyButton;
    public UILabel buyPriceLabel;
    public GameObject actionInfoButton;
    private UISprite actionButtonSprite;
    public UIRoleScreenManager roleManager;
    public GameObject actionItem;
    public Transform uigird;
    public UIGrid uigrid;//用于滑动绑定
    public UILabel actionIndexLabel;
    private List<UICenterOnClick> uiCenter;
    /// <summary>
    /// Horizontal gap between footer dots; initActionFoot centres the whole row on the parent using
    /// this gap.
    /// </summary>
    private const float footDis = 11;
    //信息显示组
  
    public Transform actionInfoGroup;
    /// <summary>
    /// Starts at -1 so the first showing icon found by updateSignal always counts as a new
    /// selection.
    /// </summary>
    private int curIndex = -1;
    /// <summary>
    /// Start replaces this with the number of action entries; it sizes the icon and dot lists and
    /// is the denominator of the index label.
    /// </summary>
    private int maxIndex = 18;
    private UITweener[] actions;
    private bool isActive = false;
    //动画组
    public UITweener upgradeAction;
    private UITweener actionInfoAction;
    /// <summary>
    /// Toggled by the info button; the 3D preview is shown only while this is true, the window is
    /// shown and the level-up window is closed.
    /// </summary>
    private bool isShowingActionInfo = true;
    private bool isShowingWindow = true;
    private List<UIScrollItemShowManager> itemManager;
    private StringBuilder str;
    /// <summary>
    /// Buttons that do not apply are moved by this amount from the shared slot instead of being
    /// deactivated.
    /// </summary>
    private Vector3 Offset = new Vector3(-800, 0, 0);
    private Vector3 preBuyButtonPos;
    public ActionLevelUpSmallWindowManager levelUpWindow;
    private List<UISprite> actionSignals;
    public GameObject footItem;
    public Transform footParent;
    public ActionItemManager curActionLevel;
    public UIScrollView actionSignScrollView;
    public UIGrid levelsUIGrid;
    public List<GameObject> actionLevels;
    private int maxActionLevel = 6;
    private List<ActionItemManager> actionLevelsManager;
    //已使用状态
    private Color usedColor = new Color(180.0f / 255.0f, 70.0f / 255.0f, 10.0f / 255.0f, 1.0f);
    private Color usingColor = Color.green;
    private void Awake()
    {
        // Every tweener on this object is collected; showAction later picks them out by
        // tweenGroup.
        actions = this.GetComponents<UITweener>();

        UIEventListener.GetPressSmall(backButton).onClick = backButtonClick;
        UIEventListener.GetPressSmall(upGradeButton).onClick = upGradeButtonClick;
        UIEventListener.GetPressSmall(buyButton).onClick = buyButtonClick;
        // The info button listens to press rather than click, and its handler ignores the release.
        UIEventListener.Get(actionInfoButton).onPress = actionInfoButtonClick;
        actionButtonSprite = actionInfoButton.GetComponent<UISprite>();
        actionInfoAction = actionInfoGroup.GetComponent<UITweener>();
        str = new StringBuilder();
        //actionLevel
        actionLevelsManager = new List<ActionItemManager>();
        for (int i = 0, imax = actionLevels.Count; i < imax; ++i)
        {
            actionLevelsManager.Add(actionLevels[i].GetComponent<ActionItemManager>());
        }
        // The upgrade button's starting position is the shared slot: flushBuyButtonState puts
        // whichever button applies here and shifts the other one by Offset.
        preBuyButtonPos = upGradeButton.transform.localPosition;
    }
    void Start()
    {
        actionScreen3DActionShowManager.setScrollView(actionSignScrollView);
        this.transform.localPosition = new Vector3(0, 800, 0);
        levelUpWindow.setActionManager(this);
        //create Group
        maxIndex = AttributionInfo.actionData.Count;
        initActionSign();
        //initHint
        initActionFoot();
        maxActionLevel = AttributionInfo.maxActionData.maxLevel;
        // Rows from index maxActionLevel-1 onward are deactivated, which leaves the
        // maxActionLevel-1 rows that flushActionLevels fills. For example, maxLevel 4 with 6 rows
        // hides rows 3, 4 and 5.
        for (int i = maxActionLevel - 1; i < actionLevels.Count; ++i)
        {
            actionLevels[i].SetActiveRecursively(false);
        }
        if (maxActionLevel - 1 < actionLevels.Count)
        {
            levelsUIGrid.repositionNow = true;
        }
        for (int i = 0; i < maxIndex; ++i)
        {
            flushActionSign(i);
        }
        // When the loading screen reports kind 3, the game opens straight on this screen: the main
        // screen is registered, the role and up panels are shown, the role screen plays its hide
        // tweens without touching the camera, and this screen shows with the camera.
        if (UILoadingScreenManager.mainScreenKind == 3)
        {
            GameState.Instance.addScreenKind(ScreenKind.MainScreen);
            roleManager.show();
            upManager.show();
            roleManager.addHideAction(false);
            addShowAction(true);
        }
    }
    void flushActionSign(int id)
    {
        // An action counts as bought at any level above 0.
        itemManager[id].setIsBoughtState(Settings.getActionLevel(id) > 0);
    }
    /// <summary>
    /// There are four layouts. Level 0 with a positive first-tier price puts the buy button in the
    /// slot and writes the price. Level 0 with a zero price shifts both buttons away. A level below
    /// maxLevel puts the upgrade button in the slot. Max level shifts both buttons away.
    /// </summary>
    void flushBuyButtonState(int id)
    {
        if (Settings.getActionLevel(id) == 0)
        {
            //没有购买
            if (AttributionInfo.actionData[id].actionData[0].price > 0)
            {
                buyButton.transform.localPosition = preBuyButtonPos;
                buyPriceLabel.text = ZHelp.getNumFormat(str, AttributionInfo.actionData[id].actionData[0].price);
            }
            else
            {
                buyButton.transform.localPosition = preBuyButtonPos + Offset;
            }
            upGradeButton.transform.localPosition = preBuyButtonPos + Offset;
        }
        else
        {
            buyButton.transform.localPosition = preBuyButtonPos + Offset;
            if (Settings.getActionLevel(id) < AttributionInfo.actionData[id].maxLevel)
            {
                upGradeButton.transform.localPosition = preBuyButtonPos;
            }
            else
            {
                upGradeButton.transform.localPosition = preBuyButtonPos + Offset;
            }
        }
    }
    void flushActionLevels(int id)
    {
        // Levels 0 and 1 both give 0 used rows. At level 3 with maxActionLevel 6, rows 0 and 1 get
        // indices 0 and 1 in usedColor, and rows 2 to 4 get indices 3 to 5 in usingColor. Index 2,
        // the current level, goes to curActionLevel instead.
        int usedRowCnt = Mathf.Max(Settings.getActionLevel(id)-1, 0);
        for (int i = 0, imax = maxActionLevel - 1; i < imax; ++i)
        {
            if (i < usedRowCnt)
            {
                actionLevelsManager[i].flushActionInfo(id, i, usedColor);
            }
            else if (i >= usedRowCnt)
            {
                actionLevelsManager[i].flushActionInfo(id, i + 1, usingColor);
            }
        }
    }
    void initActionSign()
    {
        // Icons are added in id order, so uiCenter[id] and itemManager[id] belong to action id.
        uiCenter = new List<UICenterOnClick>();
        itemManager = new List<UIScrollItemShowManager>();
        for (int i = 0, imax = maxIndex; i < imax; ++i)
        {
            GameObject obj = Instantiate(actionItem);
            obj.transform.parent = uigird;
            obj.name = "action " + i;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            uiCenter.Add(obj.GetComponent<UICenterOnClick>());
            UIScrollItemShowManager tempUIShow = obj.GetComponent<UIScrollItemShowManager>();
            tempUIShow.setSpriteKind(ABCtrlUtil.getActionIconName(i));
            itemManager.Add(tempUIShow);
        }
        uigrid.repositionNow = true;
    }
    void initActionFoot()
    {
        actionSignals = new List<UISprite>();
        // With 18 entries, x starts at -(17*11)/2 = -93.5, and the dots run from -93.5 to 93.5 in
        // steps of 11.
        float x = -(maxIndex - 1) * footDis / 2f;
        for (int i = 0, imax = maxIndex; i < imax; ++i)
        {
            GameObject obj = Instantiate(footItem);
            obj.transform.parent = footParent;
            obj.name = "actionFoot " + i;
            obj.transform.localPosition = new Vector3(x + i * footDis, 0, 0);
            obj.transform.localScale = Vector3.one;
            // The dot's first child sprite is what updateSignal turns on and off.
            actionSignals.Add(obj.transform.GetChild(0).GetComponent<UISprite>());
        }
    }
    void Update()
    {
        updateSignal();
    }
    /// <summary>
    /// Each frame, each dot is enabled exactly while its icon reports IsShowing. A showing icon
    /// other than curIndex becomes current only once scrolling has stopped, so entries swept past
    /// mid-scroll do not refresh the panel. With i = 2 and 18 entries, the label reads 3/18.
    /// </summary>
    void updateSignal()
    {
        for (int i = 0, imax = itemManager.Count; i < imax; ++i)
        {
            actionSignals[i].enabled = itemManager[i].IsShowing();
            if (actionSignals[i].enabled)
            {
                if (curIndex != i)
                {
                    if (!actionSignScrollView.isScrolling())
                    {
                        curIndex = i;
                        if (isShowingActionInfo && isShowingWindow && !levelUpWindow.IsShow)
                        {
                            actionScreen3DActionShowManager.show(curIndex);
                        }
                        // The shared builder is cleared before reuse.
                        str.Length = 0;
                        str.Append((i + 1));
                        str.Append('/');
                        str.Append(maxIndex);
                        actionIndexLabel.text = str.ToString();
                        flushActionInfo(i);
                    }
                }
            }
        }

    }
    private void addLevelUpWindow(int index)
    {
        levelUpWindow.addShowAction(true);
        levelUpWindow.flushInfo(index);
    }
    /// <summary>
    /// The upgrade and info tweens exclude each other: one restarts and plays, and the other is
    /// reset and stopped.
    /// </summary>
    private void addUpgradeAction()
    {
        upgradeAction.ResetToBeginning();
        upgradeAction.enabled = true;
        actionInfoAction.ResetToBeginning();
        actionInfoAction.enabled = false;
    }
    private void addActionInfoAction()
    {
        actionInfoAction.ResetToBeginning();
        actionInfoAction.enabled = true;
        upgradeAction.ResetToBeginning();
        upgradeAction.enabled = false;
    }
    public void flushActionInfo(int i)
    {
        // The current-level panel gets level minus one, so an unbought action passes -1.
        curActionLevel.flushActionInfo(i, Settings.getActionLevel(i) - 1);
        flushBuyButtonState(i);
        flushActionLevels(i);
    }
    /// <summary>
    /// With isShowCamera false, the screen-kind registry in GameState is left unchanged.
    /// </summary>
    public void addHideAction(bool isShowCamera = true)
    {
        if (isShowCamera)
        {
            GameState.Instance.removeScreenKind(ScreenKind.ActionSelectScreen);
        }
        isShowingWindow = false;
        actionScreen3DActionShowManager.hide();
        showAction(1);
        this.isActive = false;
        this.transform.localPosition = new Vector3(0, 800, 0);
    }
    public void addShowAction(bool isShowCamera = true)
    {
        if (isShowCamera)
        {
            GameState.Instance.addScreenKind(ScreenKind.ActionSelectScreen);
            // The preview role is set to the in-use player and board models before the preview can
            // be shown.
            actionScreen3DActionShowManager.setRole(Settings.curUsingPlayerModelIndex,Settings.curUsingBoardModelIndex);
        }
        isShowingWindow = true;
        if (isShowingActionInfo && !levelUpWindow.IsShow)
        {
            actionScreen3DActionShowManager.show(curIndex);
        }
        this.isActive = true;
        showAction(0);
        this.transform.localPosition = Vector3.zero;
    }
    private void showAction(int groupIndex)
    {
        // The scroll is first centred on Settings.curActionIndex, so the screen opens on the
        // action in use.
        uiCenter[Settings.curActionIndex].OnClick();
        for (int i = 0, imax = actions.Length; i < imax; ++i)
        {
            if (actions[i].tweenGroup == groupIndex)
            {
                actions[i].ResetToBeginning();
                actions[i].enabled = true;
            }
        }
    }


    //点击按钮
    private void backButtonClick(GameObject root)
    {
        // Clicks are ignored while the screen is hidden.
        if (isActive)
        {
            addHideAction();
            roleManager.addShowAction(false);
        }
    }
    private void upGradeButtonClick(GameObject root)
    {
        // curIndex only updates after scrolling stops, so acting mid-scroll would target the
        // previously centred entry.
        if (actionSignScrollView.isScrolling())
        {
            return;
        }
        addLevelUpWindow(curIndex);
    }
    private void buyButtonClick(GameObject root)
    {
        if (actionSignScrollView.isScrolling())
        {
            return;
        }
        // Buying always costs the first-tier price.
        int price = AttributionInfo.actionData[curIndex].actionData[0].price;
        // addDollarCnt with a negative amount is used as a spend that reports success; a failed
        // spend opens shop tab 0.
        if (Settings.addDollarCnt(-price))
        {
            Settings.ActionLevelUp(curIndex);
            flushBuyButtonState(curIndex);
            flushActionSign(curIndex);
        }
        else
        {
            upManager.goToShopScreen(0);
        }
    }
    private void actionInfoButtonClick(GameObject root, bool isPress)
    {
        if (actionSignScrollView.isScrolling())
        {
            return;
        }
        if (!isPress)
        {
            return;
        }
        // Hiding the info shrinks and greys the button, plays the upgrade tween and hides the
        // preview. Showing the info restores the button and shows the preview only if the window
        // is open.
        if (isShowingActionInfo)
        {
            root.transform.localScale = Vector3.one * 0.9f;
            actionButtonSprite.color = Color.grey;
            isShowingActionInfo = false;
            addUpgradeAction();
            actionScreen3DActionShowManager.hide();
        }
        else
        {
            root.transform.localScale = Vector3.one;
            actionButtonSprite.color = Color.white;
            isShowingActionInfo = true;
            addActionInfoAction();
            if (isShowingWindow)
            {
                actionScreen3DActionShowManager.show(curIndex);
            }
        }
    }

    public bool isCanShow3DAction
    {
        get
        {
            return isShowingActionInfo;
        }
    }
}
