using UnityEngine;

/// <summary>
/// On the first child of a rider model: where that rider's parts are, since each rider carries its
/// board and falls differently.
/// </summary>
public class PlayerPart : MonoBehaviour
{
    // The rider's material; the chosen rider's texture is put on it.
    public Material roleMaterial;
    // The board is parented here.
    public Transform boardParent;
    // The camera looks at this while the rider falls.
    public Transform failedTarget;
}
