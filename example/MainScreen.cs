// The scene table's main menu ("MainScreen", and "MainScreen_" on small phones).
using UnityEngine;

public static partial class SceneTable
{
    static void MainScreen()
    {
        GameObject root = Place("UI Root", null, typeof(UIRoot));
        ChooseScreens(root.transform);
        MenuPanels(root.transform);
    }
}
