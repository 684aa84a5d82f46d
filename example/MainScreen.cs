// The scene table's main menu ("MainScreen", and "MainScreen_" on small phones).
using UnityEngine;

public static partial class SceneTable
{
    static void MainScreen()
    {
        Place("GameState", null, typeof(GameState));
        // The 3D view: the menu's drag turns the camera, its pivot is moved per screen.
        GameObject pivot = Place("CameraRotate", null);
        GameObject camera = Place("Main Camera", pivot.transform, typeof(Camera));
        camera.tag = "MainCamera";

        GameObject root = Place("UI Root", null, typeof(UIRoot), typeof(UIRootExtend));
        Place("Camera", root.transform, typeof(Camera), typeof(UICamera));

        // The black fade between the menu and the rider screen: group 0 darkens and then switches
        // screens (the editor's On Finished), group 1 clears.
        GameObject black = Place("BlackBg", root.transform, typeof(UISprite));
        black.GetComponent<UISprite>().alpha = 0;

        UIMainScreenManager menu = Place("MainMenu", root.transform, typeof(UIMainScreenManager)).GetComponent<UIMainScreenManager>();
        menu.RotateCamera = camera.transform;
        menu.blackBg = black;
        menu.play = Place("Play", menu.transform, typeof(UISprite));
        menu.moreGame = Place("MoreGames", menu.transform, typeof(UISprite));
        menu.settings = Place("Settings", menu.transform, typeof(UISprite));
        menu.dailyBonus = Place("DailyBonus", menu.transform, typeof(UISprite));
        menu.hotSail = Place("HotSale", menu.transform, typeof(UISprite));
        Fade(black, 0, 0, 1, 0.3f).onFinished.Add(new EventDelegate(menu, "gotoRoleSelectScreen"));
        Fade(black, 1, 1, 0, 0.3f);

        UIUpPanelManager up = Place("UpPanel", root.transform, typeof(UIUpPanelManager)).GetComponent<UIUpPanelManager>();
        up.blackBg = black.transform;
        up.backButton = Place("Back", up.transform, typeof(UISprite));
        up.achieveButton = Place("Achievements", up.transform, typeof(UISprite));
        up.shopButton = Place("Shop", up.transform, typeof(UISprite));

        ChooseScreens(root.transform);
        MenuPanels(root.transform);
    }
}
