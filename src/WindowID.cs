/// <summary>
/// Numbers the windows 1 to 4 and the dialogs 5 to 9, with WindowID_Invaild as 0.
/// </summary>
public enum WindowID {

	WindowID_Invaild = 0,
	WindowID_MainMenu = 1,
	WindowID_Shop = 2,
	WindowID_Gaming = 3,
	WindowID_GameOver = 4,
	Dialog_Settings = 5,
	Dialog_Pause = 6,
	Dialog_DailyBonus = 7,
	Dialog_Rating = 8,
	Dialog_Exit = 9,
}
