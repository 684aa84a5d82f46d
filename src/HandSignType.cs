/// <summary>
/// Lists four hand sign directions, with NULL as the default zero value.
/// </summary>
public enum HandSignType 
{
    NULL = 0,
    up = 1,
    down = 2,
    left = 3,
    right = 4
}
