using UnityEngine;

/// <summary>
/// The drift of the water, which the skid marks and the player's virtual speed follow.
/// </summary>
public static class ZDefine
{
    public const float autoMovingSpeed = -20f;

    public static Vector3 getAutoMovingVectory()
    {
        return new Vector3(0.1f, 0, 1);
    }
}
