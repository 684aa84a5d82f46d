/*
 * Static constants shared by the game: action score thresholds, task score scales, pack amounts in
 * gold and dollars, sprite and texture names indexed by role or board, level display names and the
 * hot-sale offers.
 */
using UnityEngine;

public class GameDefine {
	// 每个动作需要的分数
	public static int[] seriersAction = {0, 200, 500, 1000, 2000};
	public static float[] taskScoreScale = new float[]{0.5f, 0.8f, 1f, 1f};
	public static int eachLevelCnt = 5;

	public static int[] goldNums = {
		50,130,300,650,1700,3500
	};

	/// <summary>
	/// Same length as goldNums, each entry being 100 times the one there, e.g. 50 and 5000.
	/// </summary>
	public static int[] dollarNums = {
		5000,13000,30000,65000,170000,350000
	};
	
	/// <summary>
	/// Same length and order as roleTextureName, seven roles.
	/// </summary>
	public static string[] charactorSprieName = {"UI_Store_man_03",
			"UI_Store_man_04","UI_Store_man_01","UI_Store_man_02","UI_Store_woman_01","UI_Store_man_05","UI_Store_woman_02"};
	
	/// <summary>
	/// Same length and order as boardTextureName, ten boards.
	/// </summary>
	public static string[] boardSprieName = {"UI_Store_board_03",
            "UI_Store_board_03","UI_Store_board_01","UI_Store_board_04","UI_Store_board_05","UI_Store_board_09","UI_Store_board_02","UI_Store_board_06","UI_Store_board_07","UI_Store_board_08"};

	public static string[] roleTextureName = {"man_03",
			"man_04","man_01","man_02","woman_01","man_05","woman_02"};
	
	public static string[] boardTextureName = {"surfboard001",
			"surfboard005","surfboard002","surfboard006","surfboard007","surfboard003","surfboard004","surfboard_003","surfboard_001","surfboard_002"};

	public static string baordName = "BOARD";
	public static string goldName = "GOLD";

	public static string[] LevelName = {
		"CALIFORNIA,ENCINITAS","TOFINO,BRITISH COLUMBIA,CANADA","KAUAI ISLAND,HAWAII,USA","SHONAO,JAPAN","BUKIT PENINSULA,INDONESIA","DONEGAL COUNTY,IRELAND"
	};

	public static string levelName2 = "TOFINO,BRITISH COLUMBIA...";
	public static int RateLevel = 0;

	/// <summary>
	/// Read together with hotSailGiftId: entry i of each belongs together, e.g. gold with 100.
	/// </summary>
	public static GiftKind[] hotSailGiftKind= new GiftKind[]{GiftKind.role,GiftKind.board,GiftKind.gold,GiftKind.dollar};
	public static int[] hotSailGiftId= new int[]{3,7,100,10000};
	
	public static float JumpHeightScale = 20;

	public static int TutorMaxStep = 20;
}
