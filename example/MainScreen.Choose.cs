// The scene table's main menu: settings, rider, board and trick screens, and the menu tutorial.
using UnityEngine;

public static partial class SceneTable
{
    static void ChooseScreens(Transform root)
    {
    }
}
