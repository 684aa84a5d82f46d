// Stand-in for UnityEngine.UI (the engine is not rebuilt here): only the namespace, for a `using`
// line; nothing of it is used.
namespace UnityEngine.UI
{
    internal static class Placeholder { }
}
