/*
 * Drives the game scene through a harness of console lines (tap, press, drag, release, wait) and
 * bare frames, then checks labels, sprites, game state, score and saved values. Play loads the
 * chapter scene for a mission and sets the mission and tutorial step. Catch then puts the rider on
 * the wave. TakeOff lifts him off the crest, and Jump wraps a take-off and a landing to measure
 * what the landing scores. Until steps frames up to a deadline and fails if its condition never
 * holds. The Player, Wave, State and Score properties look their objects up on each read, so they
 * follow whichever scene is current.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The game scene, from the level map's Start: the briefing, riding, tricks, tasks and energy,
// falling, the result and the game tutorial.
public class GameTests
{
    // The program's start as the level map's Start leaves it (the loading scene loads the chosen
    // level's chapter), for a player whose save holds the given tutorial step.
    static void Play(int mission = 0, int tutorStep = 20)
    {
        Harness.Reset();
        // Integer division picks the chapter: missions 0 to eachLevelCnt-1 give chapter 1, the
        // next eachLevelCnt give chapter 2, and so on.
        UILoadingScreenManager.jumpScreenKind = mission / GameDefine.eachLevelCnt + 1;
        Engine.LoadScene(UILoadingScreenManager.LoadingName);
        // The scene's name is ChangjingName followed by the chapter number, which is why a Retry
        // on mission 0 waits for "changjing1".
        string scene = UILoadingScreenManager.ChangjingName + UILoadingScreenManager.jumpScreenKind;
        // Allows up to 300 frames for the loading scene to hand over; if it has not, the assertion
        // below fails.
        for (int i = 0; i < 300 && Application.loadedLevelName != scene; i++) Engine.Frame();
        Assert.Equal(scene, Application.loadedLevelName);
        // The mission and tutorial step are written only once the chapter scene is current.
        // tutorStep defaults to 20, and the tutorial tests lower it to 1, 12 or 14.
        Settings.curUsingMissionIndex = mission;
        Settings.curTutorStep = tutorStep;
    }

    /// <summary>
    /// Looked up afresh on each read, so after a Retry or a second Play this finds the new scene's
    /// rider.
    /// </summary>
    static PlayerController Player { get { return Harness.Find<PlayerController>(); } }
    static OceanWave Wave { get { return Harness.Find<OceanWave>(); } }
    static GameState State { get { return GameState.Instance; } }
    static int Score { get { return Harness.Find<PointMananger>().TotleScore; } }
    /// <summary>
    /// The rider's yaw in degrees. Turned down the wave it reads 30 to 150; sent back after a fall
    /// it reads 270.
    /// </summary>
    static float Heading { get { return Player.PlayerRotationPart.localEulerAngles.y; } }

    static T Find<T>(string path) where T : Component
    {
        // When nothing is at the path, GameObject.Find returns null and GetComponent throws, so a
        // missing object fails the test here.
        return GameObject.Find(path).GetComponent<T>();
    }

    static string Text(string path) { return Find<UILabel>(path).text; }

    static void Until(Func<bool> done, float seconds)
    {
        // Budgets 30 frames per second and stops early once done. For example, Until(cond, 20)
        // tries at most 600 frames and Until(cond, 5) at most 150.
        for (int i = 0; i < seconds * 30 && !done(); i++) Engine.Frame();
        Assert.True(done(), "not reached by " + Time.time);
    }

    // OK, paddle up to the wave, and let go when it rises: the rider turns down it.
    static void Catch()
    {
        // The upward drag (0, 60) makes the rider paddle toward the wave.
        Harness.Run("tap OK", "wait 1", "press Wheel", "drag Wheel 0 60");
        Until(() => State.isGameStarting(), 20);
        Harness.Run("release Wheel");
        Until(() => State.isGaming(), 5);
    }

    // Up (and a little along) the face and off the crest.
    static void TakeOff()
    {
        Harness.Run("press Wheel", "drag Wheel 60 60");
        // Waits up to 450 frames for the rider to leave the face.
        Until(() => !Player.IsOnGround, 15);
        Harness.Run("release Wheel");
    }

    // A jump with the lines run in the air; returns the score landing adds.
    static int Jump(params string[] lines)
    {
        TakeOff();
        Harness.Run(lines);
        // The score is read after the air lines have run but before landing, so the difference is
        // only what landing adds: 105 for the bonus rider, 100 otherwise.
        int before = Score;
        Until(() => Player.IsOnGround, 5);
        return Score - before;
    }

    [Fact]
    public void TheBriefingShowsTheMissionAndOkStartsTheWaveFinding()
    {
        // Mission 6 is briefed as level 2-2.
        Play(6);
        Harness.Run("wait 0.5");
        Assert.Equal("2-2", Text("GamePrepare/Level"));
        Assert.Equal(GameDefine.levelName2, Text("GamePrepare/Region"));
        Assert.Equal("1,500", Text("GamePrepare/Target"));
        Assert.InRange(int.Parse(Text("GamePrepare/Temperature")), 10, 14);
        // The wind label carries an "mph" suffix, which is stripped before parsing. The
        // temperature and wind are only checked against ranges.
        Assert.InRange(int.Parse(Text("GamePrepare/WindSpeed").Replace("mph", "")), 44, 55);
        Assert.True(State.isGameOBState());
        // Before OK, the game UI sits 800 up and the wave lies below -100. After OK both are at
        // zero.
        Assert.Equal(800, GameObject.Find("GameUI").transform.localPosition.y);
        Assert.True(Wave.OceanPostion.y < -100);

        // The briefing state lasts past 0.3 s after OK, and the wave finding has begun by 0.6 s.
        Harness.Run("tap OK", "wait 0.3");
        Assert.True(State.isGameOBState());
        Harness.Run("wait 0.3");
        Assert.True(State.isGameFinding());
        Assert.Equal(Vector3.zero, GameObject.Find("GameUI").transform.localPosition);
        Assert.Equal(0, Wave.OceanPostion.y);
        Harness.Run("wait 1");
        // About 1.6 s after OK the clock reads 01:28, so it is counting down. The losing case
        // below runs out after roughly 90 s.
        Assert.StartsWith("01:28:", Text("GameUI/Time"));
        Harness.NoErrors();
    }

    [Fact]
    public void TheRiderPaddlesToTheWaveCatchesItAndSteersWithTheCameraFollowing()
    {
        Play();
        Harness.Run("tap OK", "wait 1", "press Wheel", "drag Wheel 0 60");
        // Records x after the drag so the next check measures one second of paddling.
        float x = Player.PlayerPos.x;
        Harness.Run("wait 1");
        // One second of paddling lowers x by 20 to 35, toward the wave.
        Assert.InRange(Player.PlayerPos.x, x - 35, x - 20);
        Until(() => State.isGameStarting(), 20);
        Harness.Run("release Wheel");
        Until(() => State.isGaming(), 5);
        // Once riding, the rider lies between the wave's position and its EdgeMaxX.
        Assert.InRange(Player.PlayerPos.x, Wave.OceanPostion.x, Wave.EdgeMaxX);
        Assert.InRange(Heading, 30, 150);

        // Up on the wheel: the rider turns up the face (toward 270) and climbs to the crest.
        float heading = Heading;
        x = Player.PlayerPos.x;
        Harness.Run("press Wheel", "drag Wheel 0 60", "wait 1");
        // A clockwise difference of -150 to -20 means he turned counterclockwise, toward 270.
        Assert.InRange(ZMyth.getClockwiseDiff(heading, Heading), -150, -20);
        Transform cam = Camera.main.transform;
        // Over 45 frames the camera must stay between 5 and 45 units from the rider on every
        // frame.
        for (int i = 0; i < 45; i++)
        {
            Engine.Frame();
            Assert.InRange((cam.position - Player.PlayerPos).magnitude, 5, 45);
        }
        // Either he climbed by more than one unit of x or he has already left the crest.
        Assert.True(Player.PlayerPos.x < x - 1 || !Player.IsOnGround);
        Harness.NoErrors();
    }

    [Fact]
    public void ATrickMadeInTheAirScoresOnLandingWithTheRidersBonusAndShowsItsIconAndRating()
    {
        Play();
        // This rider's bonus is what turns the trick's 100 into the 105 checked below.
        Settings.setPlayerId(1, 1);
        Catch();
        TakeOff();
        Harness.Run("press A", "release A");
        // The press and the trick's icon and rating show while he is still in the air, before any
        // score is added.
        Assert.Equal("UI_Game_a 1", Find<UISprite>("GameUI/Presses/Press1").spriteName);
        Assert.Equal("UI_Action_ICON08", Find<UISprite>("GameUI/Tricks/Icon1").spriteName);
        Assert.EndsWith("jump", Find<UISprite>("GameUI/Tricks/Rating").spriteName);
        Until(() => Player.IsOnGround, 5);
        Assert.Equal(105, Score);
        Assert.Equal("105", Text("GameUI/Score"));
        Harness.NoErrors();
    }

    [Fact]
    public void ATaskDoneInTheAirAddsItsScoreAndAFullEnergyBarGivesDoubleScoreUntilItDrains()
    {
        Play(5);
        Catch();
        // The first task of one press in the air (tasks are dealt at random).
        int k = 1;
        while (Find<UISprite>("GameUI/Tasks/Task" + k + "/Sign2").enabled || Find<UILabel>("GameUI/Tasks/Task" + k + "/Air").alpha < 1) k++;
        string task = "GameUI/Tasks/Task" + k;
        // A Sign1 sprite of "UI_Game_a 1" means the task wants A; anything else means B.
        string button = Find<UISprite>(task + "/Sign1").spriteName == "UI_Game_a 1" ? "A" : "B";
        Assert.Equal(100, Jump("press " + button, "release " + button));
        Harness.Run("wait 1.2");
        // 1.2 s after the 100 for the trick, the task's 75 has been added, giving 175.
        Assert.Equal(175, Score);
        Assert.Equal(1, Harness.Find<TaskManager>().TaskFinishedCnt);
        Assert.Equal("+75", Text(task + "/Score"));

        // Each score fills the bar by a fifth of it; a press before it is full does nothing.
        EnergyManager energy = Harness.Find<EnergyManager>();
        // Compared to three decimal places.
        Assert.Equal(0.45f, energy.getEnergyProcess(), 3);
        Harness.Run("tap Energy");
        Assert.False(energy.IsDoubleScore());
        while (energy.getEnergyProcess() < 1) Jump("press A", "release A");
        Assert.True(Find<UISprite>("GameUI/Energy/fullSign").enabled);
        // Energy is tapped in the air with a full bar, so this landing scores double: 200.
        Assert.Equal(200, Jump("press A", "release A", "tap Energy"));
        Assert.True(energy.IsDoubleScore());
        Until(() => !energy.IsDoubleScore(), 10);
        Assert.Equal(0, energy.getEnergyProcess());
        // The bar shown again runs down to the empty energy.
        Harness.Run("wait 5");
        // Five seconds later the shown bar has run down to half or less.
        Assert.InRange(energy.processBar.fillAmount, 0, 0.5f);
        // With double score over, a trick is back to 100.
        Assert.Equal(100, Jump("press A", "release A"));
        Harness.NoErrors();
    }

    [Fact]
    public void AfterAFallTheWaveIsSentBackAndTheRiderCatchesItAgain()
    {
        Play();
        Catch();
        // Down the face and along it to the wave's head, then up under its curl: the rider falls.
        Harness.Run("press Wheel", "drag Wheel -42 -42");
        // Rides until he is past both the wave's minZPos and its minXPos, then turns up under the
        // curl.
        Until(() => Player.PlayerPos.z < Wave.minZPos && Player.PlayerPos.x > Wave.minXPos, 15);
        Harness.Run("release Wheel", "press Wheel", "drag Wheel 0 60");
        Until(() => State.isGameFailed(), 3);
        Harness.Run("release Wheel");
        // A pause during the fall holds the camera's blend; it goes on after Resume.
        Harness.Run("tap Pause", "wait 0.5", "tap Resume");
        // The wave rolls over him and on; once the camera is back, it is sent back 250 away.
        Until(() => State.isGameFinding(), 10);
        Until(() => Player.PlayerPos.x - Wave.OceanPostion.x > 0, 5);
        // After the fall, the wave is placed 240 to 250 behind the rider in x.
        Assert.InRange(Player.PlayerPos.x - Wave.OceanPostion.x, 240, 250);
        // The pause during the fall must not leave the camera's height as NaN.
        Assert.False(float.IsNaN(Camera.main.transform.position.y));
        // Checked to one decimal place: he faces 270 again.
        Assert.Equal(270, Heading, 1);

        // Paddling up to it again; on it, the rider turns down it.
        Harness.Run("press Wheel", "drag Wheel 0 60");
        Until(() => State.isGameStarting(), 20);
        // The downward drag turns him down the wave once he has caught it.
        Harness.Run("release Wheel", "press Wheel", "drag Wheel 0 -60");
        Until(() => State.isGaming(), 5);
        Harness.NoErrors();
    }

    // The wake's three strips and the two fans of spray, watched every frame through a zig-zag along
    // the wave and a jump: no quad is left drawn where an earlier, longer pass put it (every drawn
    // triangle moves on with the water), and the spray's points along the rider's line move on
    // smoothly whether or not a section was added that frame (in the first 4 s, before a fan's 128
    // sections come round and its quads change places).
    [Fact]
    public void TheWakeAndTheSprayDrawOnlyWhatTheyHoldAndTheSprayMovesOnSmoothly()
    {
        Play();
        Catch();
        SurfTrailRender trail = Player.GetComponent<SurfTrailRender>();
        // The three wake strips and the left and right spray fans, each checked through its mesh.
        Component[] parts = { trail.skid[0], trail.skid[1], trail.skid[2], trail.fanSkidLeft, trail.fanSkidRight };
        // For each part, last holds the vertices of the previous frame and before those of the
        // frame ahead of it.
        Vector3[][] last = new Vector3[5][], before = new Vector3[5][];
        float start = Time.time;
        // Runs one console line, or one bare frame when given null, then checks every part.
        Action<string> step = line =>
        {
            if (line == null) Engine.Frame(); else Harness.Run(line);
            for (int k = 0; k < parts.Length; k++)
            {
                Mesh mesh = parts[k].GetComponent<MeshFilter>().mesh;
                Vector3[] v = mesh.vertices;
                int[] t = mesh.triangles;
                // Four vertices make a quad, so t[i] / 4 names the quad. A triangle with area
                // (squared cross product over 1e-8) whose three vertices sit exactly where they
                // were last frame was left behind.
                for (int i = 0; last[k] != null && i < t.Length; i += 3)
                {
                    Vector3 a = v[t[i]], b = v[t[i + 1]], c = v[t[i + 2]];
                    Assert.False(Vector3.Cross(b - a, c - a).sqrMagnitude > 1e-8f && a == last[k][t[i]] && b == last[k][t[i + 1]] && c == last[k][t[i + 2]],
                        parts[k].name + " left quad " + t[i] / 4 + " behind at " + Time.time);
                }
                // Only the fans (k 3 and 4) are checked, only once two earlier frames exist, and
                // only in the first 4 s. A quad counts only when both vertex pairs differ in all
                // three frames.
                for (int q = 0; k >= 3 && before[k] != null && Time.time < start + 4 && q < v.Length / 4; q++)
                    if (new[] { v, last[k], before[k] }.All(p => p[4 * q] != p[4 * q + 1] && p[4 * q + 2] != p[4 * q + 3]))
                        foreach (int i in k == 3 ? new[] { 4 * q + 1, 4 * q + 3 } : new[] { 4 * q, 4 * q + 2 })
                        {
                            // This is the second difference, the change in a point's step. For x
                            // going 0, 2, 4 the bend is 0; for 0, 2, 5 it is 1, which fails the
                            // under-1 check.
                            Vector3 bend = v[i] - 2 * last[k][i] + before[k][i];
                            Assert.True(new Vector2(bend.x, bend.z).magnitude < 1, parts[k].name + " point " + i + " jumps at " + Time.time);
                        }
                // Shifts the history by one frame.
                before[k] = last[k];
                last[k] = v;
            }
        };
        step("press Wheel");
        step("drag Wheel 60 -60");
        // 24 turns, each an alternating 120 drag up or down followed by 29 bare frames: 30 frames
        // per turn.
        for (int turn = 0; turn < 24; turn++)
        {
            step("drag Wheel 0 " + (turn % 2 == 0 ? 120 : -120));
            for (int f = 0; f < 29; f++) step(null);
        }
        Assert.True(State.isGaming());
        step("release Wheel");
        step("press Wheel");
        step("drag Wheel 60 60");
        // Up to 450 frames to take off, then up to 150 to land and 30 more on the water.
        for (int f = 0; f < 450 && Player.IsOnGround; f++) step(null);
        Assert.False(Player.IsOnGround);
        step("release Wheel");
        for (int f = 0; f < 150 && !Player.IsOnGround; f++) step(null);
        for (int f = 0; f < 30; f++) step(null);
        Assert.True(Player.IsOnGround);
        Harness.NoErrors();
    }

    [Fact]
    public void ReachingTheTargetWinsAndTheClockRunningOutLoses()
    {
        Play();
        Catch();
        int tricks = 0;
        // Jumps until the score reaches 400, counting the jumps.
        for (; Score < 400; tricks++) Jump("press A", "release A");
        Assert.True(State.isGameSucceed());
        // The win, its points and its tricks count toward their achievements.
        Assert.Equal(new float[] { 1, Score, tricks }, Settings.achieveValue[0..3]);
        Assert.True(State.IsGameOver());
        Harness.Run("wait 1.6");
        Assert.True(GameObject.Find("WinPanel").activeInHierarchy);
        Harness.NoErrors();

        // A fresh Play restarts the scene for the losing case.
        Play();
        // Without a catch, no trick scores. After 89 s he is still riding or finding, and the loss
        // comes within 2 s more.
        Harness.Run("tap OK", "wait 89");
        Assert.True(State.isGaming() || State.isGameFinding());
        Until(() => State.isGameLose(), 2);
        Harness.Run("wait 0.5");
        Assert.Equal("00:00:00", Text("GameUI/Time"));
        Assert.True(GameObject.Find("FailPanel").activeInHierarchy);
        Assert.Null(GameObject.Find("WinPanel"));
        Harness.NoErrors();
    }

    [Fact]
    public void PauseStopsTheClockAndResumeRetryAndMenuDoWhatTheySay()
    {
        Play();
        Harness.Run("tap Pause");
        // Before OK, Pause opens no panel.
        Assert.Null(GameObject.Find("PausePanel"));
        Harness.Run("tap OK", "wait 2", "tap Pause");
        Assert.NotNull(GameObject.Find("PausePanel"));
        Assert.Equal(0, Time.timeScale);
        string clock = Text("GameUI/Time");
        float x = Player.PlayerPos.x;
        // Two paused seconds change neither the clock nor the rider's x.
        Harness.Run("wait 2");
        Assert.Equal(clock, Text("GameUI/Time"));
        Assert.Equal(x, Player.PlayerPos.x);

        Harness.Run("tap Resume", "wait 1");
        Assert.Null(GameObject.Find("PausePanel"));
        Assert.Equal(1, Time.timeScale);
        Assert.NotEqual(clock, Text("GameUI/Time"));

        Harness.Run("tap Pause", "tap Retry");
        // Retry reloads chapter 1 for mission 0 and returns to the briefing, with OK present and
        // the time scale back at 1.
        Until(() => Application.loadedLevelName == "changjing1" && GameObject.Find("GamePrepare/OK") != null, 5);
        Assert.True(State.isGameOBState());
        Assert.Equal(1, Time.timeScale);
        Harness.NoErrors();

        // Menu leaves for the main menu and restores the time scale.
        Harness.Run("tap OK", "wait 1", "tap Pause", "tap Menu");
        Until(() => Application.loadedLevelName == UILoadingScreenManager.MainMenuName, 5);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ANewPlayersGameTutorialShowsEachStepUntilItIsDoneAndKeepsIt()
    {
        Play(0, 1);   // the menu's Play has saved step 1
        TutorManager tutor = TutorManager.Instance;
        Harness.Run("wait 0.5");
        Assert.True(Showing(1));
        // At step 1 the tutorial sits under the briefing panel.
        Assert.Equal("GamePrepare", tutor.transform.parent.name);
        Harness.Run("tap OK");
        Until(() => Showing(2), 3);
        Assert.Equal("Surfing forward to the top of the wave", tutor.discribeLabel.text);
        // Step 2 holds the game at time scale 0 until the wheel is pressed and dragged.
        Assert.Equal(0, Time.timeScale);
        Harness.Run("press Wheel", "drag Wheel 0 60");
        Assert.Equal(1, Time.timeScale);
        Until(() => State.isGameStarting(), 20);
        Harness.Run("release Wheel");
        Until(() => Showing(3), 10);
        Assert.Equal("Slide up to make a stunt", tutor.discribeLabel.text);
        Assert.Equal(0, Time.timeScale);
        Harness.Run("press Wheel", "drag Wheel 0 60");
        Until(() => Showing(4), 15);
        Assert.Equal("Press A to make a stunt", tutor.discribeLabel.text);
        Harness.Run("release Wheel", "press A", "release A");
        Until(() => Showing(5), 10);
        Harness.Run("press Wheel", "drag Wheel 0 60");
        Until(() => Showing(6), 15);
        Harness.Run("release Wheel", "press A", "release A");
        Until(() => Player.IsOnGround, 5);
        // Steps 4 to 6 have shown, yet the saved step is still 1.
        Assert.Equal(1, Settings.curTutorStep);
        Harness.Run("wait 2", "press Wheel", "drag Wheel 60 60");
        Until(() => Showing(7), 15);
        Assert.Equal("Press B to make a stunt", tutor.discribeLabel.text);
        Harness.Run("release Wheel", "press B", "release B");
        // The B press moves the saved step straight from 1 to 8.
        Assert.Equal(8, Settings.curTutorStep);
        Until(() => Showing(8), 5);
        Assert.Equal("Make stunts to reach the target score", tutor.discribeLabel.text);
        // After 0.6 s a tap on the tutorial closes it and saves step 9. After Quit, PlayerPrefs
        // holds 9 under "TutorStep".
        Harness.Run("wait 0.6", "tap TutorManager");
        Assert.False(tutor.IsShowingTutor());
        Assert.Equal(9, Settings.curTutorStep);
        Engine.Quit();
        Assert.Equal(9, PlayerPrefs.GetInt("TutorStep"));
        Harness.NoErrors();
    }

    /// <summary>
    /// True while the given tutorial step is the one on screen.
    /// </summary>
    static bool Showing(int step) { return TutorManager.Instance.isCurTutorStepShowing(step); }

    [Fact]
    public void TheTaskBarsHintShowsAsTheTasksComeAndATapClosesAndKeepsIt()
    {
        // From saved step 12, the task bar's hint (step 13) appears once the rider has caught the
        // wave.
        Play(0, 12);
        Catch();
        Until(() => Showing(13), 3);
        Assert.Equal("Get more scores by making the stunts in the taskbar", TutorManager.Instance.discribeLabel.text);
        Assert.Equal(0, Time.timeScale);
        Harness.Run("wait 0.6", "tap TutorManager");
        Assert.False(TutorManager.Instance.IsShowingTutor());
        Assert.Equal(1, Time.timeScale);
        Engine.Quit();
        // Closing the hint leaves step 14 saved after Quit.
        Assert.Equal(14, PlayerPrefs.GetInt("TutorStep"));
        Harness.NoErrors();
    }

    // From mission 13 the tutorial takes the rider down into the tube (under the head's lip), through
    // its stunt (A then A) and out again; he rides on.
    [Fact]
    public void TheRiderRidesDownIntoTheTubeMakesItsStuntAndComesOutToRideOn()
    {
        // Mission 12 at step 14 leads into the tube steps.
        Play(12, 14);
        Catch();
        Until(() => Showing(14), 3);
        // A leftward drag takes him down into the tube, where GameControlInput reports
        // IsUnderWater.
        Harness.Run("press Wheel", "drag Wheel -60 0");
        Until(() => Showing(15), 5);
        Assert.True(Harness.Find<GameControlInput>().IsUnderWater);
        Assert.Equal("Press A to make a stunt in the wave", TutorManager.Instance.discribeLabel.text);
        Harness.Run("press A", "release A");
        Until(() => Showing(16), 1);
        Harness.Run("press A", "release A");
        Until(() => Showing(17), 1);
        // A rightward drag brings him out.
        Harness.Run("release Wheel", "press Wheel", "drag Wheel 60 0");
        Until(() => !Harness.Find<GameControlInput>().IsUnderWater, 3);
        Assert.Equal(18, Settings.curTutorStep);
        // The two A presses in the tube score 150 in all.
        Assert.Equal(150, Score);
        Assert.Equal(1, Settings.achieveValue[4]);   // the tube stunts' achievement
        float z = Player.PlayerPos.z;
        Harness.Run("wait 0.5");
        // Within 0.5 s his z rises by more than 5: he rides on.
        Assert.True(Player.PlayerPos.z > z + 5);
        Harness.NoErrors();
    }

    [Fact]
    public void ATrickGoesOnOnlyAlongOwnedStepsAndPressesOffItsBarAreRefused()
    {
        Play();
        // Owning step 2 lets A continue with a second A.
        Settings.ActionLevelUp(2);   // A then A
        Catch();
        Harness.Run("press A", "release A");
        // A press on the water shows no press bar.
        Assert.Null(GameObject.Find("GameUI/Presses"));
        TakeOff();
        Harness.Run("press A", "release A");
        Assert.Equal("UI_Game_a 1", Find<UISprite>("GameUI/Presses/Press1").spriteName);
        // After one A no icon shows yet. Without the owned step the same press showed ICON08.
        Assert.Null(Find<UISprite>("GameUI/Tricks/Icon1").spriteName);
        // A second A goes on; the B that follows is refused, so a third press never shows.
        Harness.Run("press A", "release A", "press B", "release B");
        Assert.Equal("UI_Game_a 1", Find<UISprite>("GameUI/Presses/Press2").spriteName);
        Assert.False(Find<UISprite>("GameUI/Presses/Press3").enabled);
        Assert.Equal("UI_Action_ICON09", Find<UISprite>("GameUI/Tricks/Icon1").spriteName);
        Until(() => Player.IsOnGround, 5);
        Assert.Equal(200, Score);
        Harness.NoErrors();
    }
}
