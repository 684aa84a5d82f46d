// The scene table: what each scene and each prefab path holds, as the editor placed it. The
// engine stand-in binds every inspector field left empty here (see ../shared/DESIGN.md).
using System;
using System.Collections.Generic;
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

    // A rider model: an Animation with every clip the game plays and the menu's looping "pose",
    // and PlayerPart (material, board mount, fail target) on the first child.
    static GameObject RiderModel(string name)
    {
        GameObject role = new GameObject(name);
        Animation anim = role.AddComponent<Animation>();
        List<string> clips = new List<string>(ABCtrlUtil.ActionNames);
        clips.Add("pose");
        foreach (string c in clips)
        {
            bool loop = c == "pose" || c == "normal" || c.StartsWith("armpull") && c != "armpull_up";
            anim.AddClip(new AnimationClip { name = c, wrapMode = loop ? WrapMode.Loop : WrapMode.Once }, c);
        }
        GameObject body = Place("Body", role.transform, typeof(PlayerPart));
        PlayerPart part = body.GetComponent<PlayerPart>();
        part.roleMaterial = new Material((Shader)null);
        part.boardParent = Place("BoardParent", body.transform).transform;
        part.failedTarget = Place("FailedTarget", body.transform).transform;
        return role;
    }

    static void Loading()
    {
        // Platform keeps itself across scenes; the startup driver and the dialogs it opens live on it.
        Place("Platform", null, typeof(Platform), typeof(TestTest), typeof(Doodle.UIManagerBase));
        Place("ReadDataManager", null, typeof(ReadDataManager));
        Place("GameState", null, typeof(GameState));
        // The music starts here and the first AudioManager keeps itself for the whole run.
        Place("AudioManager", null, typeof(AudioManager));
        GameObject root = Place("UI Root", null, typeof(UIRoot), typeof(UIRootExtend));
        Place("Loading", root.transform, typeof(UILoadingScreenManager));
    }
}
