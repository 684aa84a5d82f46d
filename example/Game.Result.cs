// The scene table's game scenes: the win, fail and trick unlock panels.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    // The panels open over the game (UIGameScreenManager activates the win or fail panel with all
    // its children), so the trick unlock and rate panels, which the win panel opens later, are
    // their siblings, not their children.
    static void ResultPanels(Transform root)
    {
        GameObject win = ResultPanel("WinPanel", root, typeof(UIGameWinManager));
        UIGameWinManager winManager = win.GetComponent<UIGameWinManager>();
        winManager.winAction = win.GetComponent<TweenScale>();
        winManager.downButtonShowAction = win.GetComponentInChildren<TweenPosition>();
        winManager.winAction.onFinished.Add(new EventDelegate(winManager, "setWinActionFinished"));
        Transform buttons = winManager.downButtonShowAction.transform;
        winManager.menuButton = Place("Menu", buttons, typeof(UISprite));
        winManager.againButton = Place("Again", buttons, typeof(UISprite));
        winManager.nextButton = Place("Next", buttons, typeof(UISprite));
        winManager.missionLevel = Label("Level", win.transform);
        winManager.scoreLabel = Label("Score", win.transform);
        winManager.baseDollarLabel = Label("Dollars", win.transform);
        winManager.moreDollarLabel = Label("DollarsMore", win.transform);
        winManager.baseGoldLabel = Label("Gold", win.transform);
        winManager.moreGoldLabel = Label("GoldMore", win.transform);

        GameObject fail = ResultPanel("FailPanel", root, typeof(UIGameFailedManager));
        UIGameFailedManager failManager = fail.GetComponent<UIGameFailedManager>();
        failManager.winAction = fail.GetComponent<TweenScale>();
        failManager.downButtonShowAction = fail.GetComponentInChildren<TweenPosition>();
        failManager.winAction.onFinished.Add(new EventDelegate(failManager, "setWinActionFinished"));
        buttons = failManager.downButtonShowAction.transform;
        failManager.menuButton = Place("Menu", buttons, typeof(UISprite));
        failManager.retryButton = Place("Retry", buttons, typeof(UISprite));
        failManager.upgradeButton = Place("Upgrade", buttons, typeof(UISprite));
        failManager.missionLevel = Label("Level", fail.transform);
        failManager.scoreLabel = Label("Score", fail.transform);
        failManager.baseDollarLabel = Label("Dollars", fail.transform);
        failManager.moreDollarLabel = Label("DollarsMore", fail.transform);
        failManager.baseGoldLabel = Label("Gold", fail.transform);
        failManager.moreGoldLabel = Label("GoldMore", fail.transform);
        // The upgrade shortcuts wait parked above the screen and pop in on Upgrade.
        GameObject upgrade = Place("UpgradeGroup", fail.transform, typeof(TweenScale));
        upgrade.transform.localPosition = new Vector3(0, 800, 0);
        TweenScale pop = upgrade.GetComponent<TweenScale>();
        pop.from = Vector3.one * 0.5f;
        pop.duration = 0.3f;
        pop.enabled = false;
        failManager.upgradeGroup = upgrade.transform;
        failManager.roleUpgradeButton = Place("UpgradeRider", upgrade.transform, typeof(UISprite));
        failManager.baordUpgradeButton = Place("UpgradeBoard", upgrade.transform, typeof(UISprite));
        failManager.actionUpgradeButton = Place("UpgradeTrick", upgrade.transform, typeof(UISprite));
        failManager.upgradeBackButton = Place("UpgradeBack", upgrade.transform, typeof(UISprite));

        // The trick unlock panel: it pops in (then the gesture signs fade in), and plays the trick
        // on the 3D rider (the scene's Role3DActionManager) while Play is pressed.
        GameObject trick = Place("ActionShow", root, typeof(UIGameActionShowManager), typeof(TweenScale));
        UIGameActionShowManager show = trick.GetComponent<UIGameActionShowManager>();
        show.showTween = ResultPop(trick);
        show.showTween.onFinished.Add(new EventDelegate(show, "addShowAction_ForActionFinished"));
        show.backButton = Place("TrickBack", trick.transform, typeof(UISprite));
        show.playButton = Place("TrickPlay", trick.transform, typeof(UISprite));
        show.playTutorParent = show.playButton.transform;
        show.nextButton = Place("TrickNext", trick.transform, typeof(UISprite));
        show.winNextButton = winManager.nextButton.transform;
        show.actionSign = Place("TrickIcon", trick.transform, typeof(UISprite)).GetComponent<UISprite>();
        GameObject signs = Place("Signs", trick.transform, typeof(TweenAlpha));
        show.signContainer = signs.transform;
        TweenAlpha fadeIn = signs.GetComponent<TweenAlpha>();
        fadeIn.from = 0;
        fadeIn.duration = 0.3f;
        fadeIn.enabled = false;
        show.SignTween = fadeIn;
        show.sign = new List<UISprite>();
        show.plusSign = new List<UISprite>();
        for (int i = 0; i < 3; i++) show.sign.Add(Place("Sign" + (i + 1), signs.transform, typeof(UISprite)).GetComponent<UISprite>());
        for (int i = 0; i < 2; i++) show.plusSign.Add(Place("Plus" + (i + 1), signs.transform, typeof(UISprite)).GetComponent<UISprite>());
        show.action3DCamera = Place("TrickCamera", trick.transform, typeof(Camera)).GetComponent<Camera>();
        show.action3DCamera.enabled = false;
        winManager.actionShow = trick;

        // The rate prompt, asked once at the rate level; closing it opens the trick unlock panel.
        GameObject rate = Place("RatePanel", root, typeof(UIRateManager), typeof(TweenScale));
        UIRateManager rateManager = rate.GetComponent<UIRateManager>();
        rateManager.showAction = ResultPop(rate);
        rateManager.backButton = Place("RateBack", rate.transform, typeof(UISprite));
        rateManager.cancelButton = Place("RateLater", rate.transform, typeof(UISprite));
        rateManager.rateButton = Place("RateNow", rate.transform, typeof(UISprite));
        rateManager.actionShow = trick;
        winManager.RatePanel = rate;

        foreach (GameObject panel in new[] { win, fail, trick, rate }) panel.SetActive(false);
    }

    // A result panel: it pops in (its count-up waits for the end) and its buttons rise from below
    // once the count-up is done.
    static GameObject ResultPanel(string name, Transform root, System.Type manager)
    {
        GameObject panel = Place(name, root, manager, typeof(TweenScale));
        ResultPop(panel);
        GameObject buttons = Place("Buttons", panel.transform, typeof(TweenPosition));
        TweenPosition rise = buttons.GetComponent<TweenPosition>();
        rise.from = new Vector3(0, -200, 0);
        rise.duration = 0.4f;
        rise.enabled = false;
        buttons.transform.localPosition = rise.from;
        return panel;
    }

    static UITweener ResultPop(GameObject panel)
    {
        TweenScale pop = panel.GetComponent<TweenScale>();
        pop.from = Vector3.one * 0.5f;
        pop.duration = 0.4f;
        pop.enabled = false;
        return pop;
    }
}
