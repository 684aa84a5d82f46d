// The scene table's game scenes ("changjing1".."changjing6").
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    /// <summary>
    /// Builds one game scene. Each frame's Start pass walks Engine's object list in registration
    /// order, and so does the waking after the build. Which Place call comes first therefore
    /// decides whose Awake and Start run first, and the ordering notes below rest on this. The
    /// chapter picks the ocean and, for 2 and 6, the camera's rain.
    /// </summary>
    static void Game(int chapter)
    {
        // Registers the rider and board builders first, under the same "Game/Rider"+i and
        // "Game/Board"+i keys that the Resources.Load calls below ask for.
        RegisterGamePrefabs();
        Place("GameState", null, typeof(GameState));
        // Before the ocean: GameStartingCtrl's Start keeps the wave's height before the wave's own
        // Start hides it under the sea for the briefing.
        GameObject control = Place("GameControl", null, typeof(GameControlInput), typeof(GameStartingCtrl));
        control.tag = "GameControlInput";
        // The wave is kept so the rider can be placed relative to it and its transform handed to
        // GameStartingCtrl at the end.
        OceanWave wave = Ocean(chapter);

        // The rider: placed before the camera, whose Start reads what the player's Start sets up.
        GameObject player = Place("Player", null, typeof(PlayerController), typeof(PlayerFootPosition), typeof(SurfTrailRender));
        PlayerController playerCtrl = player.GetComponent<PlayerController>();
        // The rider's chain is Player, then PlayerAngle, then PlayerRotationPart. The role, both
        // feet and the trail's reference all hang from the innermost part, so the 270° yaw below
        // turns them together while Player itself stays unrotated.
        Transform angle = Place("PlayerAngle", player.transform).transform;
        Transform rotation = Place("PlayerRotationPart", angle).transform;
        rotation.localEulerAngles = new Vector3(0, 270, 0);   // facing the wave
        playerCtrl.playerPos = player.transform;
        playerCtrl.playerAngle = angle;
        playerCtrl.PlayerRotationPart = rotation;
        playerCtrl.roleParent = Place("Role", rotation).transform;
        // RiderPrefabs makes a fresh list on each call, so this list and Role3D's below hold the
        // same prefabs without being one list.
        playerCtrl.roles = RiderPrefabs();
        playerCtrl.boards = new List<GameObject>();
        // One board per entry of GameDefine.boardTextureName, so boards[i] is the prefab built for
        // name i; a load that is not a GameObject becomes null through as rather than throwing.
        for (int i = 0; i < GameDefine.boardTextureName.Length; i++) playerCtrl.boards.Add(Resources.Load("Game/Board" + i) as GameObject);
        playerCtrl.jumpEdgeDis = 5f;           // the rider takes off within 5 of the crest
        playerCtrl.viscousForceStep1 = 40f;    // the drag from 40 to 60 goes on from the drag below 40
        PlayerFootPosition feet = player.GetComponent<PlayerFootPosition>();
        // The feet sit 1 either side of the rotation part along its local z, 2 apart, and turn
        // with it.
        feet.leftFoot = Place("LeftFoot", rotation).transform;
        feet.leftFoot.localPosition = new Vector3(0, 0, -1);
        feet.rightFoot = Place("RightFoot", rotation).transform;
        feet.rightFoot.localPosition = new Vector3(0, 0, 1);
        SurfTrailRender trail = player.GetComponent<SurfTrailRender>();
        trail.PlayerRotationPart = rotation;
        // The trail meshes hang from a root object rather than from the player, so their
        // transforms do not follow the rider.
        GameObject trails = Place("SurfTrail", null);
        // Three Skidmarks plus a left and a right FanShapeSkidMarks, each on its own object with
        // its own MeshFilter and MeshRenderer.
        trail.skid = new Skidmarks[3];
        for (int i = 0; i < 3; i++) trail.skid[i] = Place("Skid" + i, trails.transform, typeof(Skidmarks), typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<Skidmarks>();
        trail.fanSkidLeft = Place("FanLeft", trails.transform, typeof(FanShapeSkidMarks), typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<FanShapeSkidMarks>();
        trail.fanSkidRight = Place("FanRight", trails.transform, typeof(FanShapeSkidMarks), typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<FanShapeSkidMarks>();

        // Both blurs start off; this camera's FastBlur goes to UIGameScreenManager as
        // blurGameCamera in GameInterface.
        GameObject cam = Place("Main Camera", null, typeof(Camera), typeof(SmoothPosFollow), typeof(FastBlur));
        cam.tag = "MainCamera";
        cam.GetComponent<SmoothPosFollow>().target = player.transform;
        cam.GetComponent<SmoothPosFollow>().isHasRain = chapter == 2 || chapter == 6;   // the cold, windy chapters
        cam.GetComponent<FastBlur>().enabled = false;
        // A child of the camera, so the underwater controller moves with it.
        Place("UnderWater", cam.transform, typeof(UnderWaterCtrl));
        GameObject boxes = Place("Boxes", null, typeof(BoxManager));
        // One box is the template BoxManager holds; set inactive during the build, it is skipped
        // when the scene's objects are woken.
        boxes.GetComponent<BoxManager>().box = Place("Box", boxes.transform, typeof(MeshRenderer));
        boxes.GetComponent<BoxManager>().box.SetActive(false);
        GameObject role3D = Place("Role3D", null, typeof(Role3DActionManager));
        role3D.GetComponent<Role3DActionManager>().roles = RiderPrefabs();

        // The rider starts where the game puts him when it sends the wave back: 250 ahead of the
        // wave along x, 140 along z.
        wave.player = player.transform;
        // With the wave at (10, 0, 20), for instance, the rider starts at (260, 0, 160), level
        // with the wave.
        player.transform.position = wave.transform.position + new Vector3(250, 0, 140);
        // GameStartingCtrl is handed both transforms only here, once the wave and the rider exist.
        control.GetComponent<GameStartingCtrl>().ocean_transform = wave.transform;
        control.GetComponent<GameStartingCtrl>().player = player.transform;

        // The interface comes last, taking the main camera for GameCtrl and for the blur switch.
        GameInterface(cam.GetComponent<Camera>());
    }

    static List<GameObject> RiderPrefabs()
    {
        // One entry per name in GameDefine.roleTextureName, in order, so roles[i] is the rider
        // built for name i.
        List<GameObject> roles = new List<GameObject>();
        for (int i = 0; i < GameDefine.roleTextureName.Length; i++) roles.Add(Resources.Load("Game/Rider" + i) as GameObject);
        return roles;
    }

    // The interface: the briefing, the wheel and the A/B buttons, clock, score and energy, tasks,
    // trick icons, pause panel, the tutorials and the result panels.
    static void GameInterface(Camera mainCamera)
    {
        GameObject root = Place("UI Root", null, typeof(UIRoot), typeof(UIRootExtend), typeof(GameCtrl), typeof(PointMananger), typeof(UIGameScreenManager));
        GameCtrl gameCtrl = root.GetComponent<GameCtrl>();
        // Leaves actionHelpManager null when the scene's fields are bound; otherwise the binder
        // would fill it with a placed one or a new blank object.
        Engine.KeepEmpty(gameCtrl, "actionHelpManager");
        gameCtrl.mainCamera = mainCamera;
        UIGameScreenManager screen = root.GetComponent<UIGameScreenManager>();
        // The UI camera's blur also starts off and goes to UIGameScreenManager as blurUICamera;
        // NoBlurCamera is a third camera beside it.
        GameObject uiCam = Place("Camera", root.transform, typeof(Camera), typeof(UICamera), typeof(FastBlur));
        uiCam.GetComponent<FastBlur>().enabled = false;
        screen.blurGameCamera = mainCamera.GetComponent<FastBlur>();
        screen.blurUICamera = uiCam.GetComponent<FastBlur>();
        screen.camera_noBlur = Place("NoBlurCamera", root.transform, typeof(Camera)).GetComponent<Camera>();

        // The briefing; the black screen fades in on OK (group 1), which starts the game, and out
        // as the game's interface comes (group 2).
        GameObject ob = Place("GameOB", root.transform, typeof(UIGameOBScreenManager));
        UIGameOBScreenManager obManager = ob.GetComponent<UIGameOBScreenManager>();
        Transform prepare = Place("GamePrepare", root.transform).transform;
        obManager.GamePrepareUIContainer = prepare;
        obManager.levelLabel = Label("Level", prepare);
        obManager.regionLabel = Label("Region", prepare);
        obManager.temperatureLabel = Label("Temperature", prepare);
        obManager.windSpeedLabel = Label("WindSpeed", prepare);
        obManager.aimScoreLabel = Label("Target", prepare);
        obManager.gameOBOKButton = Place("OK", prepare, typeof(UISprite));
        GameObject black = Place("BlackBg", root.transform, typeof(UISprite));
        // Alpha 0, so the black screen starts clear for group 1's fade up from 0.
        black.GetComponent<UISprite>().alpha = 0;
        // addGameStartAction is named by a string, so renaming that method breaks this link
        // without a compile error.
        Fade(black, 1, 0, 1, 0.5f).onFinished.Add(new EventDelegate(obManager, "addGameStartAction"));
        Fade(black, 2, 1, 0, 0.5f);
        obManager.blackBg = black;

        Transform game = Place("GameUI", root.transform).transform;
        obManager.GameUIContainer = game;
        gameCtrl.leftWheelButton = Place("Wheel", game, typeof(UISprite));
        // The knob is a child of the wheel, so it moves with the wheel.
        gameCtrl.PosCtrlButton = Place("Knob", gameCtrl.leftWheelButton.transform, typeof(UISprite)).transform;
        gameCtrl.RightABGroup = Place("AB", game);
        gameCtrl.rightButtonA = Place("A", gameCtrl.RightABGroup.transform, typeof(UISprite));
        gameCtrl.rightButtonB = Place("B", gameCtrl.RightABGroup.transform, typeof(UISprite));
        screen.settingButton = Place("Pause", game, typeof(UISprite));
        screen.GameLeftTime = Label("Time", game);
        Energy(game);
        Tasks(game);
        Tricks(game);

        // The pause panel and its three buttons are built inactive, so none of them wakes with the
        // scene.
        GameObject pause = Place("PausePanel", root.transform, typeof(UISprite));
        screen.pausePanel = pause;
        screen.settingResume = Place("Resume", pause.transform, typeof(UISprite));
        screen.settingMenu = Place("Menu", pause.transform, typeof(UISprite));
        screen.settingRetry = Place("Retry", pause.transform, typeof(UISprite));
        pause.SetActive(false);

        // Two tutorial overlays, each with its own manager type; Tutor fills whichever of the two
        // it finds.
        Tutor(Place("TutorManager", root.transform, typeof(TutorManager), typeof(UISprite)));
        Tutor(Place("TutorManager_root2", root.transform, typeof(TutorManager_root2), typeof(UISprite)));

        ResultPanels(root.transform);
        // ResultPanels must have run first. Passing true lets the lookup find panels that are
        // inactive, and [0] throws if no such panel exists.
        screen.winPanel = root.GetComponentsInChildren<UIGameWinManager>(true)[0].gameObject;
        screen.failedPanel = root.GetComponentsInChildren<UIGameFailedManager>(true)[0].gameObject;
    }

    // The score and the energy bar; a press on the full bar burns it for double score.
    static void Energy(Transform game)
    {
        GameObject bar = Place("Energy", game, typeof(EnergyManager), typeof(UISprite));
        EnergyManager energy = bar.GetComponent<EnergyManager>();
        energy.processBar = Place("Bar", bar.transform, typeof(UISprite)).GetComponent<UISprite>();
        energy.processBar.width = 200;
        energy.processScrollingBar = Place("ScrollingBar", bar.transform, typeof(UISprite)).GetComponent<UISprite>();
        energy.processPosSign = Place("Sign", bar.transform, typeof(UISprite)).transform;
        // The fire sprite and its TweenScale both start off; fireAction is that same object's
        // tween, so switching it on animates the fire.
        energy.fire = Place("Fire", bar.transform, typeof(UISprite), typeof(TweenScale)).GetComponent<UISprite>();
        energy.fire.enabled = false;
        energy.fireAction = energy.fire.GetComponent<TweenScale>();
        energy.fireAction.enabled = false;
        energy.totleScore = Label("Score", game);
    }

    // The task bar: three tasks, each an A/B combination to do in the air (or in the tube). Its hint
    // (tutorial step 13) lifts every widget of the bar above the hint's background, 30 at most
    // (TutorManager): a task's line is its background and its shine, and the hint's own sprite lies
    // beside the bar.
    static void Tasks(Transform game)
    {
        GameObject bar = Place("Tasks", game, typeof(TaskManager));
        TaskManager tasks = bar.GetComponent<TaskManager>();
        tasks.TutorSprite = Place("TaskTutor", game, typeof(UISprite)).GetComponent<UISprite>();
        tasks.taskItems = new TaskItemManager[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject item = Place("Task" + (i + 1), bar.transform, typeof(TaskItemManager), typeof(TweenPosition), typeof(TweenScale));
            // Items stack 40 apart downward: Task1 at y 0, Task2 at -40, Task3 at -80.
            item.transform.localPosition = new Vector3(0, -40 * i, 0);
            TweenPosition show = item.GetComponent<TweenPosition>();
            // Each slides in from 300 to the left of its place over 0.5 s, e.g. Task2 from (-300,
            // -40, 0) to (0, -40, 0); the tween starts off.
            show.from = item.transform.localPosition + new Vector3(-300, 0, 0);
            show.to = item.transform.localPosition;
            show.duration = 0.5f;
            show.enabled = false;
            TweenScale hide = item.GetComponent<TweenScale>();
            // Hiding shrinks the item to nothing over 0.3 s, and only when that finishes does
            // setTaskValueForActionFinished run on the item's TaskItemManager.
            hide.to = Vector3.zero;
            hide.duration = 0.3f;
            hide.enabled = false;
            TaskItemManager task = item.GetComponent<TaskItemManager>();
            tasks.taskItems[i] = task;
            hide.onFinished.Add(new EventDelegate(task, "setTaskValueForActionFinished"));
            task.actionSigns = new UISprite[3];
            for (int k = 0; k < 3; k++) task.actionSigns[k] = Place("Sign" + (k + 1), item.transform, typeof(UISprite)).GetComponent<UISprite>();
            task.plusSigns = new UISprite[2];
            for (int k = 0; k < 2; k++) task.plusSigns[k] = Place("Plus" + (k + 1), item.transform, typeof(UISprite)).GetComponent<UISprite>();
            task.taskStr = Label("Air", item.transform);
            task.taskStr.text = "DO SHUNTS IN THE AIR";
            task.taskStr_Water = Label("Water", item.transform);
            task.taskStr_Water.text = "DO SHUNTS IN THE WATER";
            task.taskScore = Label("Score", item.transform);
            Fade(task.taskScore.gameObject, 0, 1, 0, 1f);
            task.taskBgSign = Place("Line", item.transform, typeof(UISprite)).GetComponent<UISprite>();
            // shineLine is the background sprite's own transform, so the shine fade below acts on
            // that same object.
            task.shineLine = task.taskBgSign.transform;
            Fade(task.shineLine.gameObject, 0, 0, 1, 0.5f);
        }
    }

    // The trick icons and the jump rating, and the bar of A/B presses shown while a trick can be made.
    static void Tricks(Transform game)
    {
        GameObject group = Place("Tricks", game, typeof(ActionShowGroupManager), typeof(TweenAlpha));
        group.GetComponent<TweenAlpha>().enabled = false;
        ActionShowGroupManager show = group.GetComponent<ActionShowGroupManager>();
        show.actionGroup = new List<ActSignActionManager>();
        for (int i = 0; i < 3; i++)
        {
            GameObject icon = Place("Icon" + (i + 1), group.transform, typeof(ActSignActionManager), typeof(UISprite), typeof(TweenAlpha), typeof(TweenScale), typeof(TweenPosition));
            // All tweens on an icon start off; when played, alpha rises from 0 and scale comes
            // down from 2 to NGUI's default target of 1.
            foreach (UITweener t in icon.GetComponents<UITweener>()) t.enabled = false;
            icon.GetComponent<TweenAlpha>().from = 0;
            icon.GetComponent<TweenScale>().from = Vector3.one * 2;
            show.actionGroup.Add(icon.GetComponent<ActSignActionManager>());
        }
        // The rating shrinks in from 2 and, after a 1 s delay, fades from NGUI's default 1 down to
        // 0.
        GameObject rating = Place("Rating", group.transform, typeof(UISprite), typeof(TweenScale), typeof(TweenAlpha));
        rating.GetComponent<TweenScale>().from = Vector3.one * 2;
        rating.GetComponent<TweenScale>().enabled = false;
        rating.GetComponent<TweenAlpha>().to = 0;
        rating.GetComponent<TweenAlpha>().delay = 1;
        rating.GetComponent<TweenAlpha>().enabled = false;
        show.actionPerformance = rating.GetComponent<UISprite>();

        GameObject presses = Place("Presses", game, typeof(ActProcess3TimesManager));
        ActProcess3TimesManager process = presses.GetComponent<ActProcess3TimesManager>();
        process.timeBar = Place("TimeBar", presses.transform, typeof(UISprite)).GetComponent<UISprite>();
        process.pressSigns = new UISprite[3];
        for (int i = 0; i < 3; i++) process.pressSigns[i] = Place("Press" + (i + 1), presses.transform, typeof(UISprite)).GetComponent<UISprite>();
        // The presses bar is built inactive and stays asleep until it is activated.
        presses.SetActive(false);
    }

    // A tutorial overlay (its own sprite is the dark background a hint is closed by).
    static void Tutor(GameObject tutor)
    {
        // The hand pulses between full and 0.8 size (ping-pong) and repeats its move (loop); every
        // tween starts off.
        GameObject hand = Place("Hand", tutor.transform, typeof(UISprite), typeof(TweenScale), typeof(TweenPosition));
        hand.GetComponent<TweenScale>().style = UITweener.Style.PingPong;
        hand.GetComponent<TweenScale>().to = Vector3.one * 0.8f;
        hand.GetComponent<TweenPosition>().style = UITweener.Style.Loop;
        foreach (UITweener t in hand.GetComponents<UITweener>()) t.enabled = false;
        GameObject text = Place("Text", tutor.transform, typeof(UILabel), typeof(TweenPosition));
        text.GetComponent<TweenPosition>().duration = 0.3f;
        text.GetComponent<TweenPosition>().enabled = false;
        TutorManager m = tutor.GetComponent<TutorManager>();
        TutorManager_root2 m2 = tutor.GetComponent<TutorManager_root2>();
        // Expects exactly one of the two managers on the object, as both calls in GameInterface
        // give.
        if (m != null)
        {
            m.handTransform = hand.transform;
            m.discribeLabel = text.GetComponent<UILabel>();
            m.bgSprite = tutor.GetComponent<UISprite>();
        }
        else
        {
            m2.handTransform = hand.transform;
            m2.discribeLabel = text.GetComponent<UILabel>();
            m2.bgSprite = tutor.GetComponent<UISprite>();
        }
    }

    // The riders (an Animation with every clip the game plays, and PlayerPart on the first child)
    // and the boards, as the game scene's lists hold them.
    static void RegisterGamePrefabs()
    {
        for (int i = 0; i < GameDefine.roleTextureName.Length; i++)
        {
            // name is declared inside the loop, so each lambda captures its own copy. The for
            // loop's i is a single variable, and a lambda reading it would see its final value;
            // the key, by contrast, is built now from i's current value.
            string name = GameDefine.roleTextureName[i];
            Engine.Prefabs["Game/Rider" + i] = () => RiderModel(name);
        }
        for (int i = 0; i < GameDefine.boardTextureName.Length; i++)
        {
            string name = GameDefine.boardTextureName[i];
            // A board is an object named after its texture name, with one "Mesh" child holding
            // MeshFilter and MeshRenderer. Engine.LoadPrefab builds it on its first request and
            // caches it.
            Engine.Prefabs["Game/Board" + i] = () =>
            {
                GameObject board = new GameObject(name);
                Place("Mesh", board.transform, typeof(MeshFilter), typeof(MeshRenderer));
                return board;
            };
        }
    }
}
