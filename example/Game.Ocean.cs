// The scene table's game scenes: the ocean (the big wave and the open sea).
using UnityEngine;

public static partial class SceneTable
{
    static void Ocean(int chapter)
    {
    }
}
