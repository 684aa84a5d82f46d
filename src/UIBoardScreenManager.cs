/*
 * Runs the board selection screen. Boards sit in four texture groups, added to boardTexture in the
 * order 1, 4, 2, 3. A flat board id is the total size of the earlier groups plus the index within
 * the current group. The arrows step through the ids, wrapping across groups, and each step swaps
 * the group prefab, its material texture and its shader. The buy button buys the board at level 0
 * with gold or dollars; otherwise it opens the upgrade panel, where each level costs dollars. A
 * camera tween on show sets isCameraChanging for its longest run, which blocks several buttons and
 * advances tutorial steps 2 to 5.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
//棋盘选择界面
public class UIBoardScreenManager : MonoBehaviour
{
    //按钮
    //返回
    public UIUpPanelManager upManager;
    public Transform roleParent;
    public Transform leftPart;//左右都是center
    public Transform rightPart;
    public Transform rotateCamera;//旋转摄像机方式获得角色信息显示
    public GameObject nextButton;
    public GameObject buyButton;
    public GameObject upgradeButton;
    public UILabel upgradePrice;
    public UIWidget buyWidget;
    public UILabel buyPriceLabel;
    public UISprite priceSignDollar;
    public UISprite priceSignGold;
    public UIWidget upgradeWidget;
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject backBg;
    public Transform leftPartGroup;
    public Transform upgradeInfoContainer;
    public UISprite newSign;
    public UISprite hintSign;
    /// <summary>
    /// Level label prefix; flushBoardLevel adds a space after it only for level 1.
    /// </summary>
    private const string LEVEL = "LV";
    #region ###Board
    //棋盘
    public List<Material> baordMaterial;
    public List<GameObject> boards;
    public List<Texture> board1Texture;
    public List<Texture> board2Texture;
    public List<Texture> board3Texture;
    public List<Texture> board4Texture;
    /// <summary>
    /// Built in Awake. Its group order decides how flat ids map to groups, and the materials and
    /// prefabs are indexed by the same group number.
    /// </summary>
    private List<List<Texture>> boardTexture;
    #endregion
    //动画组
    private UITweener[] LeftActions;
    private UITweener[] RightActions;
    private UITweener[] cameraActions;
    UITweener[] UpgradeleftAction;
    public UITweener upgradeBuyButtonAction;
    public UITweener upgradeRightAction;
    StringBuilder str;
    //激活模式
    private bool isActive = false;
    //现更换的角色的id
    private int boardId;
    private const string nextStr = "NEXT";
    private const string equipStr = "EQUIP";
    private const string MAX = "MAX";
    public UILabel curBoardLevelLabel;
    public UILabel curBoardLevelUpLevel;
    public BoardShowManager boardShowManager;
    public BoardShowManager boardLevelUpManager;
    public GameObject stepRewardButton;
    public UIStepRewardManager stepRewardManager;
    public UISprite equipedSign;
    public UILabel equipLabel;
    private UITweener nextButtonAction;
    /// <summary>
    /// Remembers which label kind was last animated, so nextButtonAction replays only when the
    /// label changes between NEXT and EQUIP.
    /// </summary>
    private bool isEquiped = true;
    private bool isNextButton = true;
    private UIWidget boughtSprite;
    private bool isBoughtState;
    public Shader outLineShader;
    public Shader normalShader;
    /// <summary>
    /// While true, Update hides equipedSign and counts curChangeTime up to deltaChangeTime.
    /// addShowAction replaces the 1.5 default with the camera tweens' longest duration plus delay.
    /// </summary>
    private bool isCameraChanging = false;
    private float curChangeTime = 0;
    private float deltaChangeTime = 1.5f;
    public LevelSelectScreenManager levelManager;
    private void Awake()
    {
        str = new StringBuilder();
        LeftActions = leftPart.GetComponents<UITweener>();
        RightActions = rightPart.GetComponents<UITweener>();
        cameraActions = rotateCamera.GetComponents<UITweener>();
        UpgradeleftAction = leftPartGroup.GetComponents<UITweener>();

        UIEventListener.GetPressSmall(stepRewardButton).onClick += stepRewardButtonClick;
        UIEventListener.GetPressSmall(nextButton).onClick = nextButtonClick;
        UIEventListener.GetPressSmall(buyButton).onClick = buyButtonClick;
        UIEventListener.GetPressSmall(upgradeButton).onClick = upgradeButtonClick;
        UIEventListener.GetPressSmall(leftArrow).onClick = leftButtonClick;
        UIEventListener.GetPressSmall(rightArrow).onClick = rightButtonClick;
        UIEventListener.Get(backBg).onClick = backButtonUngradeClick;
        // The add order here fixes the group numbering, and therefore every flat id.
        boardTexture = new List<List<Texture>>();
        boardTexture.Add(board1Texture);
        boardTexture.Add(board4Texture);
        boardTexture.Add(board2Texture);
        boardTexture.Add(board3Texture);
        nextButtonAction = nextButton.GetComponent<UITweener>();
        boughtSprite = buyButton.GetComponent<UIWidget>();
        // If no outline shader is assigned, it is found by name. The normal shader is read from
        // the first material in Awake, before changeBoard can swap it.
        if (outLineShader == null)
        {
            outLineShader = Shader.Find("Custom/OutLine");
        }
        if (normalShader == null)
        {
            normalShader = baordMaterial[0].shader;
        }
    }
    void Start()
    {
        // The upgrade panel starts parked at y = 800 and moves to the origin only in
        // addShowUpgradeAction.
        upgradeInfoContainer.localPosition = new Vector3(0, 800, 0);
        // When the loading screen reports kind 2, the game opens directly on this screen with the
        // camera tweens; otherwise the screen starts hidden.
        if (UILoadingScreenManager.mainScreenKind == 2)
        {
            GameState.Instance.addScreenKind(ScreenKind.MainScreen);
            GameState.Instance.addScreenKind(ScreenKind.RoleSelctScreen);
            addShowAction(true);
            upManager.show();
        }
        else
        {
            hide();
        }
    }

    /// <summary>
    /// Index of the current texture group.
    /// </summary>
    private int curBoardIndex;
    /// <summary>
    /// Index within that group.
    /// </summary>
    private int curIndex;
    private int curUsingIndex;
    private GameObject board;

    void Update()
    {
        updateCameraShowingState();
    }
    //状态->更改show状态
    private void updateCameraShowingState()
    {
        if (isCameraChanging)
        {
            // When the camera tween time has passed, the flag clears, equipedSign becomes visible
            // again, and the tutorial hook runs once.
            curChangeTime += Time.deltaTime;
            equipedSign.alpha = 0;
            if (curChangeTime >= deltaChangeTime)
            {
                isCameraChanging = false;
                setFinishedCameraShowState();
            }
        }
        else
        {
            equipedSign.alpha = 1;
        }
    }
    //动画播放完后触发
    private void setFinishedCameraShowState()
    {
        // Upgrade tutorial step 2 points at the buy button once the camera has settled.
        if (TutorManager.Instance.isNeedShowUpgradeTutor(2))
        {
            TutorManager.Instance.addShowButtonClickTutor(buyButton.transform.parent, buyButton.transform, false);
        }
    }
    public void goInGameInit()
    {
        // Applies the in-use board's texture to its group material without creating a board
        // object.
        initBoardId(Settings.curUsingBoardIndex);
        baordMaterial[curBoardIndex].mainTexture = boardTexture[curBoardIndex][curIndex];
    }
    public void show()
    {
        this.transform.localPosition = Vector3.zero;
        int boardIndex = Settings.curUsingBoardIndex;
        // A pending hint board, when set, is shown instead of the board in use.
        if (Settings.curHintBoard != -1)
        {
            boardIndex = Settings.curHintBoard;
        }
        initBoardId(boardIndex);
        setBoard(curBoardIndex);
        // changeBoard with the current index only recomputes the id, shader, texture and labels
        // for the mapped board.
        changeBoard(curIndex);
        flushBuyButtonShow(boardId);
        initBoardDataShow(boardId);
    }
    public void hide()
    {
        this.transform.localPosition = new Vector3(0, 800, 0);
    }
    private void initBoardDataShow(int boardId)
    {
        isBoughtState = Settings.isBoardBought(boardId);
        // The info panel gets level minus one, clamped at 0, and the label gets at least level 1,
        // so an unbought board reads like level 1.
        boardShowManager.flushBoardInfo(boardId, Mathf.Max(Settings.boardLevels[boardId] - 1, 0));

        flushBoardLevel(boardId, Mathf.Max(Settings.boardLevels[boardId], 1));
    }
    //更新棋盘当前等级
    private void flushBoardLevel(int id, int level)
    {
        str.Length = 0;
        if (AttributionInfo.boardData[id].maxLevel <= level)
        {
            str.Append(MAX);
        }
        else
        {
            str.Append(LEVEL);
            if (level == 1)
            {
                str.Append(' ');
            }
            str.Append(level);
        }
        curBoardLevelLabel.text = str.ToString();
        str.Length = 0;
        if (AttributionInfo.boardData[id].maxLevel <= level + 1)
        {
            str.Append(MAX);
        }
        else
        {
            str.Append(LEVEL);
            str.Append(level + 1);
        }
        curBoardLevelUpLevel.text = str.ToString();
    }

    /// <summary>
    /// 初始化新传过来的角色id
    /// </summary>
    /// <param name="id"></param>
    private void initBoardId(int id)
    {
        boardId = id;
        int tempBoardId = boardId;
        // Group sizes are subtracted until the id fits. With sizes 3 and 2 for the first two
        // groups, id 4 becomes 1 after the first group and lands at group 1, index 1.
        for (int i = 0; i < boardTexture.Count; ++i)
        {
            if (tempBoardId >= boardTexture[i].Count)
            {
                tempBoardId -= boardTexture[i].Count;
            }
            else
            {
                curBoardIndex = i;
                curIndex = tempBoardId;
                break;
            }
        }
    }
    /// <summary>
    /// 更改显示角色
    /// </summary>
    /// <param name="index">+为下一个角色-为前一个角色</param>
    private bool changeBoard(int index)
    {
        // An index of -1 moves to the last entry of the previous group, wrapping from group 0 to
        // group 3. An index past the end moves to entry 0 of the next group, and setBoard swaps
        // the prefab in both cases. With sizes 3 and 2, group 2 index 0 gives id 5. The board in
        // use gets the outline shader. The method always returns true.
        if (index < 0)
        {
            curBoardIndex = (curBoardIndex - 1 + boardTexture.Count) % boardTexture.Count;
            curIndex = boardTexture[curBoardIndex].Count - 1;
            setBoard(curBoardIndex);
        }
        else if (boardTexture[curBoardIndex].Count <= index)
        {
            curBoardIndex = (curBoardIndex + 1 + boardTexture.Count) % boardTexture.Count;
            curIndex = 0;
            setBoard(curBoardIndex);
        }
        else
        {
            curIndex = index;
        }
        //id

        boardId = 0;
        for (int i = 0; i < curBoardIndex; ++i)
        {
            boardId += boardTexture[i].Count;
        }
        boardId += curIndex;
        if (boardId == Settings.curUsingBoardIndex)
        {
            baordMaterial[curBoardIndex].shader = outLineShader;
        }
        else
        {
            baordMaterial[curBoardIndex].shader = normalShader;
        }

        flushBuyButtonShow(boardId);

        baordMaterial[curBoardIndex].mainTexture = boardTexture[curBoardIndex][curIndex];
        flushEquipButton(boardId);
        flushBoardLevel(boardId, Mathf.Max(Settings.boardLevels[boardId], 1));
        return true;
    }
    private void flushEquipButton(int id)
    {
        // There are three states. An unbought board shows NEXT with the buy widget visible. The
        // board in use shows NEXT with the equipped sign. A bought board not in use shows EQUIP.
        equipedSign.enabled = false;
        if (!Settings.isBoardBought(id))
        {
            setNextButton();
            boughtSprite.alpha = 1;
            isBoughtState = false;
        }
        else if (id == Settings.curUsingBoardIndex)
        {
            equipedSign.enabled = true;
            setNextButton();
        }
        else
        {
            setEquipButton();
        }
        if (isEquiped != isNextButton)
        {
            isEquiped = isNextButton;
            nextButtonAction.ResetToBeginning();
            nextButtonAction.enabled = true;
        }
    }
    private void setNextButton()
    {
        isNextButton = true;
        equipLabel.text = nextStr;
    }
    private void setEquipButton()
    {
        isNextButton = false;
        equipLabel.text = equipStr;
    }
    private void setBoard(int index)
    {
        // The previous instance is destroyed, so only one board object is ever kept under
        // roleParent.
        if (board != null)
        {
            Destroy(board);
        }
        board = Instantiate(boards[index]);
        board.transform.parent = roleParent;
        board.transform.localPosition = Vector3.zero;
    }
    public void addShowAction(bool showCamera = true, int actionIndex = 1)
    {
        show();
        isActive = true;
        // The camera group plays at once, and its longest duration plus delay becomes the blocking
        // time. The side panels wait 1 second before tweening in.
        if (showCamera)
        {
            isCameraChanging = true;
            curChangeTime = 0;
            deltaChangeTime = showAction(cameraActions, actionIndex, 0f);
            GameState.Instance.addScreenKind(ScreenKind.BoardSelctScreen);
            showAction(LeftActions, 1,1f);
            showAction(RightActions, 1,1f);
        }
        else
        {
            showAction(LeftActions, 1);
            showAction(RightActions, 1);
        }
    }
    public void addHideAction(bool showCamera = true)
    {
        // With showCamera false, the screen-kind registry in GameState is left unchanged.
        if (showCamera)
        {
            GameState.Instance.removeScreenKind(ScreenKind.BoardSelctScreen);
        }
        hide();
        isActive = false;
        showAction(LeftActions, 0);
        showAction(RightActions, 0);
    }
    private void flushBuyButtonShow(int boardIndex)
    {
        flushNewHint(boardIndex);

        // At max level the buy button is deactivated. At level 0 it shows the buy widget with its
        // price. Otherwise it shows the upgrade widget.
        if (AttributionInfo.boardData[boardIndex].maxLevel <= Settings.getBoardLevel(boardIndex))
        {
            buyButton.SetActiveRecursively(false);
        }
        else
        {
            buyButton.SetActiveRecursively(true);
            if (Settings.boardLevels[boardIndex] == 0)
            {
                buyWidget.alpha = 1;
                flushBuyPriceLabel(boardIndex);
                upgradeWidget.alpha = 0;
            }
            else
            {
                buyWidget.alpha = 0;
                upgradeWidget.alpha = 1;
            }
        }
    }
    private void flushBuyPriceLabel(int boardIndex)
    {
        str.Length = 0;
        BoardAttribution tempAttribution = AttributionInfo.boardData[boardIndex].boardData[0];
        int price = 0;
        // Only gold and dollar prices are shown; any other gift kind writes 0 and leaves both
        // currency signs as they were.
        if (tempAttribution.giftKind == GiftKind.dollar)
        {
            price = tempAttribution.price;
            priceSignDollar.enabled = true;
            priceSignGold.enabled = false;
        }
        else if (tempAttribution.giftKind == GiftKind.gold)
        {
            price = tempAttribution.price;
            priceSignDollar.enabled = false;
            priceSignGold.enabled = true;
        }
        buyPriceLabel.text = ZHelp.getNumFormat(str, price);
    }
    public void resetBoardPosition()
    {
        
    }
    /// <summary>
    /// Returns the longest duration plus delay among the matched tweens. Each delay is read before
    /// it is overwritten with delta, so the result reflects the delays the tweens had before this
    /// call.
    /// </summary>
    private float showAction(UITweener[] actions, int groupIndex, float delta = 0)
    {
        float returnTime = 0;
        for (int i = 0, imax = actions.Length; i < imax; ++i)
        {
            if (actions[i].tweenGroup == groupIndex)
            {
                returnTime = Mathf.Max(actions[i].duration + actions[i].delay, returnTime);
                actions[i].delay = delta;
                actions[i].ResetToBeginning();
                actions[i].enabled = true;
            }
        }
        return returnTime;
    }
    //显示升级界面
    public void addShowUpgradeAction(bool isShowCamera = true)
    {
        if (isShowCamera)
        {
            GameState.Instance.addScreenKind(ScreenKind.boardUpgradeScreen);
        }
        // Both refreshes read boardId, the board on display, whatever screen opened the panel.
        flushLeveUpPrice(boardId);
        flushLevelUpData(boardId);
        upgradeInfoContainer.localPosition = Vector3.zero;
        showAction(UpgradeleftAction, 0);
        upgradeBuyButtonAction.enabled = true;
        upgradeRightAction.enabled = true;
        upgradeBuyButtonAction.ResetToBeginning();
        upgradeRightAction.ResetToBeginning();
    }
    public void addHideUpgradeAction(bool isShowCamera = true)
    {
        if (isShowCamera)
        {
            GameState.Instance.removeScreenKind(ScreenKind.boardUpgradeScreen);
        }
        showAction(UpgradeleftAction, 1);
        upgradeInfoContainer.localPosition = new Vector3(0, 800, 0);
    }

    private void backButtonUngradeClick(GameObject root)
    {
        // Blocked while the camera moves. During a tutorial, only step 4 may close the panel; that
        // step is then finished and the next button is highlighted.
        if (isCameraChanging)
        {
            return;
        }
        if (TutorManager.Instance.IsShowingTutor() && !TutorManager.Instance.isCurUpgradeTutorStepShowing(4))
        {
            return;
        }
        addHideUpgradeAction(true);
        if (TutorManager.Instance.isCurUpgradeTutorStepShowing(4))
        {
            TutorManager.Instance.finishedUpgradeTutor();
            TutorManager.Instance.addShowButtonClickTutor(nextButton.transform.parent, nextButton.transform, false);
        }
    }
    //更新升级所待金额
    private void flushLeveUpPrice(int id)
    {
        // At max level the price label keeps its old text. Below max, the tier indexed by the
        // current level is the next one: level 2 reads boardData[2].
        if (Settings.getBoardLevel(boardId) >= AttributionInfo.boardData[boardId].maxLevel)
        {
            return;
        }
        upgradePrice.text = ZHelp.getNumFormat(str, AttributionInfo.boardData[boardId].boardData[Settings.getBoardLevel(boardId)].price);
    }
    //更新升级数据
    private bool flushLevelUpData(int id)
    {
        // Returns false when the board is already at max, and upgradeButtonClick then closes the
        // panel.
        boardLevelUpManager.flushBoardInfo(id, Settings.getBoardLevel(id) - 1);
        int tempLevel = Settings.getBoardLevel(id);
        if (AttributionInfo.boardData[id].maxLevel > tempLevel)
        {
            boardLevelUpManager.flushGreenInfo(id, tempLevel);
            return true;
        }
        return false;
    }
    #region 按钮事件
    private void buyButtonClick(GameObject root)
    {
        if (!isActive)
        {
            return;
        }
        // At level 0 the button buys tier 0: gold spends coins and falls back to shop tab 1, and
        // dollars spend dollars and fall back to shop tab 0. At any other level it opens the
        // upgrade panel. Tutorial step 2 then highlights the upgrade button only if dollars cover
        // the next tier.
        if (Settings.boardLevels[boardId] == 0)
        {

            BoardAttribution attribution = AttributionInfo.boardData[boardId].getBoardInfo(Settings.boardLevels[boardId]);
            if (attribution.giftKind == GiftKind.gold)
            {
                if (Settings.addCoinCnt(-attribution.price))
                {
                    flushBoardBought(boardId);
                }
                else
                {
                    upManager.goToShopScreen(1);
                }
            }
            else if (attribution.giftKind == GiftKind.dollar)
            {
                if (Settings.addDollarCnt(-attribution.price))
                {
                    flushBoardBought(boardId);
                }
                else
                {
                    upManager.goToShopScreen(0);
                }
            }
        }
        else
        {
            if (TutorManager.Instance.isCurUpgradeTutorStepShowing(2))
            {
                TutorManager.Instance.finishedUpgradeTutor();
                if (Settings.getDollarCnt() >= AttributionInfo.boardData[boardId].boardData[Settings.getBoardLevel(boardId)].price)
                {
                    TutorManager.Instance.addShowButtonClickTutor(upgradeButton.transform.parent, upgradeButton.transform, false);
                }
            }
            addShowUpgradeAction();
        }
    }
    private void flushNewHint(int id)
    {
        if (Settings.curHintBoard == id)
        {
            newSign.alpha = 1;
            hintSign.enabled = true;
        }
        else
        {
            newSign.alpha = 0;
            hintSign.enabled = false;
        }
    }
    private void hideNewHind()
    {
        // The hint is cleared once, by any next or equip click, so the new sign stops following
        // that board.
        if (Settings.curHintBoard != -1)
        {
            Settings.curHintBoard = -1;
            newSign.alpha = 0;
            hintSign.enabled = false;
        }
    }
    private void flushBoardBought(int boardId)
    {
        // Buying is a level-up from 0 to 1, after which the buy and equip buttons are redrawn.
        Settings.BoardLevelUp(boardId);
        flushBuyButtonShow(boardId);
        flushEquipButton(boardId);
    }

    private void nextButtonClick(GameObject root)
    {
        if (!isActive)
        {
            return;
        }
        if(isCameraChanging){
            return;
        }
        // NEXT moves on: the level camera starts, camera group 3 plays, and the screen hides
        // without changing GameState. EQUIP saves this board as the one in use and gives it the
        // outline shader.
        if (isNextButton)
        {
            levelManager.setCameraStarting();
            showAction(cameraActions, 3);
            addHideAction(false);
            if (TutorManager.Instance.isCurUpgradeTutorStepShowing(5))
            {
                TutorManager.Instance.finishedUpgradeTutor();
            }
        }
        else
        {
            setNextButton();
            isEquiped = isNextButton;
            nextButtonAction.ResetToBeginning();
            nextButtonAction.enabled = true;
            equipedSign.enabled = true;
            Settings.setBoardId(curBoardIndex, boardId);
            baordMaterial[curBoardIndex].shader = outLineShader;
        }
        hideNewHind();
    }
    private void leftButtonClick(GameObject root)
    {
        // Arrow clicks are ignored while the board info is animating. changeBoard handles stepping
        // across group boundaries.
        if (!boardShowManager.boardData.isActing())
        {
            changeBoard(curIndex - 1);
            boardShowManager.addBoardInfoAddAction(boardId, Settings.boardLevels[boardId]);
        }
    }
    private void rightButtonClick(GameObject root)
    {
        if (!boardShowManager.boardData.isActing())
        {
            changeBoard(curIndex + 1);
            boardShowManager.addBoardInfoAddAction(boardId, Settings.boardLevels[boardId]);
        }
    }
    private void stepRewardButtonClick(GameObject root)
    {
        // The screen hides without changing GameState before the step reward screen opens.
        addHideAction(false);
        stepRewardManager.addShowAction();
    }
    private void upgradeButtonClick(GameObject root)
    {
        if (boardShowManager.boardData.isActing())
        {
            return;
        }
        if (isCameraChanging)
        {
            return;
        }
        // Pays the next tier's price in dollars. On success the level rises and the labels and
        // panel refresh; if max is reached, the panel closes through the back handler and the buy
        // button is hidden. Tutorial step 3 then points at backBg, and a failed payment opens shop
        // tab 0.
        if (Settings.addDollarCnt(-AttributionInfo.boardData[boardId].boardData[Settings.getBoardLevel(boardId)].price))
        {
            Settings.BoardLevelUp(boardId);
            boardShowManager.addBoardInfoAddAction(boardId, Settings.boardLevels[boardId]);
            flushBoardLevel(boardId, Mathf.Max(Settings.boardLevels[boardId], 1));
            flushLeveUpPrice(boardId);
            if (!flushLevelUpData(boardId))
            {
                backButtonUngradeClick(backBg);
                flushBuyButtonShow(boardId);
            }
            if (TutorManager.Instance.isCurUpgradeTutorStepShowing(3))
            {
                TutorManager.Instance.finishedUpgradeTutor();
                TutorManager.Instance.addShowButtonClickTutor(backBg.transform.parent, backBg.transform, false);
            }
        }
        else
        {
            upManager.goToShopScreen(0);
        }
    }
    #endregion
}
