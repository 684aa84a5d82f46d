// The scene table's game scenes ("changjing1".."changjing6").
using UnityEngine;

public static partial class SceneTable
{
    static void Game(int chapter)
    {
        Ocean(chapter);
        GameObject root = Place("UI Root", null, typeof(UIRoot));
        ResultPanels(root.transform);
    }
}
