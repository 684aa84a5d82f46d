/*
 * Holds one achievement row filled column by column from string cells: title, content, top level,
 * and up to five target and reward pairs, where a reward starting with 'G' is stored negated.
 */
using UnityEngine;

/** 成就属性 **/
public class AchievementAttribution : GameData  {
	// 成就标题
	public string title = null;
	// 成就内容
	public string content = null;
	// 最高等级
	public int maxLevel;
	// 达成程度
	public int[] aimNum;
	// 奖励
	public int[] rewardCoin;
	
	public AchievementAttribution () {
		init();
	}
	
	public override void init () {
		aimNum = new int[5];
		rewardCoin = new int[5];
	}
	
	public override bool setIndexData(int index, string str) {
		switch (index) {
		case 0:
			if (index == 0) return false;
			break;
		case 1:
			title = str;
			break;
		case 2:
			content = str;
			break;
		case 3:
			int.TryParse(str, out maxLevel);
			break;
		default:
			// From column 4 the columns pair up by slot, even columns being targets and odd ones
			// rewards, e.g. column 9 gives (9-4)/2 = 2; the first character of a reward is skipped
			// before parsing.
			int indexTmp = (index-4)/2;
			if (index%2 == 0) {
				int.TryParse(str, out aimNum[indexTmp]);
			}
			else {
				if (str.Length == 0) break;
				int.TryParse( str.Substring(1, str.Length-1), out rewardCoin[indexTmp]);
				if (str[0] == 'G') rewardCoin[indexTmp] *= -1;
			}
			break;
		}
		return true;
	}
}
