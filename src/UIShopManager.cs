using System.Text;
using UnityEngine;

/// <summary>
/// Shop screen with two pages on the same six pack slots: page 0 sells the dollar packs
/// (Platform.coinSkus 0-5), page 1 the gold packs (6-11). Buying asks billing; Platform pays the
/// pack when the purchase succeeds.
/// </summary>
public class UIShopManager : MonoBehaviour
{
	const int PackCnt = 6;

	public GameObject dollarTab;

	public GameObject goldTab;

	/// <summary>
	/// The six pack slots, each with a child "count" UILabel for the amount it gives. Their
	/// prices are the same on both pages.
	/// </summary>
	public Transform[] items;

	/// <summary>
	/// The daily offers below the packs, each sold once for its price in gold or dollars.
	/// </summary>
	public SpecialShopItem[] offers;

	private UITweener[] actions;

	private Transform m_transform;

	private int curIndex = 0;

	private StringBuilder str;

	void Awake()
	{
		m_transform = transform;
		actions = GetComponents<UITweener>();
		str = new StringBuilder();

		UIEventListener.GetPressSmall(dollarTab).onClick = DollarTabClick;
		UIEventListener.GetPressSmall(goldTab).onClick = GoldTabClick;
		for (int i = 0; i < items.Length; i++)
		{
			UIEventListener.GetPressSmall(items[i].gameObject).onClick = ItemClick;
		}
		for (int i = 0; i < offers.Length; i++)
		{
			UIEventListener.GetPressSmall(offers[i].gameObject).onClick = OfferClick;
		}

		flushItems();
		// Starts parked off screen, like the other panels.
		m_transform.localPosition = new Vector3(0, 800, 0);
	}

	public void addShowAction(bool showCamera = true)
	{
		if (showCamera)
		{
			GameState.Instance.addScreenKind(ScreenKind.ShopScreen);
		}
		m_transform.localPosition = Vector3.zero;
		for (int i = 0; i < actions.Length; i++)
		{
			actions[i].ResetToBeginning();
			actions[i].enabled = true;
		}
	}

	public void addHideAction(bool showCamera = true)
	{
		if (showCamera)
		{
			GameState.Instance.removeScreenKind(ScreenKind.ShopScreen);
		}
		m_transform.localPosition = new Vector3(0, 800, 0);
	}

	/// <summary>
	/// 0 dollar packs, 1 gold packs.
	/// </summary>
	public void setCurIndex(int page)
	{
		curIndex = page;
		flushItems();
	}

	void flushItems()
	{
		int[] nums = curIndex == 0 ? GameDefine.dollarNums : GameDefine.goldNums;
		for (int i = 0; i < items.Length; i++)
		{
			items[i].Find("count").GetComponent<UILabel>().text = ZHelp.getNumFormat(str, nums[i]);
		}
	}

	void DollarTabClick(GameObject root)
	{
		setCurIndex(0);
	}

	void GoldTabClick(GameObject root)
	{
		setCurIndex(1);
	}

	void ItemClick(GameObject root)
	{
		int i = System.Array.IndexOf(items, root.transform);
		Platform.Billing(Platform.coinSkus[curIndex * PackCnt + i]);
	}

	/// <summary>
	/// Charges the offer's price through Settings, which refuses a balance too low; then the page
	/// of that currency's packs opens instead. A sold-out offer is not sold again.
	/// </summary>
	void OfferClick(GameObject root)
	{
		SpecialShopItem item = root.GetComponent<SpecialShopItem>();
		DailyShop offer = AttributionInfo.dailyShop[Settings.curDailyShopIndex[item.dailyBoardIndex]];
		if (item.soldOutSign.enabled)
		{
			return;
		}
		if (!(offer.priceKind == GiftKind.gold ? Settings.addCoinCnt(-offer.price) : Settings.addDollarCnt(-offer.price)))
		{
			setCurIndex(offer.priceKind == GiftKind.gold ? 1 : 0);
			return;
		}
		Settings.addGift(offer.giftKind, offer.id);
		Settings.isDailyShopBought[item.dailyBoardIndex] = true;
	}
}
