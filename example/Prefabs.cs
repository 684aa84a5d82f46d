// The scene table's prefabs: what Resources.Load gives for each prefab path.
using UnityEngine;

public static partial class SceneTable
{
    static void Prefabs()
    {
        Engine.Prefabs["MidaZo/dialogExit"] = () => Place("dialogExit", null, typeof(DialogExit));
        Engine.Prefabs["MidaZo/dialogRate"] = () => Place("dialogRate", null, typeof(DialogRate));
        Engine.Prefabs["MidaZo/dialogDailyBonus"] = DailyBonusDialog;
    }

    // The seven days, "day1".."day7", each with its reward, title, coin image and today's light.
    static GameObject DailyBonusDialog()
    {
        GameObject go = Place("dialogDailyBonus", null, typeof(DialogDailyBonus));
        DialogDailyBonus dialog = go.GetComponent<DialogDailyBonus>();
        dialog.itemRoot = go.transform;
        dialog.buttonBonus = new Transform[7];
        for (int i = 0; i < 7; i++)
        {
            Transform item = Place("day" + (i + 1), dialog.itemRoot, typeof(UISprite), typeof(UIButton)).transform;
            Place("count", item, typeof(UILabel));
            Place("Label", Place("day", item).transform, typeof(UILabel));
            Place("image", item, typeof(UISprite));
            Place("light", item, typeof(UISprite));
            dialog.buttonBonus[i] = item;
        }
        return go;
    }
}
