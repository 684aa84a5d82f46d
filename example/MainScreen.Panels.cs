// The scene table's main menu: level map, top bar, shop, achievements, journey rewards, daily
// bonus, hot sale and daily offers.
using UnityEngine;

public static partial class SceneTable
{
    static void MenuPanels(Transform root)
    {
    }
}
