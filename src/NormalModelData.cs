/*
 * Holds one challenge-mode row; setIndexData maps columns 0 to 15 onto the fields in declaration
 * order, each read as an integer.
 */
using UnityEngine;

/** 挑战模式数据 **/
public class NormalModelData : GameData {
	public int Id;
	public int aimScore;
	public int gameTime;	// /s
	public int task1Probability;
	public int task2Probability;
	public int task3Probability;
	public int task4Probability;
	public int taskScore;
	public int boxScore;
	public int weather;
	public int baseReward;
	public int winReward;
	public int timeRewardFactor;
	public int taskRewardFactor;
	
	public int firstPassReward;
	public int actionUnLock;
	
	/// <summary>
	/// Column 0 is kept as Id and every call returns true; unparsable text leaves 0 in the field
	/// because TryParse writes 0 on failure, and columns past 15 are ignored.
	/// </summary>
	public override bool setIndexData(int index, string str) {
		switch (index) {
		case 0:
			int.TryParse(str, out Id);
			break;
		case 1:
			int.TryParse(str, out aimScore);
			break;
		case 2:
			int.TryParse(str, out gameTime);
			break;
		case 3:
			int.TryParse(str, out task1Probability);
			break;
		case 4:
			int.TryParse(str, out task2Probability);
			break;
		case 5:
			int.TryParse(str, out task3Probability);
			break;
		case 6:
			int.TryParse(str, out task4Probability);
			break;
		case 7:
			int.TryParse(str, out taskScore);
			break;
		case 8:
			int.TryParse(str, out boxScore);
			break;
		case 9:
			int.TryParse(str, out weather);
			break;
		case 10:
			int.TryParse(str, out baseReward);
			break;
		case 11:
			int.TryParse(str, out winReward);
			break;
		case 12:
			int.TryParse(str, out timeRewardFactor);
			break;
		case 13:
			int.TryParse(str, out taskRewardFactor);
			break;
		case 14:
			int.TryParse(str, out firstPassReward);
			break;
		case 15:
			int.TryParse(str, out actionUnLock);
			break;
		}
		
		return true;
	}
}
