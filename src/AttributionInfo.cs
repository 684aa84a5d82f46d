/*
 * Static registry of the parsed configuration tables, filled through the set methods and then read
 * by index. The board and player setters also fold every entry into running per-stat maximums held
 * in shared objects. The current-item lookups combine a table with the level or selection read
 * from Settings, so the matching table has to be set before any get call.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AttributionInfo {
	public static List<BoardData> boardData = null;
	public static List<ActionData> actionData = null;
	public static List<PlayerAttribution> playerAttribution = null;
	public static List<AchievementAttribution> achievementAttribution = null;
	public static List<NormalModelData> normalModelData = null;
	public static List<DailyShop> dailyShop =null;
	public static List<JourneyGiftData> journeyGiftData = null;
	
	public static ActionData maxActionData = null;
	/// <summary>
	/// Starts from a default object, so every stat maximum begins at zero and a table of negative
	/// values leaves it there.
	/// </summary>
	public static PlayerAttribution maxPlayerAttribution = new PlayerAttribution ();
	public static BoardAttribution maxBoardAttribution = new BoardAttribution ();
	
	/// <summary>
	/// Maximums are never reset, so a second call keeps the highest values from both lists.
	/// </summary>
	public static void setBoardAttribution( List<BoardData > attribution) {
		boardData = attribution;
		foreach (BoardData data in attribution) {
			// Only the top level of each board takes part in the maximums.
			BoardAttribution tmp = data.getMaxLevelBoardInfo();
			maxBoardAttribution.jumpHeight = Mathf.Max(maxBoardAttribution.jumpHeight, tmp.jumpHeight);
			maxBoardAttribution.moveSpeed = Mathf.Max(maxBoardAttribution.moveSpeed, tmp.moveSpeed);
			maxBoardAttribution.rotateSpeed = Mathf.Max(maxBoardAttribution.rotateSpeed, tmp.rotateSpeed);
			maxBoardAttribution.coinAddtion = Mathf.Max(maxBoardAttribution.coinAddtion, tmp.coinAddtion);
			maxBoardAttribution.contrlFactor = Mathf.Max(maxBoardAttribution.contrlFactor, tmp.contrlFactor);
			maxBoardAttribution.scoreAddtion = Mathf.Max(maxBoardAttribution.scoreAddtion, tmp.scoreAddtion);
		}
	}
	
	public static void setPlayerAttribution( List<PlayerAttribution > attribution) {
		playerAttribution = attribution;
		for (int i = 0; i < attribution.Count; i++) {
			maxPlayerAttribution.jumpHeight = Mathf.Max(maxPlayerAttribution.jumpHeight, attribution[i].jumpHeight);
			maxPlayerAttribution.moveSpeed = Mathf.Max(maxPlayerAttribution.moveSpeed, attribution[i].moveSpeed);
			maxPlayerAttribution.rotateSpeed = Mathf.Max(maxPlayerAttribution.rotateSpeed, attribution[i].rotateSpeed);
			maxPlayerAttribution.coinAddtion = Mathf.Max(maxPlayerAttribution.coinAddtion, attribution[i].coinAddtion);
			maxPlayerAttribution.contrlFactor = Mathf.Max(maxPlayerAttribution.contrlFactor, attribution[i].contrlFactor);
			maxPlayerAttribution.scoreAddtion = Mathf.Max(maxPlayerAttribution.scoreAddtion, attribution[i].scoreAddtion);
		}
	}
	
	// 获取当前动作等级
	public static ActionAttribution getCurActionInfo (int id) {
		// Turns the Settings level into a list index; a stored 0 gives -1, which the overload
		// below clamps to 0.
		return getCurActionInfo(id, Settings.getActionLevel(id)-1);
	}
	// 获取当前动作等级
	public static ActionAttribution getCurActionInfo (int id, int level) {
		if(level < 0)
			level = 0;
		return actionData[id].getActionInfo(level);
	}
	
	
	// 获取当前木板等级
	public static BoardAttribution getCurBoardInfo (int id) {
		// Level minus one indexes the board's level list; getBoardInfo returns the top entry for
		// levels past the end.
		return boardData[id].getBoardInfo(Settings.getBoardLevel(id)-1);
	}
	
	public static BoardAttribution getCurBoardInfo() {
		return getCurBoardInfo(Settings.curUsingBoardIndex);
	}
	
	public static PlayerAttribution getCurPlayerInfo (int id) {
		return playerAttribution[id];
	}
	
	public static PlayerAttribution getCurPlayerInfo() {
		return getCurPlayerInfo (Settings.curUsingPlayerIndex);
	}
	
	public static void setActionAttribution(List<ActionData > attribution) {
		actionData = attribution;
		// The first entry is taken as the maximum action data, so an empty list throws here.
		maxActionData = attribution[0];
	}
	
	public static void setAchievementAttribution (List<AchievementAttribution > attribution) {
		achievementAttribution = attribution;
	}
	public static void setJourneyGiftData (List<JourneyGiftData > attribution) {
		journeyGiftData = attribution;
	}
	
	public static void setNormalModelData (List<NormalModelData > attribution) {
		normalModelData = attribution;
	}
	
	public static void setDailyShopData (List<DailyShop > attribution) {
		dailyShop =attribution;
	}
}
