/// <summary>
/// Steps of TutorManager_root2, passed as int: the upgrade channel (fail screen) and the main
/// channel (trick show).
/// </summary>
public static class TUTOR_UPGRADE_TYPE
{
    public const int UPGRADE_FAIL = 0;
    public const int UPGARDE_FAIL_BACK = 1;
    public const int UPGRADE_ACTIONSHOW = 9;
    public const int UPGRADE_ACTIONSHOW_BACK = 10;
}
