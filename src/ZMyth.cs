using UnityEngine;

/// <summary>
/// Small maths helpers; angles are in degrees.
/// </summary>
public static class ZMyth
{
    public const float Eps = 0.0001f;

    /// <summary>
    /// The same angle in [0, 360).
    /// </summary>
    public static float getRegularAngle(float angle)
    {
        angle %= 360f;
        if (angle < 0)
        {
            angle += 360f;
        }
        return angle;
    }

    /// <summary>
    /// The shortest signed turn from one angle to another, in (-180, 180]: 350 to 10 gives 20.
    /// </summary>
    public static float getClockwiseDiff(float from, float to)
    {
        float diff = getRegularAngle(to - from);
        if (diff > 180f)
        {
            diff -= 360f;
        }
        return diff;
    }

    /// <summary>
    /// True when the aim is reached sooner by decreasing the angle (a right turn).
    /// </summary>
    public static bool isRightDirAngle(float preAngle, float aimAngle)
    {
        return getClockwiseDiff(preAngle, aimAngle) < 0;
    }

    public static float getDis(Vector3 v)
    {
        return v.magnitude;
    }

    public static float huffDis(Vector3 v)
    {
        return v.magnitude;
    }
}
