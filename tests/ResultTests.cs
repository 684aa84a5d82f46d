/*
 * Checks what happens after a run. Runs are entered through loadGameScreen and the briefing and
 * ended with setGameWin or setGameLose. The win and fail panels are checked for credited rewards,
 * counting labels, buttons, rate and ad calls, and tutorial steps, and Menu confirms which screen
 * mainScreenKind opens on return. The second half uses Scene and Put to build small scenes of its
 * own for components no other script calls. Frames drives them frame by frame, and they cover coin
 * flights, counters, filling lines, tween groups, pulsing light, rotation, sprite sheets, screen
 * fitting and the blur effect.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class ResultTests
{
    // A player at these tutorial steps, started as the program starts.
    static void Returning(int tutorStep = 20, int upgradeStep = 20)
    {
        Harness.Start();
        // No reload here: the values are read when the game scene loads.
        Settings.curTutorStep = tutorStep;
        Settings.curUpgradeTutorStep = upgradeStep;
    }

    // A run of the mission, entered as the stage panel's Start enters it, past the briefing.
    static void Play(int mission)
    {
        // Sets the mission first, because loadGameScreen enters whichever mission Settings holds.
        Settings.curUsingMissionIndex = mission;
        UILoadingScreenManager.loadGameScreen();
        Briefing();
    }

    static void Briefing()
    {
        // Waits up to 30 frames for the briefing's OK button before tapping it.
        for (int i = 0; i < 30 && GameObject.Find("GamePrepare/OK") == null; i++) Engine.Frame();
        Harness.Run("tap OK", "wait 0.6");
        Assert.Equal(GameStatus.GameFind, GameState.Instance.gameState);
    }

    static void Menu(int kind, ScreenKind screen = ScreenKind.NULL)
    {
        for (int i = 0; i < 30 && Application.loadedLevelName != "MainScreen"; i++) Engine.Frame();
        // 0 is the main menu. A larger kind opens one menu screen directly, such as 1 riders, 2
        // boards and 3 tricks, as the upgrade shortcuts do.
        Assert.Equal(kind, UILoadingScreenManager.mainScreenKind);
        Harness.Run("wait 0.5");
        if (kind > 0) Assert.Equal(screen, GameState.Instance.getScreenKind());
    }

    static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
    static bool Active(string name) { return GameObject.Find(name) != null; }
    /// <summary>
    /// Counts exact matches only, so calls that carry arguments need their full text.
    /// </summary>
    static int Count(string call) { return AndroidActivity.Calls.FindAll(c => c == call).Count; }

    // Ends the run with a win (as the score reaching the aim does); the panel opens 1.5 s later,
    // pops in and counts up: what its first counter showed, frame by frame.
    static List<int> Win()
    {
        GameState.Instance.setGameWin();
        Harness.Run("wait 1.6", "tap Next");   // the buttons wait for the count-up
        Assert.True(Active("WinPanel"));
        List<int> counts = new List<int>();
        // Reads the counter 60 times, parsing thousands separators. The first read comes before
        // any frame of the count.
        Frames(60, () => counts.Add(int.Parse(Text("WinPanel/Gold"), NumberStyles.AllowThousands)));
        return counts;
    }

    // Ends the run as the clock running out does; the fail panel opens at once.
    static void Lose(string wait = "0.1")
    {
        GameState.Instance.setGameLose();
        Harness.Run("wait " + wait);
        Assert.True(Active("FailPanel"));
    }

    /// <summary>
    /// The finished task count feeds the task part of each reward.
    /// </summary>
    static int Tasks() { return Harness.Find<PointMananger>().taskManager.TaskFinishedCnt; }

    [Fact]
    public void AWonRunCreditsAndCountsTheRewardsAndItsButtonsGoOn()
    {
        Returning();
        Play(0);
        // Errors from loading are cleared, so NoErrors judges only the result flow.
        Engine.Errors.Clear();
        int dollars = Settings.getDollarCnt(), coins = Settings.getCointCnt();
        NormalModelData m = AttributionInfo.normalModelData[0];
        // A 2 s wait makes sure some time has been used.
        Harness.Run("wait 2");
        List<int> counts = Win();
        // The time reward is for the time used (the clock shows what is left, in hundredths).
        string[] t = Text("GameUI/Time").Split(':');
        // The clock shows minutes, seconds and hundredths left: "01:28:50" is 60 + 28 + 0.5 = 88.5
        // s, subtracted from gameTime.
        float used = m.gameTime - (int.Parse(t[0]) * 60 + int.Parse(t[1]) + int.Parse(t[2]) / 100f);
        int reward = m.baseReward + m.winReward + (int)(m.timeRewardFactor * used) + m.taskRewardFactor * Tasks();
        int first = m.firstPassReward + (int)(m.firstPassReward * (AttributionInfo.getCurPlayerInfo().coinAddtion + AttributionInfo.getCurBoardInfo().coinAddtion));
        // The time part is truncated, and a clock read a frame apart can lower it by one, so one
        // less is also accepted.
        Assert.InRange(Settings.getDollarCnt() - dollars, reward - 1, reward);
        Assert.Equal(coins + first, Settings.getCointCnt());
        // WinPanel/Dollars shows the first-pass coin amount, while the Gold counter counted the
        // dollars.
        Assert.Equal(first.ToString(), Text("WinPanel/Dollars"));
        // At least one frame showed a value partway, so the count was not a jump.
        Assert.Contains(counts, c => c > 0 && c < reward - 1);
        Assert.Equal(Settings.getDollarCnt() - dollars, counts[counts.Count - 1]);
        // Winning mission 0 raises the unlock level to 2.
        Assert.Equal(2, Settings.curUnlockLevel);

        // The rate level: the rate panel asks; rating now skips the trick panel.
        Assert.True(Active("RatePanel"));
        Harness.Run("tap RateNow");
        Assert.Equal(1, Count("internalRating"));
        Assert.True(Settings.isRated);
        Assert.False(Active("RatePanel") || Active("ActionShow"));

        // Again replays the mission: no rate panel, no first-pass reward this time.
        Harness.Run("tap Again");
        Briefing();
        Assert.False(Active("WinPanel"));
        Assert.Equal(0, Settings.curUsingMissionIndex);
        coins = Settings.getCointCnt();
        Win();
        // Again replays the mission, so no first-pass coins are paid a second time.
        Assert.Equal(coins, Settings.getCointCnt());
        Assert.False(Active("RatePanel"));

        // Next plays the next mission; its win asks for the ad; Menu goes back to the main menu.
        Harness.Run("tap Next");
        Briefing();
        Assert.Equal("1-2", Text("GamePrepare/Level"));
        int ads = Count("internalShowFullScreenSmall");
        Win();
        // The win of mission 1-2 asks for one full-screen ad, and the unlock level rises to 3.
        Assert.Equal(ads + 1, Count("internalShowFullScreenSmall"));
        Assert.Equal(3, Settings.curUnlockLevel);
        Harness.NoErrors();
        Harness.Run("tap Menu");
        Menu(0);
    }

    [Fact]
    public void ALostRunCreditsAndCountsTheRewardsAndItsButtonsLeadOn()
    {
        Returning();
        Play(0);
        Engine.Errors.Clear();
        int dollars = Settings.getDollarCnt(), coins = Settings.getCointCnt();
        NormalModelData m = AttributionInfo.normalModelData[0];
        Lose("0.8");
        int reward = m.baseReward + m.taskRewardFactor * Tasks();
        // A loss pays base plus tasks in dollars at once and no coins.
        Assert.Equal(dollars + reward, Settings.getDollarCnt());
        Assert.Equal(coins, Settings.getCointCnt());
        // 0.8 s in, the label is still counting, strictly between 0 and the reward; the range
        // needs a reward of at least 2.
        Assert.InRange(int.Parse(Text("FailPanel/Gold")), 1, reward - 1);
        Harness.Run("wait 1");
        Assert.Equal(reward.ToString(), Text("FailPanel/Gold"));
        Harness.NoErrors();

        // Upgrade shows the shortcuts (Back parks them again); each opens its screen of the menu.
        // Retry, after a visit to the menu, plays the mission again from its briefing.
        Harness.Run("tap Upgrade");
        Assert.Equal(Vector3.zero, GameObject.Find("UpgradeGroup").transform.localPosition);
        Harness.Run("tap UpgradeBack");
        // Back parks the shortcut group at y 800.
        Assert.Equal(800, GameObject.Find("UpgradeGroup").transform.localPosition.y);
        string[] shortcuts = { "UpgradeRider", "UpgradeBoard", "UpgradeTrick" };
        ScreenKind[] screens = { ScreenKind.RoleSelctScreen, ScreenKind.BoardSelctScreen, ScreenKind.ActionSelectScreen };
        for (int i = 0; i < 3; i++)
        {
            Harness.Run("tap Upgrade", "tap " + shortcuts[i]);
            // Each shortcut returns to the menu with kind i + 1 and its screen. A new run and loss
            // then bring back the fail panel for the next shortcut.
            Menu(i + 1, screens[i]);
            Play(0);
            Lose();
        }
        dollars = Settings.getDollarCnt();
        Harness.Run("tap Retry");
        Briefing();
        Assert.False(Active("FailPanel"));
        // Retry only replays, so the balance is unchanged until that run ends.
        Assert.Equal(dollars, Settings.getDollarCnt());
        Lose();
        Harness.Run("tap Menu");
        Menu(0);
    }

    [Fact]
    public void TheFailScreenUpgradeTutorialLeadsToTheBoardUpgrade()
    {
        Returning(20, 0);
        Play(0);
        Lose();
        TutorManager_root2 tutor = Harness.Find<TutorManager_root2>();
        Assert.True(tutor.isCurUpgradeTutorStepShowing(0));
        Harness.Run("tap Menu", "tap Retry");
        // While upgrade step 0 shows, Menu and Retry are ignored and the fail panel stays.
        Assert.True(Active("FailPanel"));

        Harness.Run("tap Upgrade");
        Assert.True(tutor.isCurUpgradeTutorStepShowing(1));
        Harness.Run("tap UpgradeRider", "tap UpgradeTrick", "tap UpgradeBack");
        // In step 1 only the board shortcut counts: rider, trick and back taps leave the group
        // shown.
        Assert.Equal(Vector3.zero, GameObject.Find("UpgradeGroup").transform.localPosition);

        Harness.Run("tap UpgradeBoard");
        // The board shortcut moves to step 2 and opens the board screen directly.
        Assert.Equal(2, Settings.curUpgradeTutorStep);
        Menu(2, ScreenKind.BoardSelctScreen);
    }

    [Fact]
    public void ATrickUnlockShowsAndPlaysTheTrickAndItsTutorialStepsGoOn()
    {
        Returning(9);
        Play(0);
        Win();
        // actionUnLock is 1-based, so one is subtracted to get the trick index. The trick is
        // locked until the win panel is left.
        int trick = AttributionInfo.normalModelData[0].actionUnLock - 1;
        Assert.Equal(0, Settings.getActionLevel(trick));
        Harness.Run("tap RateLater", "wait 0.5");
        Assert.Equal(1, Settings.getActionLevel(trick));
        TutorManager_root2 tutor = Harness.Find<TutorManager_root2>();
        // Leaving the rate panel unlocks the trick at level 1 and shows tutorial step 9.
        Assert.True(tutor.isCurTutorStepShowing(9));
        Harness.Run("tap TrickNext");
        Assert.True(Active("ActionShow"));

        Renderer playMark = Harness.Find<UIGameActionShowManager>().playRender;
        Animation rider = Harness.Find<Role3DActionManager>().GetComponentInChildren<Animation>();
        Harness.Run("tap TrickPlay");
        Assert.False(playMark.enabled);
        // Playing hides the mark and advances the unlocked trick's clip. After 1 s the mark is
        // back and step 10 shows.
        Assert.True(rider[ABCtrlUtil.ActionNames[(int)ABCtrlUtil.getActionKind(trick)]].time > 0);
        Harness.Run("wait 1");
        Assert.True(playMark.enabled);
        Assert.True(tutor.isCurTutorStepShowing(10));
        Harness.Run("tap TrickBack");
        // While step 10 shows, back is ignored and the show stays up.
        Assert.True(Active("ActionShow"));

        Harness.Run("tap TrickNext");
        Assert.False(Active("ActionShow"));
        Assert.True(tutor.isCurTutorStepShowing(11));
        Harness.Run("tap Menu", "tap Again");
        // At step 11 Menu and Again are ignored, so the win panel stays.
        Assert.True(Active("WinPanel"));

        Harness.Run("tap Next");
        // Next moves the tutorial to step 12 and enters the next mission, 1-2.
        Assert.Equal(12, Settings.curTutorStep);
        Briefing();
        Assert.Equal("1-2", Text("GamePrepare/Level"));
        Harness.NoErrors();
    }

    // A scene of the test's own, for the scripts no other script calls.
    static void Scene(Action place)
    {
        Harness.Reset();
        Engine.Scenes["result-test"] = place;
        // The builder is stored under the scene name and runs when LoadScene loads it.
        Engine.LoadScene("result-test");
    }

    static T Put<T>(string name, Transform parent, params Type[] more) where T : Component
    {
        GameObject go = SceneTable.Place(name, parent, more);
        // Uses a component Place already attached before adding a new one, so none is doubled.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// each runs before every frame, so the first reading is taken before any frame has passed.
    /// </summary>
    static void Frames(int n, Action each) { for (int i = 0; i < n; i++) { each(); Engine.Frame(); } }

    [Fact]
    public void CoinsFlyToTheCounterAndItCountsUpToTheBalance()
    {
        UILabel counter = null;
        MoneyFlyAction fly = null;
        Scene(() =>
        {
            Transform root = SceneTable.Place("UI Root", null, typeof(UIRoot)).transform;
            counter = Put<UILabel>("CoinLabel", root, typeof(TweenScale));
            counter.transform.localPosition = new Vector3(300, 200, 0);
            fly = Put<MoneyFlyAction>("MoneyFly", root);
            fly.UIRoot = root;
            fly.moneys = new List<UISprite>();
            for (int i = 0; i < 4; i++)
                fly.moneys.Add(Put<UISprite>("coin" + i, fly.transform, typeof(TweenAlpha), typeof(TweenScale), typeof(TweenPosition)));
        });
        Engine.Frame();
        MoneyActionManager money = new MoneyActionManager(counter);
        int before = Settings.getCointCnt();
        // The coins start at (-200, -100) and fly to the counter placed at (300, 200).
        money.addCoin(250, new Vector3(-200, -100, 0), 50, true);
        List<int> shown = new List<int>();
        // A "0" is put in front so an empty label parses as 0.
        Frames(60, () => { money.update(); shown.Add(int.Parse("0" + counter.text)); });
        Assert.Contains(shown, v => v > before && v < before + 250);
        Assert.Equal((before + 250).ToString(), counter.text);
        // Each flying coin ends within 0.01 of the counter and fully faded.
        Assert.All(fly.moneys, c => Assert.True((c.transform.localPosition - counter.transform.localPosition).magnitude < 0.01f && c.alpha == 0));
        Harness.NoErrors();
    }

    [Fact]
    public void TheCounterGetsItsOwnPivotBackAfterASpendAndAfterTwoQuickGains()
    {
        UILabel counter = null;
        Scene(() => counter = Put<UILabel>("CoinLabel", SceneTable.Place("UI Root", null, typeof(UIRoot)).transform, typeof(TweenScale)));
        Engine.Frame();
        MoneyActionManager money = new MoneyActionManager(counter);
        // A spend first: it counts down with no pulse.
        money.addCoin(-20);
        Frames(30, money.update);
        // The counter starts at the 50 starting gold, so a spend of 20 ends at 30, and the pivot
        // stays Center.
        Assert.Equal("30", counter.text);
        Assert.Equal(UIWidget.Pivot.Center, counter.pivot);

        // A second gain 0.2 s into the first one's pulse, on a label pinned top left.
        counter.pivot = UIWidget.Pivot.TopLeft;
        money.addCoin(10);
        Frames(6, money.update);
        // 0.2 s into the first pulse the pivot is Center.
        Assert.Equal(UIWidget.Pivot.Center, counter.pivot);
        money.addCoin(10);
        Frames(30, money.update);
        Assert.Equal("50", counter.text);
        // 30 + 10 + 10 = 50. After both gains the pinned TopLeft pivot is back, so the second gain
        // did not save the pulse's Center as the pivot to restore.
        Assert.Equal(UIWidget.Pivot.TopLeft, counter.pivot);
        Harness.NoErrors();
    }

    [Fact]
    public void LinesFillOneAfterAnother()
    {
        LineActionManager manager = null;
        Scene(() =>
        {
            manager = Put<LineActionManager>("Lines", null);
            manager.lines = new List<UISprite>();
            for (int i = 0; i < 3; i++) manager.lines.Add(Put<UISprite>("line" + i, manager.transform));
            manager.isStart = true;
        });
        Engine.Frames(4);
        Assert.Equal(new[] { true, false, false }, manager.lines.ConvertAll(l => l.enabled));
        Engine.Frames(5);
        Assert.Equal(new[] { true, true, false }, manager.lines.ConvertAll(l => l.enabled));
        Engine.Frames(20);
        Assert.All(manager.lines, l => Assert.True(l.enabled));
    }

    [Fact]
    public void GroupActionReplaysOnlyItsTweenGroup()
    {
        GroupActionMananger group = null;
        Scene(() =>
        {
            group = Put<GroupActionMananger>("Icon", null, typeof(TweenPosition), typeof(TweenScale));
            group.GetComponent<TweenPosition>().to = Vector3.one;
            TweenScale grow = group.GetComponent<TweenScale>();
            // The scale tween is put in group 1 and the position tween left out of it, and both
            // start disabled.
            grow.tweenGroup = 1;
            grow.from = Vector3.zero;
            grow.enabled = group.GetComponent<TweenPosition>().enabled = false;
        });
        Engine.Frame();
        group.playActionGroup(1);
        Engine.RunSeconds(1.1f);
        // Only group 1 played: the scale reached one, while the position tween never ran and stays
        // at zero.
        Assert.Equal(Vector3.one, group.transform.localScale);
        Assert.Equal(Vector3.zero, group.transform.localPosition);
    }

    [Fact]
    public void LightTweenPulseRepeats()
    {
        UISprite light = null;
        Scene(() =>
        {
            light = Put<UISprite>("Light", null, typeof(TweenAlpha), typeof(TweenPosition), typeof(LightTween));
            TweenAlpha fade = light.GetComponent<TweenAlpha>();
            fade.to = 0;
            // Each pulse fades alpha to 0 over 0.5 s. Any rise in alpha between frames counts as a
            // restart, and 90 frames must show at least three.
            fade.duration = 0.5f;
            // The editor hooked the pulse's end to LightTween.OnFinish.
            fade.onFinished.Add(new EventDelegate(light.GetComponent<LightTween>(), "OnFinish"));
        });
        int restarts = 0;
        float pre = 1;
        Frames(90, () => { if (light.alpha > pre) restarts++; pre = light.alpha; });
        Assert.True(restarts >= 3, "restarts: " + restarts);
    }

    [Fact]
    public void AutoRotateAndSpriteAnimatorRunOnTheClock()
    {
        AutoRotate rotate = null;
        MeshRenderer sheet = null;
        Scene(() =>
        {
            rotate = Put<AutoRotate>("Sun", null);
            sheet = Put<MeshRenderer>("Fire", null, typeof(SpriteAnimator));
        });
        Engine.RunSeconds(3.4f);
        // After 3.4 s the z rotation lies between 240 and 260 degrees.
        Assert.InRange(rotate.transform.localEulerAngles.z, 240f, 260f);
        Assert.Equal(4f, sheet.material.GetFloat("_TimeValue"));
        Engine.RunSeconds(13.9f);
        // _TimeValue is whole, so it steps rather than grows, and it is lower at 17.3 s than at
        // 3.4 s, so it wraps around.
        Assert.Equal(2f, sheet.material.GetFloat("_TimeValue"));
    }

    [Fact]
    public void UIRootAndContainerFitTheScreen()
    {
        Harness.Start();
        // After start the UI root keeps a manual height of 480.
        Assert.Equal(480, GameObject.Find("UI Root").GetComponent<UIRoot>().manualHeight);
        UIWidget bg = null;
        Scene(() =>
        {
            UIContainer fit = Put<UIContainer>("Container", null);
            bg = Put<UISprite>("Bg", fit.transform);
            fit.list = new List<UIWidget> { bg };
        });
        UIWidget fitted = bg.transform.parent.GetComponent<UIWidget>();
        // The container sizes itself and each listed widget to 800 by 480.
        Assert.Equal(new[] { 800, 480, 800, 480 }, new[] { fitted.width, fitted.height, bg.width, bg.height });
    }

    [Fact]
    public void FireBlurPassesTheCameraImageThroughItsMaterial()
    {
        FireBlur blur = null;
        Scene(() =>
        {
            blur = Put<FireBlur>("Camera", null, typeof(Camera));
            blur.curShader = Shader.Find("FireBlur");
            blur.Brightness = 0.6f;
            blur.Contrast = 1.3f;
        });
        Engine.Frame();
        // After one frame the material is built from curShader and carries Brightness and Contrast
        // as shader floats.
        Assert.Same(blur.curShader, blur.material.shader);
        Assert.Equal(0.6f, blur.material.GetFloat("_Brightness"));
        Assert.Equal(1.3f, blur.material.GetFloat("_Contrast"));
    }
}
