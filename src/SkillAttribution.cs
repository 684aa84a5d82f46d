/*
 * ActionAttribution reads one action row, namely id, level, price, reward factor and score, from
 * columns 0 to 4, and ActionData collects the rows of one action as its levels in the order added.
 */
using UnityEngine;
using System.Collections.Generic;

/** 动作属性 **/
public class ActionAttribution : GameData {
	// 技能id
	public int actionId;
	// 技能等级
	public int level;
	// 技能价格
	public int price;
	// 奖励获得系数
	public int timeRewardFactor;
	// 得分
	public int score;

	public override bool setIndexData(int index, string str) {
		switch (index) {
		case 0:
			int.TryParse(str, out actionId);
			break;
		case 1:
			int.TryParse(str, out level);
			break;
		case 2:
			int.TryParse(str, out price);
			break;
		case 3:
			int.TryParse(str, out timeRewardFactor);
			break;
		case 4:
			int.TryParse(str, out score);
			break;
		default:
			break;
		}
		return true;
	}
}

/** 动作数据 **/
public class ActionData {
	
	public List<ActionAttribution > actionData;

	/// <summary>
	/// Equals the list count, as addActionData is the only method here that changes either.
	/// </summary>
	public int maxLevel;
	
	public ActionData () {
		actionData = new List<ActionAttribution > ();
		maxLevel = 0;
	}
	
	public void addActionData (ActionAttribution data) {
		actionData.Add (data);
		maxLevel++;
	}
	
	public ActionAttribution getMaxLevelActrionInfo () {
		// Throws when no level has been added.
		return actionData[maxLevel-1];
	}
	
	public ActionAttribution getActionInfo (int level) {
		// Levels past the top fall back to the highest entry; AttributionInfo clamps negative
		// levels to 0 before calling.
		if (level >= maxLevel) return actionData[maxLevel - 1];
		return actionData[level];
	}
}
