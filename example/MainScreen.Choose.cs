// The scene table's main menu: settings, rider, board and trick screens, and the menu tutorial.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    const string RiderPath = "MainScreen/Rider", BoardPath = "MainScreen/Board";
    const string ActionItemPath = "MainScreen/ActionItem", ActionFootPath = "MainScreen/ActionFoot";

    // The camera pivot's places: the rider screen (UIRoleScreenManager.show), the board and the map.
    static readonly Vector3 RiderView = new Vector3(-2.75f, 3.1f, 8.95f);
    static readonly Vector3 BoardView = new Vector3(-1.5f, 2.2f, 6.5f);
    static readonly Vector3 MapView = new Vector3(0f, 12f, 0f);

    static void ChooseScreens(Transform root)
    {
        ChoosePrefabs();
        // The main camera (placed before these screens) and its pivot.
        Transform camera = Camera.main.transform;
        GameObject pivot = camera.parent.gameObject;

        // The pivot's moves: group 1 to the board, 2 back to the rider, 3 on to the level map, whose
        // end shows the map (the editor's On Finished; the map is placed after these screens).
        Slide(pivot, 1, RiderView, BoardView, 1f);
        Slide(pivot, 2, BoardView, RiderView, 1f);
        Slide(pivot, 3, BoardView, MapView, 1f).onFinished.Add(
            new EventDelegate(() => Object.FindObjectOfType<LevelSelectScreenManager>().addShowAction()));

        // Settings: the option and staff pages side by side, the tabs slide them.
        SettingManager settings = Place("SettingPanel", root, typeof(SettingManager)).GetComponent<SettingManager>();
        GameObject pages = Place("Pages", settings.transform);
        Place("Option", pages.transform);
        Place("StaffList", pages.transform).transform.localPosition = new Vector3(800, 0, 0);
        settings.optionAction = Slide(pages, 0, new Vector3(-800, 0, 0), Vector3.zero, 0.3f);
        settings.staffListAction = Slide(pages, 0, Vector3.zero, new Vector3(-800, 0, 0), 0.3f);

        // Riders: two models (man, woman), their textures by slot (UIRoleScreenManager's maps).
        UIRoleScreenManager riders = Place("Riders", root, typeof(UIRoleScreenManager)).GetComponent<UIRoleScreenManager>();
        riders.camera3D = camera;
        riders.leftPart = Sides("LeftPart", riders.transform, -400);
        riders.rightPart = Sides("RightPart", riders.transform, 400);
        riders.playerData = Bars("PlayerData", riders.leftPart.transform);
        riders.allData = Bars("AllData", riders.rightPart.transform);
        riders.roles = Models(RiderPath, 2);
        riders.roleMaterial = riders.roles.ConvertAll(r => r.transform.GetChild(0).GetComponent<PlayerPart>().roleMaterial);
        riders.role1Texture = Textures("RoleTexture/", GameDefine.roleTextureName, 0, 1, 2, 3, 5);
        riders.role2Texture = Textures("RoleTexture/", GameDefine.roleTextureName, 4, 6);

        // Boards: four models; the flat board ids run through lists 1, 4, 2, 3 (3 + 2 + 2 + 3).
        UIBoardScreenManager boards = Place("Boards", root, typeof(UIBoardScreenManager)).GetComponent<UIBoardScreenManager>();
        boards.rotateCamera = pivot.transform;
        boards.leftPart = Sides("LeftPart", boards.transform, -400).transform;
        boards.rightPart = Sides("RightPart", boards.transform, 400).transform;
        boards.boardShowManager = Place("BoardData", boards.leftPart, typeof(BoardShowManager)).GetComponent<BoardShowManager>();
        boards.boardShowManager.boardData = Bars("Bars", boards.boardShowManager.transform);
        boards.upgradeInfoContainer = Place("Upgrade", boards.transform).transform;
        boards.leftPartGroup = Place("leftPartGroup", boards.upgradeInfoContainer).transform;
        Slide(boards.leftPartGroup.gameObject, 0, new Vector3(-400, 0, 0), Vector3.zero, 0.3f);
        Slide(boards.leftPartGroup.gameObject, 1, Vector3.zero, new Vector3(-400, 0, 0), 0.3f);
        boards.boardLevelUpManager = Place("LevelUpData", boards.leftPartGroup, typeof(BoardShowManager)).GetComponent<BoardShowManager>();
        boards.boardLevelUpManager.boardData = Bars("Bars", boards.boardLevelUpManager.transform);
        boards.upgradeButton = Place("upgradeButton", boards.upgradeInfoContainer, typeof(UISprite));
        boards.backBg = Place("backBg", boards.upgradeInfoContainer, typeof(UISprite));
        boards.boards = Models(BoardPath, 4);
        boards.baordMaterial = boards.boards.ConvertAll(b => b.GetComponent<Renderer>().sharedMaterial);
        boards.board1Texture = Textures("BoardTexture/", GameDefine.boardTextureName, 0, 1, 2);
        boards.board4Texture = Textures("BoardTexture/", GameDefine.boardTextureName, 3, 4);
        boards.board2Texture = Textures("BoardTexture/", GameDefine.boardTextureName, 5, 6);
        boards.board3Texture = Textures("BoardTexture/", GameDefine.boardTextureName, 7, 8, 9);

        // Tricks: the list (items "action N" on a centring grid), its dots, the level rows, the
        // upgrade window and the 3D preview (its a/b signs and the pluses between them).
        UIActionScreenManager tricks = Place("Tricks", root, typeof(UIActionScreenManager)).GetComponent<UIActionScreenManager>();
        tricks.actionItem = Resources.Load<GameObject>(ActionItemPath);
        tricks.footItem = Resources.Load<GameObject>(ActionFootPath);
        tricks.actionSignScrollView = Place("ScrollView", tricks.transform, typeof(UIScrollView)).GetComponent<UIScrollView>();
        tricks.uigrid = Place("Grid", tricks.actionSignScrollView.transform, typeof(UIGrid), typeof(UICenterOnChild)).GetComponent<UIGrid>();
        tricks.uigird = tricks.uigrid.transform;
        tricks.curActionLevel = Row("CurLevel", tricks.transform);
        tricks.levelsUIGrid = Place("Levels", tricks.transform, typeof(UIGrid)).GetComponent<UIGrid>();
        tricks.actionLevels = new List<GameObject>();
        for (int i = 0; i < 5; i++) tricks.actionLevels.Add(Row("Level" + (i + 1), tricks.levelsUIGrid.transform).gameObject);

        ActionLevelUpSmallWindowManager levelUp = Place("TrickUpgrade", root, typeof(ActionLevelUpSmallWindowManager)).GetComponent<ActionLevelUpSmallWindowManager>();
        levelUp.preItem = Row("Now", levelUp.transform);
        levelUp.curItem = Row("Next", levelUp.transform);

        ActionScreem3DActionShowManager preview = Place("TrickPreview", null, typeof(ActionScreem3DActionShowManager)).GetComponent<ActionScreem3DActionShowManager>();
        preview.roles = riders.roles;
        preview.boards = boards.boards;
        preview.SignContainer = Place("Signs", preview.transform).transform;
        preview.sign = new List<UISprite>();
        preview.plusSign = new List<UISprite>();
        for (int i = 0; i < 3; i++) preview.sign.Add(Place("sign" + i, preview.SignContainer, typeof(UISprite)).GetComponent<UISprite>());
        for (int i = 0; i < 2; i++) preview.plusSign.Add(Place("plus" + i, preview.SignContainer, typeof(UISprite)).GetComponent<UISprite>());

        // The tutorial's dark overlay; its hand, circle and text are bound blank.
        Place("Tutor", root, typeof(TutorManager), typeof(UISprite));
    }

    static void ChoosePrefabs()
    {
        for (int i = 0; i < 4; i++)
        {
            int n = i;
            if (n < 2) Engine.Prefabs[RiderPath + n] = () => RiderModel("Rider" + n);
            Engine.Prefabs[BoardPath + n] = () =>
            {
                GameObject board = Place("Board" + n, null, typeof(MeshRenderer));
                board.GetComponent<Renderer>().sharedMaterial = new Material((Shader)null);
                return board;
            };
        }
        Engine.Prefabs[ActionItemPath] = () => Place("ActionItem", null, typeof(UIScrollItemShowManager), typeof(UICenterOnClick));
        Engine.Prefabs[ActionFootPath] = () =>
        {
            GameObject foot = Place("ActionFoot", null);
            Place("on", foot.transform, typeof(UISprite));
            return foot;
        };
    }

    static List<GameObject> Models(string path, int count)
    {
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < count; i++) list.Add(Resources.Load<GameObject>(path + i));
        return list;
    }

    static List<Texture> Textures(string folder, string[] names, params int[] ids)
    {
        return new List<int>(ids).ConvertAll(i => Resources.Load<Texture>(folder + names[i]));
    }

    // A tween placed off, moving go from one place to another, as the editor leaves the ones its scripts start.
    static TweenPosition Slide(GameObject go, int group, Vector3 from, Vector3 to, float duration)
    {
        TweenPosition t = go.AddComponent<TweenPosition>();
        t.from = from;
        t.to = to;
        t.duration = duration;
        t.tweenGroup = group;
        t.enabled = false;
        return t;
    }

    // A side panel of a choosing screen: tween group 1 slides it in from x, group 0 out to x.
    static GameObject Sides(string name, Transform parent, float x)
    {
        GameObject go = Place(name, parent);
        Slide(go, 1, new Vector3(x, 0, 0), Vector3.zero, 0.3f);
        Slide(go, 0, Vector3.zero, new Vector3(x, 0, 0), 0.3f);
        return go;
    }

    static UIProcessManager Bars(string name, Transform parent)
    {
        return Place(name, parent, typeof(UIProcessManager)).GetComponent<UIProcessManager>();
    }

    static ActionItemManager Row(string name, Transform parent)
    {
        return Place(name, parent, typeof(ActionItemManager)).GetComponent<ActionItemManager>();
    }
}
