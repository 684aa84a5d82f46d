// The scene table: what each scene and each prefab path holds, as the editor placed it. The
// engine stand-in binds every inspector field left empty here (see ../shared/DESIGN.md).
using System;
using UnityEngine;

public static partial class SceneTable
{
    public static void Register()
    {
        Engine.Scenes[UILoadingScreenManager.LoadingName] = Loading;
        Engine.Scenes["MainScreen"] = MainScreen;
        Engine.Scenes["MainScreen_"] = MainScreen;
        for (int i = 1; i <= 6; i++)
        {
            int chapter = i;
            Engine.Scenes[UILoadingScreenManager.ChangjingName + i] = () => Game(chapter);
        }
        Prefabs();
    }

    // Puts a new object under parent (or at the top when parent is null) with the given components.
    public static GameObject Place(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static UILabel Label(string name, Transform parent)
    {
        return Place(name, parent, typeof(UILabel)).GetComponent<UILabel>();
    }

    // A fade of the widget on go, of the given tween group, kept off until played.
    static TweenAlpha Fade(GameObject go, int group, float from, float to, float duration)
    {
        TweenAlpha t = go.AddComponent<TweenAlpha>();
        t.tweenGroup = group;
        t.from = from;
        t.to = to;
        t.duration = duration;
        t.enabled = false;
        return t;
    }

    static void Loading()
    {
        // Platform keeps itself across scenes; the startup driver and the dialogs it opens live on it.
        Place("Platform", null, typeof(Platform), typeof(TestTest), typeof(Doodle.UIManagerBase));
        Place("ReadDataManager", null, typeof(ReadDataManager));
        Place("GameState", null, typeof(GameState));
        GameObject root = Place("UI Root", null, typeof(UIRoot));
        Place("Loading", root.transform, typeof(UILoadingScreenManager));
    }
}
