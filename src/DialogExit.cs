/*
 * Runs the quit-confirmation dialog, whose buttons quit the app (id 10), close the dialog (11) or
 * open more games (12). If a small full-screen ad is ready at show time, the dialog shows it and
 * moves its title up and buttons down by offsets that depend on orientation. Otherwise it uses a
 * centred layout and shows the feature view. MoveToPos is registered with Platform in OnAwakeInit
 * and removed in Dismiss, and it tweens back to the centred layout when Platform fires its
 * ad-closed listener.
 */
using UnityEngine;

public class DialogExit : Dialog, OnButtonClickListener
{
    /// <summary>
    /// 标题.
    /// </summary>
	public GameObject title;
    
	/// <summary>
	/// The button exit.
	/// </summary>
	public GameObject buttonExit;

    /// <summary>
    /// 更多游戏按钮.
    /// </summary>
    public GameObject buttonMoreGame;

    /// <summary>
    /// 取消按钮.
    /// </summary>
    public GameObject buttonCancel;


    #region dialog 基础方法
    /// <summary>
    /// 子类必须实现 返回dialog的key.
    /// <br/>用来记录自动添加 不可以和其它dialog的key冲突.
    /// </summary>
    /// <returns>The key.</returns>
    public override int Key()
    {
        return (int)WindowID.Dialog_Exit;
    }

    /// <summary>
    /// 只执行一次的初始化方法
    /// </summary>
    public override void OnAwakeInit()
    {
        // Portrait leaves more vertical room around the ad (240) than landscape (170); the
        // horizontal spacing is the same.
        if (Doodle.DConsts.isPortrait)
        {
            offsetY = 240;
            offsetX = 145;
        }
        else {
            offsetY = 170;
            offsetX = 145;
        }

        windowData.destroyAfterHide = true;

        GameHelper.InitButtonClickListener(buttonExit, 10, this);
        
        GameHelper.InitButtonClickListener(buttonCancel, 11, this);
        GameHelper.InitButtonClickListener(buttonMoreGame, 12, this);

        // Platform keeps a single ad-closed listener, and this registration replaces any earlier
        // one.
        Platform.Instance.RegisterFullScreenExitClosedListener(MoveToPos);
    }

    float offsetX = 0;
    float offsetY = 0;
    /// <summary>
    /// 窗口显示方法
    /// </summary>
    /// <param name="data"></param>
    public override void OnShowWindow(WindowCoreData data = null)
    {
        base.OnShowWindow(data);

        // When an exit ad will show, the buttons are spread to the edges by offsetY to leave room
        // for it; otherwise they sit on the centre line.
        if (Platform.IsFullScreenSmallReady())
        {
            Debug.Log("11111111111111");
            Platform.ShowFullScreenExitSmall();

            title.transform.localPosition = new Vector3(0, offsetY, 0);
            buttonExit.transform.localPosition = new Vector3(-offsetX, -offsetY, 0);
            buttonMoreGame.transform.localPosition = new Vector3(0, -offsetY, 0);
            buttonCancel.transform.localPosition = new Vector3(offsetX, -offsetY, 0);

            Platform.HideFeatureView();
        }
        else {
            Debug.Log("22222222222");
            title.transform.localPosition = new Vector3(0, 100, 0);
            buttonExit.transform.localPosition = new Vector3(-offsetX, 0, 0);
            buttonMoreGame.transform.localPosition = new Vector3(0, 0, 0);
            buttonCancel.transform.localPosition = new Vector3(offsetX, 0, 0);

            Platform.ShowFeatureView();
        }    
    }


    public void OnButtonClick(string buttonName, int buttonId)
    {
        switch (buttonId)
        {
            case 11:
                Platform.HideFullScreenSmall();
                Dismiss();
                break;
            case 10:
                // Schedules the notification alarm before Application.Quit ends the app.
                Platform.SetNotificationAlarm();
                Application.Quit();
                break;
            case 12:
                Platform.ShowMoreGames();
                Dismiss();
                break;

            // Closes the ad and recentres the buttons while keeping the dialog open; the dialog
            // closes only when no ad is showing.
            case 13:
                if (Platform.IsFullScreenSmallShowing())
                {
                    Platform.HideFullScreenSmall();
                    MoveToPos();
                }
                else
                {
                    Dismiss();
                }
                break;
        }
    }

    public override void Dismiss() {
        // Unregisters first because the dialog is destroyed after hiding, so a later ad-closed
        // event must not reach MoveToPos on it.
        Platform.Instance.UnRegisterFullScreenExitClosedListener(MoveToPos);
        base.Dismiss();
        Platform.HideFeatureView();
    }

    public void MoveToPos() {
        // Ignores the callback while the dialog is inactive or disabled. The tween targets match
        // the no-ad layout of OnShowWindow and are reached over 0.2 seconds.
        if (!gameObject.active) return;
        if (!isEnable) return;

        TweenPosition.Begin(title, 0.2f, new Vector3(0, 100, 0));
        TweenPosition.Begin(buttonExit, 0.2f, new Vector3(-offsetX, 0, 0));
        TweenPosition.Begin(buttonMoreGame, 0.2f, new Vector3(0, 0, 0));
        TweenPosition.Begin(buttonCancel, 0.2f, new Vector3(offsetX, 0, 0));
    }
    #endregion

}
