/*
 * Runs a small upgrade panel for one action. flushInfo fills a before row, a green after row and
 * the price, and the buy button spends dollars and raises the level. Show and hide slide the panel
 * between the origin and y 800 while hiding or restoring the 3D action preview. setActionManager
 * must be called before hiding, because hiding reads that screen manager and, after a purchase,
 * asks it to redraw the action's entry.
 */
using UnityEngine;
using System.Text;

public class ActionLevelUpSmallWindowManager : MonoBehaviour {
    public UIUpPanelManager upManager;
    public ActionScreem3DActionShowManager actionScreen3DActionManager;
    public GameObject backButton;

    public ActionItemManager preItem;
    public ActionItemManager curItem;
    public UILabel discribeInfo;

    public UILabel priceLabel;
    public GameObject buyButton;

    public UITweener showAction;

    Transform m_transform;

    StringBuilder str;
    int curIndex;
    UIActionScreenManager actionManager;
    bool isShow;
    bool isNeedFlush = false;
    
	void Start () {
        str = new StringBuilder();
        UIEventListener.GetPressSmall(backButton).onClick = backButtonClick;
        UIEventListener.GetPressSmall(buyButton).onClick = buyButtonClick;
        m_transform = transform;
        // Parks the panel off view until addShowAction moves it to the origin.
        m_transform.localPosition = new Vector3(0, 800, 0);
	}
	
	void Update () {
	}

    public void setActionManager(UIActionScreenManager manager)
    {
        actionManager = manager;
    }

    public void addShowAction(bool isShowCamera = true)
    {
        isShow = true;
        actionScreen3DActionManager.hide();
        if (isShowCamera)
        {
            GameState.Instance.addScreenKind(ScreenKind.ActionUpgradeScreen);
        }
        // Cleared on every open, so only purchases made while this panel is up trigger the redraw
        // on close.
        isNeedFlush = false;
        showAction.ResetToBeginning();
        showAction.enabled = true;
        m_transform.localPosition = Vector3.zero;
    }

    public void addHideAction(bool isShowCamera = true)
    {
        isShow = false;
        if (actionManager.isCanShow3DAction)
        {
            actionScreen3DActionManager.show();
        }
        if (isShowCamera)
        {
            GameState.Instance.removeScreenKind(ScreenKind.ActionUpgradeScreen);
        }
        m_transform.localPosition = new Vector3(0, 800, 0);

        if (isNeedFlush)
        {
            actionManager.flushActionInfo(curIndex);
        }
    }

    public bool flushInfo(int id)
    {
        // At or past maxLevel nothing is drawn and true is returned, which the buy handler uses to
        // close the panel.
        if (Settings.getActionLevel(id) >= AttributionInfo.actionData[id].maxLevel)
            return true;

        curIndex = id;
        // A Settings level of 2 gives index 1 for the before row and 2 for the after row, shown as
        // LV.2 and LV.3, with the price taken from entry 2.
        int level = Settings.getActionLevel(id) - 1;
        preItem.flushActionInfo(id, level);
        curItem.flushActionInfo(id, level + 1, Color.green);

        priceLabel.text = ZHelp.getNumFormat(str, AttributionInfo.actionData[id].actionData[level + 1].price);
        return false;
    }

    public bool IsShow
    {
        get { return isShow; }
    }

    void backButtonClick(GameObject root)
    {
        addHideAction();
    }
    void buyButtonClick(GameObject root)
    {
        // The price is read at the unchanged Settings level, the same entry flushInfo showed. When
        // addDollarCnt reports false, the shop opens instead.
        if (Settings.addDollarCnt(-AttributionInfo.getCurActionInfo(curIndex, Settings.getActionLevel(curIndex)).price))
        {
            Settings.ActionLevelUp(curIndex);
            isNeedFlush = true;
            if (flushInfo(curIndex))
            {
                addHideAction();
            }
        }
        else
        {
            upManager.goToShopScreen(0);
        }
    }
}
