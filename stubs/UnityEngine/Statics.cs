// Stand-in for UnityEngine's static services (the engine is not rebuilt here): Time on a fixed
// frame step, Application (an Android player), Screen (800x480), Debug (to the engine's log) and
// LayerMask.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, fixedNow, real;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get { return (float)now; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float realtimeSinceStartup { get { return (float)real; } }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            now = fixedNow = real = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            deltaTime = Engine.FrameTime;
            frameCount = 0;
        }

        internal static void BeginFrame()
        {
            frameCount++;
            deltaTime = Engine.FrameTime * timeScale;
            now += deltaTime;
            // Real time grows by the fixed frame step, unlike Unity, which reads the actual clock.
            real += Engine.FrameTime;
        }
    }

    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "PlayerData");
        public static string loadedLevelName { get; internal set; } = "";
        public static int targetFrameRate = 30;

        public static void LoadLevel(string name) { Engine.LoadScene(name); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation { level = name };
            Engine.AddLoad(op);
            return op;
        }

        public static void Quit() { Engine.Quit(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 800 by 480, unlike Unity, which reports the real screen or window size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 480; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Engine.WriteLog(message == null ? "Null" : message.ToString()); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        // A layer the game names that the table lacks gets the next free number, as if the project had set it up.
        public static int NameToLayer(string name)
        {
            // Unity instead returns -1 for a name the project's layers do not define.
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
    }
}
