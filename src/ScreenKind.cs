/// <summary>
/// Numbers the screens from 1 to 18 and keeps NULL as the zero default, so an unset ScreenKind
/// field reads as no screen.
/// </summary>
public enum ScreenKind 
{
    NULL = 0,
    LoadingScreen = 1,
    MainScreen = 2,
    ActionSelectScreen = 3,
    StepRewardScreen = 4,
    BoardSelctScreen = 5,
    RoleSelctScreen = 6,
    LevelSelectScreen = 7,
    AchieveScreen = 8,
    ShopScreen = 9,
    boardUpgradeScreen = 10,
    SettingScreen = 11,
    levelSmallWindowScreen = 12,
    ActionUpgradeScreen = 13,
    DailyBonusScreen = 14,
    DailyBonusSmallWindowScreen = 15,
    HotSailScreen = 16,
    ExitScreen = 17,
    GiftWindowScreen = 18
}
