/// <summary>
/// Bits of ABCtrlUtil's next-step answer: which button can still add a trick.
/// </summary>
public static class StepActState
{
    public const int CAN_ADD_A = 1;
    public const int CAN_ADD_B = 2;
}
