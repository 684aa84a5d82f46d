/*
 * A rating dialog that is destroyed once hidden: its two buttons report ids 10 and 11 to
 * OnButtonClick, where 10 calls Platform.Rating and then dismisses, and 11 only dismisses.
 */
using UnityEngine;

public class DialogRate : Dialog, OnButtonClickListener
{
    /// <summary>
    /// 评价按钮.
    /// </summary>
    public GameObject buttonRate;

    /// <summary>
    /// 取消按钮.
    /// </summary>
    public GameObject buttonCancel;

    public override int Key()
    {
        // Must be unique among dialog keys.
        return (int)WindowID.Dialog_Rating;
    }

    public override void OnAwakeInit()
    {
        windowData.destroyAfterHide = true;

        // These ids must match the cases in OnButtonClick; any other id is ignored there.
        GameHelper.InitButtonClickListener(buttonRate, 10, this);
        GameHelper.InitButtonClickListener(buttonCancel, 11, this);
    }

    public void OnButtonClick(string buttonName, int buttonId)
    {
        switch (buttonId)
        {
            case 10:
                Platform.Rating();
                Dismiss();
                break;
            case 11:
                Dismiss();
                break;
        }
    }
}
