/// <summary>
/// Encodes a direction as a sign, where Forward is +1 and Backward is -1.
/// </summary>
public enum FourierDirection
{
    Forward = 1,
    Backward = -1
}
