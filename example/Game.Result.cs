// The scene table's game scenes: the win, fail and trick unlock panels.
using UnityEngine;

public static partial class SceneTable
{
    static void ResultPanels(Transform root)
    {
    }
}
