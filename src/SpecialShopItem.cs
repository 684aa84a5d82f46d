/*
 * Shows one daily-shop slot, picked by dailyBoardIndex, and counts down how long its offer lasts.
 * On Start, a negative Settings.curDailyShopIndex entry for the slot makes it pick a random offer;
 * otherwise it restores the saved offer and its remaining time. Update subtracts real frame time,
 * rolls a new random offer when time runs out, refreshes the sold-out sign, and rebuilds the clock
 * label only when the whole-second value changes. flushLeftTime writes each new second back to
 * Settings.curDailyShopLeftTime, so a restored slot resumes from the last second shown. One
 * StringBuilder is reused for all label text.
 */
using UnityEngine;

public class SpecialShopItem : MonoBehaviour
{

	private float curLeftTime;

	private System.Text.StringBuilder str;

	/// <summary>
	/// Last whole second written to the label. It is compared with the truncated countdown, so the
	/// label is rebuilt at most once per second.
	/// </summary>
	private int preTime;

	public int dailyBoardIndex;
	
	public UILabel prePrice;
	public UILabel price;

	public UISprite priceSign;
	public UISprite soldOutSign;

	public UISprite roleSign;
	public UISprite dollarSign;

    public UILabel dollarLabel;

	public UILabel name;
	
	public UILabel leftTimeLabel;

	public UISprite moneySign;

	private const string hotSailSpriteName70 = "UI_Store_70%";
	private const string hotSailSpriteName80 = "UI_Store_80%";

	void Start ()
	{
		str = new System.Text.StringBuilder();
		if (Settings.curDailyShopIndex[dailyBoardIndex] < 0)
		{
			flushDailyShop(Settings.getRandomDailyShopIndex());
		}
		else
		{
			flushDailyShop(Settings.curDailyShopIndex[dailyBoardIndex], false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		updateLeftTime();
	}

	void updateLeftTime()
	{
		curLeftTime -= RealTime.deltaTime;
		if (curLeftTime < 0)
		{
			flushDailyShop(Settings.getRandomDailyShopIndex());
		}
		else
		{
			updateSoldOutSign();
			
			// Truncation toward zero: 12.7 seconds left gives 12, so the label changes only when
			// the countdown crosses a whole second.
			int curTime = (int)curLeftTime;
			if (preTime != curTime)
			{
				flushLeftTime(curTime);
			}
		}
	}
	
	void updateSoldOutSign(){
		// Role and board offers count as sold out once the player's level for that id is nonzero.
		// Any other kind uses isDailyShopBought for this slot.
		if (AttributionInfo.dailyShop[Settings.curDailyShopIndex[dailyBoardIndex]].giftKind == GiftKind.role)
		{
            if (Settings.playerLevels[AttributionInfo.dailyShop[Settings.curDailyShopIndex[dailyBoardIndex]].id] == 0)
            {
                soldOutSign.enabled = false;
            }
            else
            {
                soldOutSign.enabled = true;
            }
		}
		else if (AttributionInfo.dailyShop[Settings.curDailyShopIndex[dailyBoardIndex]].giftKind == GiftKind.board)
		{
			if (Settings.boardLevels[AttributionInfo.dailyShop[Settings.curDailyShopIndex[dailyBoardIndex]].id] == 0)
			{
				soldOutSign.enabled = false;
			}
			else
			{
				soldOutSign.enabled = true;
			}
		}else
		{
			if (Settings.isDailyShopBought[dailyBoardIndex])
			{
				soldOutSign.enabled = true;
			}
			else
			{
				soldOutSign.enabled = false;
			}
		}
	}

	public void flushDailyShop(int index, bool isNew = true)
	{
		// The index is stored first because updateSoldOutSign reads it back from Settings every
		// frame.
		Settings.curDailyShopIndex[dailyBoardIndex] = index;

		DailyShop dailyShop = AttributionInfo.dailyShop[index];
		
		// salePercent must be within ZMyth.Eps of 0.8 or 0.7. Any other value leaves priceSign's
		// sprite as it was.
		if (dailyShop.salePercent >= 0.8f - ZMyth.Eps && dailyShop.salePercent <= 0.8f + ZMyth.Eps)
		{
			priceSign.spriteName = hotSailSpriteName80;
		}
		else if (dailyShop.salePercent >= 0.7f - ZMyth.Eps && dailyShop.salePercent <= 0.7f + ZMyth.Eps)
		{
			priceSign.spriteName = hotSailSpriteName70;
		}
		
		// Setting Length to 0 empties the shared builder before it is reused for the next label.
		str.Length = 0;
		str.Append(dailyShop.prePrice);
		
		prePrice.text = str.ToString();
		
		str.Length = 0;
		str.Append(dailyShop.price);
		price.text = str.ToString();

		if (dailyShop.giftKind == GiftKind.role)
		{
            name.text = AttributionInfo.playerAttribution[dailyShop.id].name;

			roleSign.spriteName = GameDefine.charactorSprieName[dailyShop.id];
			roleSign.MakePixelPerfect();
			roleSign.alpha = 1f;
			dollarSign.alpha = 0f;
        }
		else if (dailyShop.giftKind == GiftKind.board)
		{
            name.text = GameDefine.baordName;

			roleSign.spriteName = GameDefine.boardSprieName[dailyShop.id];
			roleSign.MakePixelPerfect();
			roleSign.alpha = 1f;
			dollarSign.alpha = 0f;
		}else
		{
            name.text = GameDefine.goldName;

			roleSign.alpha = 0f;
			dollarSign.alpha = 1f;

			// For gold offers, the offer id is what gets formatted as the amount.
			dollarLabel.text = ZHelp.getNumFormat(str, dailyShop.id);
		}

		if (dailyShop.priceKind == GiftKind.gold)
		{
			moneySign.spriteName = "UI_Main_moneyYellow";
			moneySign.MakePixelPerfect();
		}
		else
		{
			moneySign.spriteName = "UI_Main_moneyGreen";
			moneySign.MakePixelPerfect();
		}

		// A new offer starts its full SaleTime and clears the bought flag. A restored offer takes
		// the saved remaining time instead.
		if (isNew)
		{
			curLeftTime = dailyShop.SaleTime;
			Settings.isDailyShopBought[dailyBoardIndex] = false;
		}
		else
		{
			curLeftTime = Settings.curDailyShopLeftTime[dailyBoardIndex];
		}
		flushLeftTime((int)curLeftTime);

		// Hidden here; the next Update sets it again through updateSoldOutSign.
		soldOutSign.enabled = false;
    }

    private void flushLeftTime(int time)
	{
		Settings.curDailyShopLeftTime[dailyBoardIndex] = time;
		preTime = time;

		// Example: 3725 seconds gives hour 1, min 2 and sec 5, shown as 01:02:05.
		int sec = time % 60;
		int min = (time / 60) % 60;
		int hour = (time / 3600) % 60;

		str.Length = 0;

		if (hour < 10)
		{
			str.Append('0');
		}
		str.Append(hour);
		str.Append(':');
		if (min < 10)
		{
			str.Append('0');
		}
		str.Append(min);
		str.Append(':');
		if (sec < 10)
		{
			str.Append('0');
		}
		str.Append(sec);
		leftTimeLabel.text = str.ToString();
	}

}
