// The program's start: registers the scene table and runs the engine loop with the typed-command
// console (see README.md). The save folder may be given as the first argument.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        SceneTable.Register();
        Engine.LogEcho = Console.Error;
        Engine.Reset(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "surf"));
        Engine.LoadScene(UILoadingScreenManager.LoadingName);
        Engine.RunConsole(Console.In, Console.Out);
    }
}
