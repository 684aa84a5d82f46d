/// <summary>
/// Names four kinds of gift, numbered 0 to 3, with board first.
/// </summary>
public enum GiftKind 
{
    board = 0,
    role = 1,
    gold = 2,
    dollar = 3
}
