using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class ResultTests
{
    // A player at the given tutorial steps, started as the program starts.
    static void Returning(int tutorStep = 20, int upgradeStep = 20)
    {
        Harness.Start();
        Settings.curTutorStep = tutorStep;
        Settings.curUpgradeTutorStep = upgradeStep;
    }

    // A run of the mission, entered as the stage panel's Start enters it, past the briefing.
    static void Play(int mission)
    {
        Settings.curUsingMissionIndex = mission;
        UILoadingScreenManager.loadGameScreen();
        Briefing();
    }

    static void Briefing()
    {
        for (int i = 0; i < 30 && GameObject.Find("GamePrepare/OK") == null; i++) Engine.Frame();
        Harness.Run("tap OK", "wait 0.6");
        Assert.Equal(GameStatus.GameFind, GameState.Instance.gameState);
    }

    static void Menu(int kind)
    {
        for (int i = 0; i < 30 && Application.loadedLevelName != "MainScreen"; i++) Engine.Frame();
        Assert.Equal(kind, UILoadingScreenManager.mainScreenKind);
    }

    static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
    static bool Active(string name) { return GameObject.Find(name) != null; }
    static int Count(string call) { return AndroidActivity.Calls.FindAll(c => c == call).Count; }

    // Ends the run with a win (as the score reaching the aim does); the panel opens 1.5 s later,
    // pops in and counts up; returns what its first counter showed frame by frame.
    static List<int> Win()
    {
        GameState.Instance.setGameWin();
        Harness.Run("wait 1.6");
        List<int> counts = new List<int>();
        Frames(60, () => counts.Add(int.Parse(Text("WinPanel/Gold"), NumberStyles.AllowThousands)));
        return counts;
    }

    // Time and task rewards of the run that just ended (the clock label is in hundredths).
    static int TimeAndTasks(NormalModelData m)
    {
        string[] t = Text("GameUI/Time").Split(':');
        float used = m.gameTime - (int.Parse(t[0]) * 60 + int.Parse(t[1]) + int.Parse(t[2]) / 100f);
        return (int)(m.timeRewardFactor * used) + m.taskRewardFactor * Harness.Find<PointMananger>().taskManager.TaskFinishedCnt;
    }

    [Fact]
    public void AWonRunCreditsAndCountsTheRewardsAndItsButtonsGoOn()
    {
        Returning();
        Play(0);
        Engine.Errors.Clear();
        int dollars = Settings.getDollarCnt(), coins = Settings.getCointCnt();
        NormalModelData m = AttributionInfo.normalModelData[0];
        Assert.Equal(0, Settings.getActionLevel(m.actionUnLock - 1));
        List<int> counts = Win();
        float factor = AttributionInfo.playerAttribution[Settings.curUsingPlayerIndex].coinAddtion + AttributionInfo.getCurBoardInfo().coinAddtion;
        int reward = m.baseReward + m.winReward + TimeAndTasks(m), first = m.firstPassReward + (int)(factor * m.firstPassReward);
        Assert.InRange(Settings.getDollarCnt() - dollars, reward - 1, reward);
        Assert.Equal(coins + first, Settings.getCointCnt());
        Assert.Contains(counts, c => c > 0 && c < reward - 1);
        Assert.Equal(Settings.getDollarCnt() - dollars, counts[counts.Count - 1]);
        Assert.Equal(first.ToString(), Text("WinPanel/Dollars"));
        Assert.Equal("1-1", Text("WinPanel/Level"));
        Assert.Equal(2, Settings.curUnlockLevel);

        // The rate level: the rate panel asks, and closing it shows the unlocked trick.
        Assert.True(Active("RatePanel"));
        Harness.Run("tap RateLater");
        Assert.False(Active("RatePanel"));
        Assert.True(Active("ActionShow"));
        Assert.Equal(1, Settings.getActionLevel(m.actionUnLock - 1));
        ActionKind trick = ABCtrlUtil.getActionKind(m.actionUnLock - 1);
        UIGameActionShowManager show = Harness.Find<UIGameActionShowManager>();
        Animation rider = Harness.Find<Role3DActionManager>().GetComponentInChildren<Animation>();
        Harness.Run("wait 0.5", "tap TrickPlay");
        Assert.False(show.playRender.enabled);
        Assert.True(rider[ABCtrlUtil.ActionNames[(int)trick]].time > 0);
        Harness.Run("wait 1");
        Assert.True(show.playRender.enabled);
        Harness.Run("tap TrickBack");
        Assert.False(Active("ActionShow"));
        Harness.NoErrors();

        // Again replays the mission: no rate panel, no trick, no first-pass reward this time.
        Harness.Run("tap Again");
        Briefing();
        Assert.Equal(0, Settings.curUsingMissionIndex);
        coins = Settings.getCointCnt();
        Win();
        Assert.Equal(coins, Settings.getCointCnt());
        Assert.False(Active("RatePanel") || Active("ActionShow"));

        // Next plays the next mission; its win asks for the ad; Menu goes back to the main menu.
        Harness.Run("tap Next");
        Briefing();
        Assert.Equal(1, Settings.curUsingMissionIndex);
        Assert.Equal("1-2", Text("GamePrepare/Level"));
        int ads = Count("internalShowFullScreenSmall");
        coins = Settings.getCointCnt();
        Win();
        Assert.Equal(ads + 1, Count("internalShowFullScreenSmall"));
        Assert.True(Settings.getCointCnt() > coins);
        Assert.Equal(3, Settings.curUnlockLevel);
        Harness.NoErrors();
        Harness.Run("tap Menu");
        Menu(0);
    }

    // Ends the run as the clock running out does; the fail panel opens at once.
    static void Lose(float seconds)
    {
        GameState.Instance.setGameLose();
        Harness.Run("wait " + seconds.ToString(CultureInfo.InvariantCulture));
        Assert.True(Active("FailPanel"));
    }

    [Fact]
    public void ALostRunCreditsAndCountsTheRewardsAndItsButtonsLeadOn()
    {
        Returning();
        Play(0);
        Engine.Errors.Clear();
        int dollars = Settings.getDollarCnt(), coins = Settings.getCointCnt();
        NormalModelData m = AttributionInfo.normalModelData[0];
        Lose(0.8f);
        int reward = m.baseReward + m.taskRewardFactor * Harness.Find<PointMananger>().taskManager.TaskFinishedCnt;
        Assert.Equal(dollars + reward, Settings.getDollarCnt());
        Assert.Equal(coins, Settings.getCointCnt());
        Assert.InRange(int.Parse(Text("FailPanel/Gold")), 1, reward - 1);
        Harness.Run("wait 1");
        Assert.Equal(reward.ToString(), Text("FailPanel/Gold"));
        Assert.Equal("1-1", Text("FailPanel/Level"));
        Harness.NoErrors();

        // Retry plays the mission again from its briefing.
        Harness.Run("tap Retry");
        Briefing();
        Assert.Equal("1-1", Text("GamePrepare/Level"));

        // Upgrade shows the shortcuts (Back parks them again); each opens its screen of the menu.
        Lose(0.1f);
        Harness.Run("tap Upgrade");
        Assert.Equal(Vector3.zero, GameObject.Find("UpgradeGroup").transform.localPosition);
        Harness.Run("tap UpgradeBack");
        Assert.Equal(800, GameObject.Find("UpgradeGroup").transform.localPosition.y);
        Harness.NoErrors();
        string[] shortcuts = { "UpgradeRider", "UpgradeBoard", "UpgradeTrick" };
        ScreenKind[] screens = { ScreenKind.RoleSelctScreen, ScreenKind.BoardSelctScreen, ScreenKind.ActionSelectScreen };
        for (int i = 0; i < 3; i++)
        {
            Harness.Run("tap Upgrade", "tap " + shortcuts[i]);
            Menu(i + 1);
            Harness.Run("wait 0.5");
            Assert.Equal(screens[i], GameState.Instance.getScreenKind());
            Play(0);
            Lose(0.1f);
        }
        Harness.Run("tap Menu");
        Menu(0);
    }

    [Fact]
    public void TheWinButtonsWaitForTheCountUpAndRatingNowSkipsTheTrickPanel()
    {
        Returning();
        Play(0);
        GameState.Instance.setGameWin();
        Harness.Run("wait 1.8", "tap Next", "tap Again", "tap Menu");
        Assert.True(Active("WinPanel"));
        Assert.Equal(0, Settings.curUsingMissionIndex);
        Harness.Run("wait 1.5", "tap RateNow");
        Assert.Equal(1, Count("internalRating"));
        Assert.True(Settings.isRated);
        Assert.False(Active("RatePanel") || Active("ActionShow"));
        Harness.NoErrors();
    }

    [Fact]
    public void TheFailScreenUpgradeTutorialLeadsToTheBoardUpgrade()
    {
        Returning(20, 0);
        Play(0);
        Lose(0.1f);
        TutorManager_root2 tutor = Harness.Find<TutorManager_root2>();
        Assert.True(tutor.isCurUpgradeTutorStepShowing(0));
        Harness.Run("tap Menu", "tap Retry");
        Assert.True(Active("FailPanel"));

        Harness.Run("tap Upgrade");
        Assert.True(tutor.isCurUpgradeTutorStepShowing(1));
        Harness.Run("tap UpgradeRider", "tap UpgradeTrick", "tap UpgradeBack");
        Assert.Equal(Vector3.zero, GameObject.Find("UpgradeGroup").transform.localPosition);
        Assert.Equal(0, Settings.curUpgradeTutorStep);

        Harness.Run("tap UpgradeBoard");
        Assert.Equal(2, Settings.curUpgradeTutorStep);
        Menu(2);
        Harness.Run("wait 0.5");
        Assert.Equal(ScreenKind.BoardSelctScreen, GameState.Instance.getScreenKind());
    }

    [Fact]
    public void TheTrickUnlockTutorialGoesFromPlayToNextToTheWinPanelsNext()
    {
        Returning(9);
        Play(0);
        Win();
        Harness.Run("tap RateLater", "wait 0.5");
        TutorManager_root2 tutor = Harness.Find<TutorManager_root2>();
        Assert.True(tutor.isCurTutorStepShowing(9));
        Harness.Run("tap TrickNext");
        Assert.True(Active("ActionShow"));

        Harness.Run("tap TrickPlay", "wait 1");
        Assert.True(tutor.isCurTutorStepShowing(10));
        Harness.Run("tap TrickBack");
        Assert.True(Active("ActionShow"));

        Harness.Run("tap TrickNext");
        Assert.False(Active("ActionShow"));
        Assert.True(tutor.isCurTutorStepShowing(11));
        Harness.Run("tap Menu", "tap Again");
        Assert.True(Active("WinPanel"));

        Harness.Run("tap Next");
        Assert.Equal(12, Settings.curTutorStep);
        Briefing();
        Assert.Equal(1, Settings.curUsingMissionIndex);
    }

    // Loads a small scene of the test's own (for the scripts no other script calls).
    static void Scene(Action place)
    {
        Harness.Reset();
        Engine.Scenes["result-test"] = place;
        Engine.LoadScene("result-test");
    }

    static T Put<T>(string name, Transform parent, params Type[] more) where T : Component
    {
        GameObject go = SceneTable.Place(name, parent, more);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static void Frames(int n, Action each)
    {
        for (int i = 0; i < n; i++) { each(); Engine.Frame(); }
    }

    [Fact]
    public void CoinsFlyToTheCounterAndItCountsUpToTheBalance()
    {
        UILabel counter = null;
        MoneyFlyAction fly = null;
        Scene(() =>
        {
            Transform root = SceneTable.Place("UI Root", null, typeof(UIRoot)).transform;
            counter = Put<UILabel>("CoinLabel", root, typeof(UILabel), typeof(TweenScale));
            counter.transform.localPosition = new Vector3(300, 200, 0);
            fly = Put<MoneyFlyAction>("MoneyFly", root);
            fly.UIRoot = root;
            fly.moneys = new List<UISprite>();
            for (int i = 0; i < 4; i++)
            {
                UISprite coin = Put<UISprite>("coin" + i, fly.transform, typeof(UISprite), typeof(TweenAlpha), typeof(TweenScale), typeof(TweenPosition));
                foreach (UITweener t in coin.GetComponents<UITweener>()) t.enabled = false;
                fly.moneys.Add(coin);
            }
        });
        Engine.Frame();
        MoneyActionManager money = new MoneyActionManager(counter);
        money.init();
        int before = Settings.getCointCnt();
        money.addCoin(250, new Vector3(-200, -100, 0), 50, true);
        Assert.Equal(before + 250, Settings.getCointCnt());
        List<int> shown = new List<int>();
        Frames(60, () => { money.update(); shown.Add(int.Parse("0" + counter.text)); });
        Assert.Contains(shown, v => v > before && v < before + 250);
        Assert.Equal((before + 250).ToString(), counter.text);
        Assert.All(fly.moneys, c => Assert.True((c.transform.localPosition - counter.transform.localPosition).magnitude < 0.01f && c.alpha == 0));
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
            for (int i = 0; i < 3; i++) manager.lines.Add(Put<UISprite>("line" + i, manager.transform, typeof(UISprite)));
            manager.isStart = true;
        });
        Engine.Frames(4);
        Assert.Equal(new[] { true, false, false }, manager.lines.ConvertAll(l => l.enabled));
        Assert.InRange(manager.lines[0].fillAmount, 0.3f, 0.9f);
        Engine.Frames(5);
        Assert.Equal(new[] { true, true, false }, manager.lines.ConvertAll(l => l.enabled));
        Assert.Equal(1f, manager.lines[0].fillAmount);
        Engine.Frames(20);
        Assert.All(manager.lines, l => Assert.True(l.enabled));
    }

    [Fact]
    public void GroupActionReplaysOnlyItsTweenGroup()
    {
        GroupActionMananger group = null;
        Scene(() =>
        {
            group = Put<GroupActionMananger>("Icon", null, typeof(UISprite), typeof(TweenPosition), typeof(TweenScale));
            TweenPosition move = group.GetComponent<TweenPosition>();
            move.to = new Vector3(50, 0, 0);
            move.enabled = false;
            TweenScale grow = group.GetComponent<TweenScale>();
            grow.tweenGroup = 1;
            grow.from = Vector3.zero;
            grow.enabled = false;
        });
        Engine.Frame();
        group.playActionGroup(1);
        Assert.Equal(Vector3.zero, group.transform.localScale);
        Engine.RunSeconds(1.1f);
        Assert.Equal(Vector3.one, group.transform.localScale);
        Assert.Equal(Vector3.zero, group.transform.localPosition);
    }

    [Fact]
    public void LightTweenPulseRepeats()
    {
        UISprite light = null;
        Scene(() =>
        {
            light = Put<UISprite>("Light", null, typeof(UISprite), typeof(TweenAlpha), typeof(TweenPosition), typeof(LightTween));
            TweenAlpha fade = light.GetComponent<TweenAlpha>();
            fade.from = 1;
            fade.to = 0;
            fade.duration = 0.5f;
            light.GetComponent<TweenPosition>().to = new Vector3(0, 30, 0);
            // The editor hooked the pulse's end to LightTween.OnFinish.
            fade.onFinished.Add(new EventDelegate(light.GetComponent<LightTween>(), "OnFinish"));
        });
        int restarts = 0;
        float pre = 1;
        Frames(90, () => { if (light.alpha > pre) restarts++; pre = light.alpha; });
        Assert.True(restarts >= 3, "restarts: " + restarts);
        Harness.NoErrors();
    }

    [Fact]
    public void AutoRotateTurnsOnceEveryPeriod()
    {
        AutoRotate rotate = null;
        Scene(() => rotate = Put<AutoRotate>("Sun", null));
        Engine.RunSeconds(0.5f);
        Assert.InRange(rotate.transform.localEulerAngles.z, 80f, 100f);
        Engine.RunSeconds(2f);
        Assert.InRange(rotate.transform.localEulerAngles.z, 80f, 100f);
    }

    [Fact]
    public void SpriteAnimatorStepsThroughSixteenFrames()
    {
        MeshRenderer sheet = null;
        Scene(() => sheet = Put<MeshRenderer>("Fire", null, typeof(MeshRenderer), typeof(SpriteAnimator)));
        Engine.RunSeconds(3.4f);
        Assert.Equal(4f, sheet.material.GetFloat("_TimeValue"));
        Engine.RunSeconds(13.9f);
        Assert.Equal(2f, sheet.material.GetFloat("_TimeValue"));
    }

    [Fact]
    public void UIRootAndContainerFitTheScreen()
    {
        UIRoot root = null;
        UIWidget bg = null;
        Scene(() =>
        {
            root = Put<UIRoot>("UI Root", null, typeof(UIRoot), typeof(UIRootExtend));
            UIContainer fit = Put<UIContainer>("Container", root.transform);
            bg = Put<UISprite>("Bg", fit.transform, typeof(UISprite));
            fit.list = new List<UIWidget> { bg };
            fit.offsetX = 10;
            fit.offsetY = 20;
        });
        Assert.Equal(480, root.manualHeight);
        UIWidget fitted = root.GetComponentInChildren<UIContainer>().GetComponent<UIWidget>();
        Assert.Equal(new[] { 800, 480, 810, 500 }, new[] { fitted.width, fitted.height, bg.width, bg.height });
    }

    [Fact]
    public void FireBlurPassesTheCameraImageThroughItsMaterial()
    {
        FireBlur blur = null;
        Scene(() =>
        {
            blur = Put<FireBlur>("Camera", null, typeof(Camera), typeof(FireBlur));
            blur.curShader = Shader.Find("FireBlur");
            blur.Brightness = 0.6f;
            blur.Contrast = 1.3f;
        });
        Engine.Frame();
        Assert.Same(blur.curShader, blur.material.shader);
        Assert.Equal(0.6f, blur.material.GetFloat("_Brightness"));
        Assert.Equal(1.3f, blur.material.GetFloat("_Contrast"));
        Harness.NoErrors();
    }
}
