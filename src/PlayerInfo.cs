/*
 * Row types and level lists for boards, journey gifts and players. BoardAttribution and
 * PlayerAttribution read a price whose first letter picks dollars ('D') or gold (any other
 * letter), integer stats, and coin and score bonuses given as percentages. BoardData collects one
 * BoardAttribution per level in the order added, so level n is the n-th row added. JourneyGiftData
 * reads a level requirement and a gift whose first letter picks its kind.
 */
using UnityEngine;
using System.Collections.Generic;

/** 木板数据 **/
public class BoardAttribution : GameData {
	public int BoardId;
	public GiftKind giftKind;
	public int price;
	public int moveSpeed;
	public int rotateSpeed;
	public int jumpHeight;
	public int contrlFactor;
	public float coinAddtion;
	public float scoreAddtion;
	
	public override bool setIndexData(int index, string str) {
		switch (index)
		{
		case 0:
				int.TryParse(str, out BoardId);
				break;
			case 1:
				if (str[0] == 'D') giftKind = GiftKind.dollar;
				else giftKind = GiftKind.gold;
				// Parses everything after the currency letter, e.g. "D300" gives 300.
				int.TryParse( str.Substring(1), out price);
				break;
			case 2:
				int.TryParse(str, out moveSpeed);
				break;
			case 3:
				int.TryParse(str, out rotateSpeed);
				break;
			case 4:
				int.TryParse(str, out jumpHeight);
				break;
			case 5:
				int.TryParse(str, out contrlFactor);
				break;
			case 6:
				int tmp = 0;
				int.TryParse(str, out tmp);
				// Percent to fraction, e.g. 15 becomes 0.15.
				coinAddtion = tmp/100f;
				break;
			case 7:
				int tmp1 = 0;
				int.TryParse(str, out tmp1);
				scoreAddtion = tmp1/100f;
				break;
		default:
			break;
		}
		return true;
	}
}

/** 木板数据 **/
public class BoardData {
	public List<BoardAttribution > boardData = null;
	
	/// <summary>
	/// Equals the list count, as addBoardData is the only method here that changes either.
	/// </summary>
	public int maxLevel = 0;
	
	public BoardData () {
		boardData = new List<BoardAttribution>();
		maxLevel = 0;
	}
	
	public void addBoardData(BoardAttribution data) {
		boardData.Add(data);
		maxLevel++;
	}
	
	public BoardAttribution getMaxLevelBoardInfo () {
		// Throws when no level has been added.
		return boardData[maxLevel-1];
	}
	
	public BoardAttribution getBoardInfo(int level) {
		// Levels at or above maxLevel fall back to the top entry, e.g. with 3 levels a request for
		// 5 returns index 2.
		if (level >= maxLevel) return boardData[maxLevel-1];
		return boardData[level];
	}
}

public class JourneyGiftData : GameData {
	
	public int  id;
	public int levelNeed;
	public GiftKind giftKind;
	public int gift;
	
	public override bool setIndexData(int index, string str) {

		switch (index)
		{
		case 0:
				int.TryParse(str, out id);
				break;
			case 1:
				int.TryParse(str, out levelNeed);
				break;
			case 2:
				// An unknown first letter leaves giftKind unchanged, but the number is still
				// parsed.
				if (str[0] == 'B') giftKind = GiftKind.board;
				else if (str[0] == 'C') giftKind = GiftKind.role;
				else if (str[0] == 'G') giftKind = GiftKind.gold;
				else if (str[0] == 'D') giftKind = GiftKind.dollar;
				int.TryParse( str.Substring(1, str.Length-1), out gift);
				break;
		default:
			break;
		}
		
		return true;
	}
}

public class PlayerAttribution : GameData {
	
	public GiftKind giftKind;
	public string name;
	public int price;
	public int moveSpeed;
	public int rotateSpeed;
	public int jumpHeight;
	public int contrlFactor;
	public float coinAddtion;
	public float scoreAddtion;
	
	public override bool setIndexData(int index, string str) {

		// Column 0 and an empty name return false; every other column returns true.
		switch (index)
		{
		case 0:
				if (index == 0) return false;
				break;
			case 1:
				name = str;
				if (name.Length == 0) return false;
				break;
			case 2:
				if (str[0] == 'D') giftKind = GiftKind.dollar;
				else giftKind = GiftKind.gold;
				int.TryParse( str.Substring(1), out price);
				break;
			case 3:
				int.TryParse(str, out moveSpeed);
				break;
			case 4:
				int.TryParse(str, out rotateSpeed);
				break;
			case 5:
				int.TryParse(str, out jumpHeight);
				break;
			case 6:
				int.TryParse(str, out contrlFactor);
				break;
			case 7:
				int tmp = 0;
				int.TryParse(str, out tmp);
				coinAddtion = tmp/100f;
				break;
			case 8:
				int tmp1 = 0;
				int.TryParse(str, out tmp1);
				// Percent to fraction, e.g. 20 becomes 0.2.
				scoreAddtion = tmp1/100f;
				break;
		default:
			break;
		}
		return true;
	}
}
