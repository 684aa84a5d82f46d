using UnityEngine;

/// <summary>
/// Drag direction as a heading for PlayerController (its yaw, in degrees).
/// </summary>
public static class ValvoVex
{
    /// <summary>
    /// The heading in [0, 360) that a screen drag (x right, y up) asks for. The camera looks at the
    /// wave from +x, so right is 0 (+z), down 90 (+x, toward the camera), left 180 and up 270 (the
    /// start heading, toward the wave).
    /// </summary>
    public static float getAimAngle(float y, float x)
    {
        float angle = Mathf.Atan2(-y, x) * 180f / Mathf.PI;
        if (angle < 0)
        {
            angle += 360f;
        }
        return angle;
    }
}
