// The scene table's prefabs: what Resources.Load gives for each prefab path.
using UnityEngine;

public static partial class SceneTable
{
    static void Prefabs()
    {
    }
}
