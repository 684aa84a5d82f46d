/*
 * Parses one daily-shop row: the kind and id of the item sold, sale percent, original and current
 * price with gold or dollars chosen by a leading 'G', and sale time turned from hours into
 * seconds.
 */
using UnityEngine;

public class DailyShop : GameData
{
	public GiftKind giftKind;
	public int id;
	public float salePercent;

	public GiftKind priceKind;
	public int prePrice;
	public int price;
	public int SaleTime;

	public override bool setIndexData (int index, string str)
	{
		switch (index) {
		case 0:
			if (index == 0)
				return false;
			break;
		case 1:
			int tmp = 0;
			int.TryParse(str,out tmp);
			if(tmp == 1)
			{
				giftKind = GiftKind.role;
			}
			else if(tmp == 2)
			{
				giftKind = GiftKind.board;
			}
			else
			{
				giftKind = GiftKind.dollar;
			}
			break;
		case 2:
			// Relies on column 1 having been parsed first; role and board ids are made zero-based,
			// e.g. 3 becomes 2, while dollar ids stay as read.
			int.TryParse(str, out id);
			// 中转一下皮肤
			if(giftKind != GiftKind.dollar)
				id = id - 1;
			break;
		case 3:
			float.TryParse (str, out salePercent);
			break;
		case 4:
			int.TryParse(str.Substring(1,str.Length-1), out prePrice);
			break;
		
		case 5:
			if (str[0] == 'G')
				priceKind = GiftKind.gold;
			else
				priceKind = GiftKind.dollar;
			int.TryParse(str.Substring(1,str.Length-1), out price);
			break;

		case 6:
			int.TryParse(str,out SaleTime);
			// Hours to seconds, e.g. 2 becomes 7200.
			SaleTime *= 3600;
			break;
		default:
			break;
		}
		return true;
	}

	public void print ()
	{
		Debug.Log (prePrice + ":" + price);
	}
}
