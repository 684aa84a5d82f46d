// Stand-in for UnityEngine's SystemInfo, GUI and Gizmos (the engine is not rebuilt here): a
// well-equipped phone; immediate-mode GUI and gizmos draw nothing.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }
        public static int systemMemorySize { get { return 2048; } }
        public static int graphicsMemorySize { get { return 512; } }
    }

    public sealed class GUIStyle { public int fontSize; }
    public sealed class GUISkin { public GUIStyle button = new GUIStyle(); }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static bool Button(Rect position, string text) { return false; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static Matrix4x4 matrix;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
