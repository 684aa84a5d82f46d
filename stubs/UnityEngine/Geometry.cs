// Stand-in for UnityEngine's Rect and Bounds (the engine is not rebuilt here): nothing reads their values.
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { }
    }
}
