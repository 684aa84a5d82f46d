// Test harness: a fresh engine per test, started as the program starts (example's scene table),
// with the game's static state put back to what a new process has.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    static readonly Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();

    static Harness()
    {
        SceneTable.Register();
        foreach (Type t in typeof(Settings).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) statics[f] = Copy(f.GetValue(null));
        }
    }

    static object Copy(object v)
    {
        if (v is Array a) return a.Clone();
        if (v is IList || v is IDictionary) return Activator.CreateInstance(v.GetType(), v);
        return v;
    }

    // A new engine with the game's statics as at process start; the save folder is kept when given.
    public static string Reset(string saveDir = null)
    {
        foreach (KeyValuePair<FieldInfo, object> s in statics) s.Key.SetValue(null, Copy(s.Value));
        AndroidActivity.Calls.Clear();
        saveDir = saveDir ?? Directory.CreateTempSubdirectory("surf").FullName;
        Engine.Reset(saveDir);
        return saveDir;
    }

    // Starts the program as Program.Main does and runs frames until the scene is loaded.
    public static string Start(string saveDir = null, string until = "MainScreen")
    {
        saveDir = Reset(saveDir);
        Engine.LoadScene(UILoadingScreenManager.LoadingName);
        for (int i = 0; i < 300 && Application.loadedLevelName != until; i++) Engine.Frame();
        Assert.Equal(until, Application.loadedLevelName);
        return saveDir;
    }

    // Runs console lines; each must be understood.
    public static void Run(params string[] lines)
    {
        foreach (string l in lines) Engine.Command(l);
    }

    public static void NoErrors()
    {
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors.Select(e => e.ToString())));
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }
}
