// The scene table's main menu: level map, top bar, shop, achievements, journey rewards, daily
// bonus, hot sale and daily offers.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    const string AchieveItemPath = "MainScreen/AchieveItem";

    static void MenuPanels(Transform root)
    {
        MenuPrefabs();
        Vector3 parked = new Vector3(0, 800, 0);

        // The level map: chapter buttons "Chapter1".."Chapter6" (the chapter is the name's last
        // digit), each carrying its blue or grey sign and its pop.
        // Its fades: group 0 shows it, group 1 hides it; it starts clear.
        LevelSelectScreenManager map = Place("LevelMap", root, typeof(LevelSelectScreenManager), typeof(UIWidget)).GetComponent<LevelSelectScreenManager>();
        map.GetComponent<UIWidget>().alpha = 0;
        Fade(map.gameObject, 0, 0, 1, 0.3f);
        Fade(map.gameObject, 1, 1, 0, 0.3f);
        map.levelButtons = new List<GameObject>();
        map.levelButtonSign = new List<UISprite>();
        map.levelButtonActions = new List<UITweener>();
        for (int i = 1; i <= 6; i++)
        {
            GameObject chapter = Place("Chapter" + i, map.transform, typeof(UISprite), typeof(TweenScale));
            map.levelButtons.Add(chapter);
            map.levelButtonSign.Add(chapter.GetComponent<UISprite>());
            map.levelButtonActions.Add(chapter.GetComponent<TweenScale>());
            chapter.GetComponent<TweenScale>().enabled = false;
        }

        // The stage panel: stages "Stage1".."Stage5" (number label; cleared, current and locked
        // signs), Start, and the camera it swings in (tween group 10). Parked until a chapter opens.
        UILevelShowManager stages = Place("StagePanel", root, typeof(UILevelShowManager)).GetComponent<UILevelShowManager>();
        stages.transform.localPosition = parked;
        map.startButton = Place("StartGame", stages.transform, typeof(UISprite));
        stages.samllLevel = new List<UILabel>();
        stages.passedSign = new List<UISprite>();
        stages.passingSign = new List<UISprite>();
        stages.passSign = new List<UISprite>();
        stages.smallLevelGroup = new List<Transform>();
        for (int i = 1; i <= 5; i++)
        {
            GameObject stage = Place("Stage" + i, stages.transform, typeof(UILabel));
            stages.smallLevelGroup.Add(stage.transform);
            stages.samllLevel.Add(stage.GetComponent<UILabel>());
            stages.passedSign.Add(Place("passed", stage.transform, typeof(UISprite)).GetComponent<UISprite>());
            stages.passingSign.Add(Place("passing", stage.transform, typeof(UISprite)).GetComponent<UISprite>());
            stages.passSign.Add(Place("locked", stage.transform, typeof(UISprite)).GetComponent<UISprite>());
        }
        stages.directSign = new List<Transform>();
        for (int i = 1; i <= 4; i++) stages.directSign.Add(Place("Arrow" + i, stages.transform, typeof(UISprite)).transform);
        TweenPosition swing = Place("LevelCamera", null, typeof(TweenPosition)).GetComponent<TweenPosition>();
        swing.tweenGroup = 10;
        swing.enabled = false;
        stages.cameraRotation = swing.transform;

        // The exit screen, the top bar's shop (six packs with their amounts; the three daily offers
        // below it), achievements (items from a prefab) and journey rewards (eight gift buttons,
        // "Gift1".."Gift8", each with its claimed and gift signs and its bounce).
        Place("ExitPanel", root, typeof(UIExitScreenManager));
        UIShopManager shop = Place("ShopPanel", root, typeof(UIShopManager)).GetComponent<UIShopManager>();
        shop.items = new Transform[6];
        for (int i = 0; i < 6; i++)
        {
            shop.items[i] = Place("Pack" + (i + 1), shop.transform, typeof(UISprite)).transform;
            Place("count", shop.items[i], typeof(UILabel));
        }
        shop.offers = new SpecialShopItem[3];
        for (int i = 0; i < 3; i++)
        {
            shop.offers[i] = Place("Offer" + (i + 1), shop.transform, typeof(SpecialShopItem)).GetComponent<SpecialShopItem>();
            shop.offers[i].dailyBoardIndex = i;
        }

        // The achievements panel slides down from where it is parked.
        AchievePanelManager achieve = Place("AchievePanel", root, typeof(AchievePanelManager)).GetComponent<AchievePanelManager>();
        Slide(achieve.gameObject, 0, new Vector3(0, 1000, 0), Vector3.zero, 0.3f);
        achieve.achieveItem = Resources.Load<GameObject>(AchieveItemPath);

        UIStepRewardManager journey = Place("JourneyPanel", root, typeof(UIStepRewardManager)).GetComponent<UIStepRewardManager>();
        journey.recieveButton = Place("Receive", journey.transform, typeof(UISprite));
        journey.giftButton = new List<GameObject>();
        journey.giftedSign = new List<UISprite>();
        journey.giftingSign = new List<UISprite>();
        for (int i = 1; i <= 8; i++)
        {
            GameObject gift = Place("Gift" + i, journey.transform, typeof(TweenScale));
            gift.GetComponent<TweenScale>().enabled = false;
            journey.giftButton.Add(gift);
            journey.giftedSign.Add(Place("got", gift.transform, typeof(UISprite)).GetComponent<UISprite>());
            journey.giftingSign.Add(Place("gift", gift.transform, typeof(UISprite)).GetComponent<UISprite>());
        }
        Place("GiftWindow", root, typeof(GiftWindowManger)).transform.localPosition = parked;

        // The daily bonus: seven days "Day1".."Day7" (dollars, claimed sign, today's light) and the
        // window that shows what was paid; the hot sale offer.
        DailyManager daily = Place("DailyPanel", root, typeof(DailyManager)).GetComponent<DailyManager>();
        daily.dayItems = new Transform[7];
        for (int i = 0; i < 7; i++)
        {
            daily.dayItems[i] = Place("Day" + (i + 1), daily.transform).transform;
            Place("count", daily.dayItems[i], typeof(UILabel));
            Place("got", daily.dayItems[i], typeof(UISprite));
            Place("today", daily.dayItems[i], typeof(UISprite));
        }
        Place("DailyGiftWindow", root, typeof(DailyGiftWindowManger));
        // The hot sale's countdown is shown on the menu's HotSale button too.
        Place("HotSalePanel", root, typeof(HotSailManager)).GetComponent<HotSailManager>().signLeftTimeLabel = Label("leftTimeLabel", root.Find("MainMenu/HotSale"));
    }

    static void MenuPrefabs()
    {
        Engine.Prefabs[AchieveItemPath] = () => Place("AchieveItem", null, typeof(AchieveItemManager));
    }
}
