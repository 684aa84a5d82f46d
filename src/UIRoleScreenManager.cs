/*
 * Runs the character selection screen: a carousel of seven entries, each drawn as one of two
 * models with one of its textures, plus buy, equip and navigation buttons and two sets of stat
 * bars. changeRole is the hub: it wraps the index, swaps model and texture, restarts the pose and
 * redraws the equip, price and hint state. flushPlayerInfo and addPlayerInfoAddAction fill the
 * bars. Show and hide move the panel between the origin and y 800 and register the screen with
 * GameState, while showAction animates side panels and the camera rig by tween group. Purchases
 * and the equipped choice are stored through Settings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class UIRoleScreenManager : MonoBehaviour {
    public UIUpPanelManager upManager;

    public Transform roleParent;
    Transform m_transform;
    public GameObject blackBg;
    public List<GameObject> roles;
    public Transform camera3D;

    public GameObject nextButton;
    public UILabel equipLabel;
    public UISprite equipSign;

    public GameObject actionButton;
    public UILabel priceLabel;
    public UISprite goldSign;
    public UISprite dollarSign;

    public GameObject leftButton;
    public GameObject rightButton;
    public GameObject buyButton;

    public UIBoardScreenManager boardManager;
    public UIActionScreenManager actionManager;

    public GameObject leftPart;
    public GameObject rightPart;
    public Transform rotateCamera;

    List<List<Texture>> roleTexture;
    public List<Texture> role1Texture;
    public List<Texture> role2Texture;

    public List<Material> roleMaterial;
    public int curRoleIndex;

    public UIProcessManager playerData;
    public UIProcessManager allData;

    public GameObject stepRewardButton;
    public UIStepRewardManager stepRewardManager;

    string roleActionName = "pose";
    Animation rolePoseAnimation;
    public UITweener shipAction;

    public Transform midArrow;

    public UISprite newSign;
    public UISprite hintSign;

    /// <summary>
    /// Tweeners on the left panel, the right panel and the camera rig, selected by tweenGroup in
    /// showAction.
    /// </summary>
    UITweener[] LeftActions;
    UITweener[] RightActions;
    UITweener[] cameraActions;

    GameObject role;
    bool isActive;
    UITweener nextButtonAction;
    public int curIndex = 3;
    int playerId;

    /// <summary>
    /// isNextButton is the button's current mode, and isEquiped remembers the mode last animated,
    /// so the button tween plays only when the mode changes.
    /// </summary>
    bool isNextButton = true;
    bool isEquiped = true;

    String nextStr = "NEXT";
    String equipStr = "EQUIP";

    public float dds = 1;

    UISprite boughtSprite;
    bool isBoughtState = true;
    StringBuilder str;

    int[] roleIndexMap;
    int[] roleModelMap;
    void Awake() {
        m_transform = transform;
        UIEventListener.GetPressSmall(leftButton).onClick += LeftButtonClick;
        UIEventListener.GetPressSmall(rightButton).onClick += RightButtonClick;
        UIEventListener.GetPressSmall(nextButton).onClick += NextButtonClick;
        UIEventListener.GetPressSmall(actionButton).onClick += ActionButtonClick;
        UIEventListener.GetPressSmall(buyButton).onClick += BuyButtonClick;

        UIEventListener.GetPressSmall(stepRewardButton).onClick += stepRewardButtonClick;

        boughtSprite = buyButton.GetComponent<UISprite>();
        LeftActions = leftPart.GetComponents<UITweener>();
        RightActions = rightPart.GetComponents<UITweener>();
        nextButtonAction = nextButton.GetComponent<UITweener>();

        // The rig that turns the camera is always camera3D's parent, replacing any value set in
        // the inspector.
        rotateCamera = camera3D.parent;
        cameraActions = rotateCamera.GetComponents<UITweener>();

        roleTexture = new List<List<Texture>>();
        roleTexture.Add(role1Texture);
        roleTexture.Add(role2Texture);

        str = new StringBuilder();

        // Entry i uses model roleModelMap[i] with texture roleIndexMap[i] from that model's list.
        // Entry 4 is model 1 with texture 0, and entry 5 is model 0 with texture 4, so the first
        // texture list needs five items and the second needs two.
        roleModelMap = new int[] { 0, 0, 0, 0, 1, 0, 1 };
        roleIndexMap = new int[] { 0, 1, 2, 3, 0, 4, 1 };
    }

	void Start () {
        // Shown and registered as the main screen only when mainScreenKind is 1; otherwise it is
        // hidden.
        if (UILoadingScreenManager.mainScreenKind == 1)
        {
            GameState.Instance.addScreenKind(ScreenKind.MainScreen);
            show();
            upManager.show();
        }
        else
        {
            hide();
        }
	}

    void resetRolePosition()
    {
        // Projects the midpoint of the two arrow buttons from the UI camera to the screen, then
        // into the main camera's world at depth 3, keeping roleParent's height, so the model sits
        // between the arrows.
        Vector3 pos = UICamera.mainCamera.WorldToScreenPoint((leftButton.transform.position + rightButton.transform.position) / 2.0f);
        pos.z = 3;
        pos = Camera.mainCamera.ScreenToWorldPoint(pos);
        pos.y = roleParent.position.y;
        roleParent.position = pos;
    }

    public void show()
    {
        isActive = true;
        GameState.Instance.addScreenKind(ScreenKind.RoleSelctScreen);
        m_transform.localPosition = Vector3.zero;
        Transform cameraRotate = camera3D.parent;
        UITweener[] actions = cameraRotate.GetComponents<UITweener>();
        // Group 0 tweens on the rig are stopped before the rig is set to a fixed pose, so they
        // cannot overwrite it.
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i].tweenGroup == 0)
                actions[i].enabled = false;
        }
        cameraRotate.localPosition = new Vector3(-2.75f, 3.1f, 8.95f);
        cameraRotate.localEulerAngles = new Vector3(9, 121, 0);
        camera3D.localPosition = Vector3.zero;
        camera3D.localEulerAngles = Vector3.zero;

        int id = Settings.curUsingPlayerIndex;
        // A pending new-role hint takes priority over the equipped role as the first entry shown.
        if (Settings.curHintRole != -1)
        {
            id = Settings.curHintRole;
        }

        initRoleId(id);
        // initRoleId must run first, since changeRole starts from the curIndex it sets.
        changeRole(curIndex);
        initPlayerDataShow(id);

        resetRolePosition();
    }

    /// <summary>
    /// Applies the equipped entry's texture to its model's material without building the model.
    /// </summary>
    public void goInGameInit()
    {
        initRoleId(Settings.curUsingPlayerIndex);
        int index = roleIndexMap[curIndex];
        roleMaterial[curRoleIndex].mainTexture = roleTexture[curRoleIndex][index];
    }
    void initPlayerDataShow(int playerId)
    {
        isBoughtState = Settings.isPlayerBought(playerId);
        flushPlayerInfo(playerId);
    }

    void initRoleId(int id)
    {
        // Ids wrap by the seven entries: id 9 becomes 2.
        playerId = id % roleModelMap.Length;
        curIndex = playerId;
        curRoleIndex = roleModelMap[curIndex];
    }

    public void hide()
    {
        GameState.Instance.removeScreenKind(ScreenKind.RoleSelctScreen);
        isActive = false;
        Destroy(role);
        role = null;
        // Reset because the role was destroyed, so the next setRole builds a new one even for the
        // same model.
        preRoleIndex = -1;
        m_transform.localPosition = new Vector3(0, 800, 0);
    }

    void setPosY(Transform tr,int y)
    {
        Vector3 pos = tr.localPosition;
        pos.y = y;
        tr.localPosition = pos;
    }

    int preRoleIndex = -1;
    bool changeRole(int index)
    {
        // Wraps one step past either end: -1 becomes 6, and 7 becomes 0.
        index = (index + roleIndexMap.Length) % roleIndexMap.Length;
        curIndex = index;
        curRoleIndex = roleModelMap[index];
        int roleTexIndex = roleIndexMap[index];

        // setRole must run before the pose restarts, because it refreshes rolePoseAnimation for
        // the current model.
        setRole(curRoleIndex);

        playerId = index;
        flushEquipButton(playerId);

        rolePoseAnimation.Stop();
        rolePoseAnimation.Play();

        roleMaterial[curRoleIndex].mainTexture = roleTexture[curRoleIndex][roleTexIndex];
        return true;
    }

    void flushPrice(int id)
    {
        PlayerAttribution attribution = AttributionInfo.playerAttribution[id];

        str.Length = 0;
        if (attribution.giftKind == GiftKind.gold)//GoldSign
        {
            str.Append(attribution.price);

            goldSign.enabled = true;
            dollarSign.enabled = false;
        }
        else if (attribution.giftKind == GiftKind.dollar)//DollarSign
        {
            goldSign.enabled = false;
            dollarSign.enabled = true;
            
            str.Append(attribution.price);
        }

        priceLabel.text = str.ToString();
    }

    void flushNewHint(int id)
    {
        if (Settings.curHintRole == id)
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

    /// <summary>
    /// Clears the global hint once; later calls do nothing while curHintRole is -1.
    /// </summary>
    void hideNewHind()
    {
        if (Settings.curHintRole != -1)
        {
            Settings.curHintRole = -1;
            newSign.alpha = 0;
            hintSign.enabled = false;
        }
    }
    void flushEquipButton(int id)
    {
        // There are three states. Not bought shows NEXT with the price and buy sprite, bought and
        // equipped shows the equip sign with NEXT, and bought otherwise shows EQUIP.
        equipSign.enabled = false;
        flushNewHint(id);

        if (!Settings.isPlayerBought(id))
        {
            setNextButton();
            flushPrice(id);

            boughtSprite.alpha = 1;
            isBoughtState = false;
        }
        else
        {
            if (id == Settings.curUsingPlayerIndex)
            {
                equipSign.enabled = true;
                setNextButton();
            }
            else
                setEquipButton();

            boughtSprite.alpha = 0;
            isBoughtState = true;
        }

        // Plays the button tween only when the mode differs from the last animated one.
        if (isEquiped != isNextButton)
        {
            isEquiped = isNextButton;
            nextButtonAction.ResetToBeginning();
            nextButtonAction.enabled = true;
        }
    }

    void setEquipButton()
    {
        isNextButton = false;
        equipLabel.text = equipStr;
    }

    void setNextButton()
    {
        isNextButton = true;
        equipLabel.text = nextStr;
    }



    public void addShowAction(bool showCamera = true)
    {
        shipAction.ResetToBeginning();
        shipAction.enabled = true;

        transform.localPosition = Vector3.zero;
        isActive = true;

        if (showCamera)
        {
            GameState.Instance.addScreenKind(ScreenKind.RoleSelctScreen);
            // With the camera, the rig tweens in group 2 start at once and the side panels in
            // group 1 follow after a 1 second delay. Without the camera, the panels start at once.
            showAction(cameraActions, 2, 0);
            showAction(LeftActions, 1, 1);
            showAction(RightActions, 1, 1);
        }
        else
        {
            showAction(LeftActions, 1, 0);
            showAction(RightActions, 1, 0);
        }

    }

    public void addHideAction(bool showCamera = true)
    {
        if (showCamera)
        {
            GameState.Instance.removeScreenKind(ScreenKind.RoleSelctScreen);
        }
        transform.localPosition = new Vector3(0, 800, 0);
        isActive = false;

        // Group 0 tweens on both side panels run with no delay.
        showAction(LeftActions, 0, 0);
        showAction(RightActions, 0, 0);
    }

    /// <summary>
    /// Restarts every tween in the given group from its beginning with the given delay, leaving the
    /// others untouched.
    /// </summary>
    void showAction(UITweener[] actions, int groupIndex, float deltaTime = 0)
    {
        for (int i = 0, imax = actions.Length; i < imax; i++)
        {
            if (actions[i].tweenGroup == groupIndex)
            {
                actions[i].delay = deltaTime;
                actions[i].ResetToBeginning();
                actions[i].enabled = true;
            }
        }
    }
    #region ButtonClick
    void NextButtonClick(GameObject root)
    {
        if (!isActive) return;
        // NEXT mode moves on to the board screen. EQUIP mode stores this entry as the equipped
        // one, switches to NEXT and animates the change. Either way the new-role hint is cleared.
        if (isNextButton)
        {
            shipAction.ResetToBeginning();
            shipAction.enabled = false;

            boardManager.addShowAction();
            addHideAction();
        }
        else
        {
            Settings.setPlayerId(curRoleIndex, playerId);
            equipSign.enabled = true;

            setNextButton();
            isEquiped = isNextButton;
            nextButtonAction.ResetToBeginning();
            nextButtonAction.enabled = true;
        }
        hideNewHind();
    }

    void LeftButtonClick(GameObject root)
    {
        // Ignored while the player bars are still animating.
        if (!playerData.isActing())
        {
            changeRole(curIndex - 1);
            addPlayerInfoAddAction(playerId);
        }
    }

    void RightButtonClick(GameObject root)
    {
        if (!playerData.isActing())
        {
            changeRole(curIndex + 1);
            addPlayerInfoAddAction(playerId);
        }
    }

    void BuyButtonClick(GameObject root)
    {
        if (isBoughtState) return;

        PlayerAttribution attribution = AttributionInfo.playerAttribution[playerId];

        // Dollar prices open shop tab 0 when they cannot be paid, and gold prices open tab 1.
        if (attribution.giftKind == GiftKind.dollar)
        {
            if (Settings.addDollarCnt(-attribution.price))
            {
                flushBoughtState();
            }
            else
            {
                upManager.goToShopScreen(0);
            }
        }
        else if (attribution.giftKind == GiftKind.gold)
        {
            if (Settings.addCoinCnt(-attribution.price))
            {
                flushBoughtState();
            }
            else
            {
                upManager.goToShopScreen(1);
            }
        }
    }

    void flushBoughtState()
    {
        // Marks the entry owned and switches the button to EQUIP with its tween.
        Settings.PlayerBuy(playerId);
        isBoughtState = true;

        boughtSprite.alpha = 0;

        setEquipButton();

        flushNewHint(playerId);

        nextButtonAction.ResetToBeginning();
        nextButtonAction.enabled = true;
    }
        
    void ActionButtonClick(GameObject root)
    {
        if (!isActive) return;

        // Hides only this panel's parts, leaving the screen registration and camera, before the
        // action screen opens.
        addHideAction(false);
        actionManager.addShowAction();
    }

    void stepRewardButtonClick(GameObject root)
    {
        // Unlike the action button, this works even while the screen is inactive.
        addHideAction(false);
        stepRewardManager.addShowAction();
    }
    #endregion

    #region FillPlayerData
    void flushPlayerInfo(int id)
    {
        PlayerAttribution maxPlayerInfo = AttributionInfo.maxPlayerAttribution;
        PlayerAttribution playerInfo = AttributionInfo.playerAttribution[id];

        playerData.flushName(playerInfo.name);
        // Each bar is the player's stat over the best player's: a contrlFactor of 6 against a
        // maximum of 8 gives 0.75.
        playerData.flushBlueBar(playerInfo.contrlFactor * 1.0f / maxPlayerInfo.contrlFactor,
                                        playerInfo.jumpHeight * 1.0f / maxPlayerInfo.jumpHeight,
                                        playerInfo.coinAddtion * 1.0f / maxPlayerInfo.coinAddtion,
                                        playerInfo.scoreAddtion * 1.0f / maxPlayerInfo.scoreAddtion);

        flushAllData(maxPlayerInfo,playerInfo);
    }

    void addPlayerInfoAddAction(int id)
    {
        PlayerAttribution maxPlayerInfo = AttributionInfo.maxPlayerAttribution;
        PlayerAttribution playerInfo = AttributionInfo.playerAttribution[id];

        playerData.flushName(playerInfo.name);

        float contrlBar = playerInfo.contrlFactor * 1.0f / maxPlayerInfo.contrlFactor;
        float jumpBar = playerInfo.jumpHeight * 1.0f / maxPlayerInfo.jumpHeight;
        float coinBar = playerInfo.coinAddtion * 1.0f / maxPlayerInfo.coinAddtion;
        float scoreBar = playerInfo.scoreAddtion * 1.0f / maxPlayerInfo.scoreAddtion;
        // Uses the same ratios as flushPlayerInfo, but hands them to addBlueBarRiseAction with 0.2
        // so the bars animate.
        playerData.addBlueBarRiseAction(contrlBar, jumpBar, coinBar, scoreBar, 0.2f);

        flushAllData(maxPlayerInfo, playerInfo);
    }

    void flushAllData(PlayerAttribution maxPlayerInfo, PlayerAttribution playerInfo)
    {
        // The combined bars share one scale, the best board plus the best player. Blue is the
        // player alone, and yellow adds the equipped board at its stored level. A jump of 4 with a
        // board jump of 3, against maxima of 8 and 6, gives 4/14 ≈ 0.29 and 7/14 = 0.5.
        int boardId = Settings.curUsingBoardIndex;
        BoardAttribution maxBoardInfo = AttributionInfo.maxBoardAttribution;
        BoardAttribution boardInfo = AttributionInfo.boardData[boardId].getBoardInfo(Settings.boardLevels[boardId]);

        float contrlBar = playerInfo.contrlFactor * 1.0f / (maxBoardInfo.contrlFactor + maxPlayerInfo.contrlFactor);
        float jumpBar = playerInfo.jumpHeight * 1.0f / (maxBoardInfo.jumpHeight + maxPlayerInfo.jumpHeight);
        float coinBar = playerInfo.coinAddtion * 1.0f / (maxBoardInfo.coinAddtion + maxPlayerInfo.coinAddtion);
        float scoreBar = playerInfo.scoreAddtion * 1.0f / (maxBoardInfo.scoreAddtion + maxPlayerInfo.scoreAddtion);
        allData.flushBlueBar(contrlBar, jumpBar, coinBar, scoreBar);

        contrlBar = (playerInfo.contrlFactor + boardInfo.contrlFactor) * 1.0f / (maxBoardInfo.contrlFactor + maxPlayerInfo.contrlFactor);
        jumpBar = (playerInfo.jumpHeight + boardInfo.jumpHeight) * 1.0f / (maxBoardInfo.jumpHeight + maxPlayerInfo.jumpHeight);
        coinBar = (playerInfo.coinAddtion + boardInfo.coinAddtion) * 1.0f / (maxBoardInfo.coinAddtion + maxPlayerInfo.coinAddtion);
        scoreBar = (playerInfo.scoreAddtion + boardInfo.scoreAddtion) * 1.0f / (maxBoardInfo.scoreAddtion + maxPlayerInfo.scoreAddtion);
        allData.flushYellowBar(contrlBar, jumpBar, coinBar, scoreBar);
    }
    #endregion
    #region role
    void setRole(int index)
    {
        // A new model is built only when the model index changes, and DestroyImmediate removes the
        // old one before its replacement is created.
        if (preRoleIndex != index)
        {
            preRoleIndex = index;
            if (role != null)
            {
                DestroyImmediate(role);
            }
            role = Instantiate(roles[index]);
            role.transform.parent = roleParent;
            role.transform.localPosition = new Vector3(-0.1f, 0, 0);
        }

        if (role != null)
        {
            // The Animation is fetched again and the pose clip set to half speed on every call,
            // even when the model is kept.
            rolePoseAnimation = role.GetComponent<Animation>();

            rolePoseAnimation[roleActionName].speed = 0.5f;
        }
    }
    #endregion
}
