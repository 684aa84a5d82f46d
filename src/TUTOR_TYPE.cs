/// <summary>
/// Steps of TutorManager's main tutorial (the main menu's Play is step 0).
/// </summary>
public enum TUTOR_TYPE
{
    TUTOR_GAMEOB = 1
}
