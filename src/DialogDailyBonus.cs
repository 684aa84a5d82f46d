/*
 * Shows a seven-day daily reward panel and pays the current day's coins when that day's button is
 * tapped. OnAwakeInit builds or adopts seven day buttons. It fills each one with its reward, day
 * label and image, and wires click ids 0 to 6, while the close button uses 100. Every OnShowWindow
 * calls Init, which asks Platform which day can be claimed and colours past, current and future
 * buttons. OnButtonClick pays only when the tapped id equals bonusIndex, then records the claim
 * through Platform.SetBonusCount; every other tap just dismisses.
 */
using UnityEngine;

public class DialogDailyBonus : Dialog, OnButtonClickListener
{
	/// <summary>
	/// The item root.
	/// </summary>
	public Transform itemRoot;

    /// <summary>
    /// 关闭按钮.
    /// </summary>
    public GameObject buttonClose;

    /// <summary>
    /// The bonus item prefab.
    /// </summary>
	public GameObject bonusItemPrefab;

	/// <summary>
	/// The button bonus.
	/// </summary>
	public Transform[] buttonBonus;
	/// <summary>
	/// The light array.
	/// </summary>
	GameObject[] lightArray;

	/// <summary>
	/// The bonus index.
	/// </summary>
	private int bonusIndex = 0;
	/// <summary>
	/// The number of the BONUS item.
	/// </summary>
	private const int BONUS_ITEM_COUNT = 7;
	/// <summary>
	/// The daily reward.
	/// </summary>
	public static int[] dailyReward = new int[]{ 100, 125, 150, 175, 205, 235, 300 };

	/// <summary>
	/// The bg yesterday.
	/// </summary>
	public string bgYesterday = "beijing2";

	/// <summary>
	/// The bg today.
	/// </summary>
	public string bgToday = "beijing1";

	/// <summary>
	/// The bg tomorrow.
	/// </summary>
	public string bgTomorrow = "beijing0";

    /// <summary>
    /// 子类必须实现 返回dialog的key.
    /// <br/>用来记录自动添加 不可以和其它dialog的key冲突.
    /// </summary>
    /// <returns>The key.</returns>
    public override int Key()
    {
        return (int)WindowID.Dialog_DailyBonus;
    }

    public override void OnAwakeInit()
    {
        windowData.destroyAfterHide = true;
        GameHelper.InitButtonClickListener(buttonClose, 100, this);

		// Items are generated from the prefab only when the inspector did not supply exactly
		// seven. They are laid out two per row, 140 units apart from y = 180, with the seventh
		// centred alone. Example: i = 5 gives yPos 180 - 140 * 2 = -100 and x = 100; i = 6 gives
		// (0, -240).
		if (buttonBonus == null || buttonBonus.Length != BONUS_ITEM_COUNT)
		{
			buttonBonus = new Transform[BONUS_ITEM_COUNT];
			lightArray = new GameObject[BONUS_ITEM_COUNT];
			for (int i = 0; i < BONUS_ITEM_COUNT; i++)
			{
				GameObject bonusItem = Instantiate(bonusItemPrefab) as GameObject;
				bonusItem.transform.parent = itemRoot;
				bonusItem.transform.localScale = Vector3.one;
				bonusItem.transform.localEulerAngles = Vector3.zero;
				float yPos = 180 - 140 * (i / 2);
				if (i == 6)
				{
					bonusItem.transform.localPosition = new Vector3(0, yPos, 0);
				}
				else
				{
					bonusItem.transform.localPosition = new Vector3(i % 2 == 0 ? -100 : 100, yPos, 0);
				}
                buttonBonus[i] = bonusItem.transform;
			}
		}
		// lightArray is a private field that Unity does not serialize, so when the buttons came
		// prebuilt it is still null here and is allocated now.
		if (lightArray == null || lightArray.Length != BONUS_ITEM_COUNT)
		{
			lightArray = new GameObject[BONUS_ITEM_COUNT];
		}
		// Each button's click id is its day index, which OnButtonClick compares with bonusIndex. A
		// button without a "light" child leaves its lightArray slot null.
		for (int i = 0; i < BONUS_ITEM_COUNT; i++)
		{
			buttonBonus[i].Find("count").GetComponent<UILabel>().text = "" + dailyReward[i];
			buttonBonus[i].Find("day/Label").GetComponent<UILabel>().text = "DAY  " + (i + 1);
			ChangeSpriteName(buttonBonus[i].Find("image").gameObject, "jinbi" + (i + 1));
			GameHelper.InitButtonClickListener(buttonBonus[i].gameObject, i, this);
			Transform lightTra = buttonBonus[i].Find("light");
			if (lightTra != null)
			{
				lightArray[i] = lightTra.gameObject;
			}
		}
    }

    public override void OnShowWindow(WindowCoreData data = null)
    {
        base.OnShowWindow(data);
		Init();
    }

	/// <summary>
	/// 当一个按钮被点击时通知 控件 的 名称 和 编号
	/// </summary>
	/// <param name="buttonName">控件名称</param>
	/// <param name="buttonId">控件编号</param>
    public void OnButtonClick(string buttonName, int buttonId)
    {
		// bonusIndex is -1 when nothing can be claimed, so no day id matches and every tap
		// dismisses; a tap on any day other than today's also just closes.
		if (buttonId == 100 || buttonId != bonusIndex)
		{
			Dismiss();
		}
		else
		{
			// Pays dailyReward for today's slot (for example index 3 adds 175 coins) and disables
			// that button before SetBonusCount records the claim against server time.
			if (buttonId >= 0 && buttonId < buttonBonus.Length && bonusIndex >= 0)
			{
				buttonBonus[bonusIndex % BONUS_ITEM_COUNT].GetComponent<UIButton>().enabled = false;
				DoodlePref.Instance.AddCoins(dailyReward[bonusIndex % BONUS_ITEM_COUNT]);
				Platform.SetBonusCount();
				
                Dismiss();
			}
		}
    }
    /// <summary>
    /// bonus
    /// </summary>
	public void Init()
	{
        // GetBonusCount gives -1 when no reward can be claimed now; otherwise it gives the running
        // claim count, which may exceed six and is wrapped below.
        bonusIndex = Platform.GetBonusCount();
        Debug.Log("---bonus dialog init: " + bonusIndex);
        // With nothing to claim, the panel shows progress from the stored count instead. C# keeps
        // the sign in %, so a never-claimed -1 stays -1 and every day shows bgTomorrow, while a
        // stored 9 becomes 2 and marks days 1 to 3 with bgYesterday.
        if (bonusIndex == -1) {
            int bonusIndexRecord = Platform.GetBonusAlreadyGot();
            bonusIndexRecord %= BONUS_ITEM_COUNT;
            for(int i = 0; i < BONUS_ITEM_COUNT; i++) {
                    ChangeButtonSpriteName(buttonBonus[i].gameObject, i <= bonusIndexRecord? bgYesterday : bgTomorrow);

                NGUITools.SetActive(lightArray[i], false);
            }
            return;
        }
        // Wraps the streak into the week, so 8 becomes 1 and the second day is today;
        // OnButtonClick compares against this wrapped value.
        bonusIndex %= BONUS_ITEM_COUNT;
        
		if (bonusIndex >= 0 && bonusIndex < BONUS_ITEM_COUNT)
		{
			ChangeButtonSpriteName(buttonBonus[bonusIndex].gameObject, bgToday);
			NGUITools.SetActive(lightArray[bonusIndex], true);
		}
		
		// Days before today get bgYesterday and later ones get bgTomorrow, all with their light
		// off.
		for (int i = 0; i < BONUS_ITEM_COUNT; i++)
		{
            if (i == bonusIndex)
			{
				continue;
			}
			ChangeButtonSpriteName(buttonBonus[i].gameObject, i < bonusIndex ? bgYesterday : bgTomorrow);
			NGUITools.SetActive(lightArray[i], false);
		}
	}

	/// <summary>
	/// 改变GameObject对象的图片
	/// </summary>
	/// <param name="go">GameObject</param>
	/// <param name="spriteName">图片名字</param>
	public static void ChangeSpriteName(GameObject go, string spriteName)
	{
		// Does nothing when the object or its UISprite is missing. Otherwise it swaps the sprite
		// and resizes the widget to the sprite's own pixel size.
		if (go == null)
		{
			return;
		}
        UISprite sprite = go.GetComponent<UISprite>();
		if (sprite == null)
		{
			return;
		}
		sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
	}

	/// <summary>
	/// 改变GameObject按钮的图片
	/// </summary>
	/// <param name="go">GameObject</param>
	/// <param name="spriteName">图片名字</param>
	public static void ChangeButtonSpriteName(GameObject go, string spriteName)
	{
        ChangeSpriteName(go, spriteName);
		UIButton button = go.GetComponent<UIButton>();
		if (button == null)
		{
			return;
		}
	}
}
