using UnityEngine;

/// <summary>
/// On the player: the world positions of the rider's feet, where the wake strips start.
/// </summary>
public class PlayerFootPosition : MonoBehaviour
{
    public Transform leftFoot;
    public Transform rightFoot;

    public Vector3 LeftPos
    {
        get { return leftFoot.position; }
    }

    public Vector3 RightPos
    {
        get { return rightFoot.position; }
    }
}
