/*
 * Static store for one player's progress and options: coins and dollars, owned roles and boards,
 * action, achievement and tutorial arrays, daily shop slots and assorted flags. LoadData must run
 * before anything indexes the arrays, because initStartGameData allocates them from
 * AttributionInfo counts and then either stored PlayerPrefs values or initData defaults fill them.
 * Buy and level-up methods change the arrays and feed achievement counters through
 * addAchieveValue. Coin and dollar changes write their PlayerPrefs keys at once, while everything
 * else reaches storage only through SaveData, which stores booleans as 1 or -1; LoadData reads
 * them back as greater than zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class Settings { //存储的文件
    public static int curUsingMissionIndex=0;
    public static int curUsingPlayerIndex=0;
    public static int curUsingBoardIndex=0;
    public static bool isTestModel = false;
    public static bool isCleanData = false;
    public static int onLineTime = 0;
    public static bool isTestStepAction = true;
    public static Vector3 playerVirtualSpeed;

    public static int[] playerLevels;
    public static int[] boardLevels;
	
	public static int[] achieveLevel;
	public static float[] achieveValue;
	
	public static int[] actionLevel;
	
	public static int[] journeyGiftState;

	public static bool[] isFirstPassedLevel;
	public static bool[] isFirstStartLevel;
	
	public static bool[] tutorStart ;
	public static bool[] tutorFinished ;
	
	public static int[] curDailyShopIndex;
	public static int[] curDailyShopLeftTime;
	public static bool[] isDailyShopBought;
	
	/// <summary>
	/// PlayerPrefs key names for the scalar values; the remaining keys are the constants declared
	/// after LoadData.
	/// </summary>
	static string CointCnt = "CoinCnt";
	static string DollarCnt = "DollarCnt";
	static string PlayerName = "PlayerName";
	static string HoteSailLeftTime = "HoteSailLeftTime";
	static string LastServerTime = "LastServerTime";
	//--------------------------------------

	public static int EachChangjingLevelCnt = 12;
	/// <summary>
	/// Four groups of 12 give 48 levels.
	/// </summary>
	public static int TotleLevelCnt = EachChangjingLevelCnt * 4;

	/// <summary>
	/// Starting balances for a new player; LoadData overwrites them when a save exists.
	/// </summary>
	static int cointCnt = 50;
	static int dollarCnt = 500;
	public static string playerName = "Player515";
	/// <summary>
	/// 2*24*60*60 = 172800, which is two days if counted in seconds; LoadData reduces the stored
	/// value by the time spent offline.
	/// </summary>
	public static int hoteSailLeftTime=2*24*60*60;
	public static bool isDailyBonusGetted = false;
	public static int curBonusDay=0;
	public static bool isSoundOpen=true;
	public static bool isMusicOpen=true;
	public static bool isNotificationOpen=true;
	public static bool isRated = false;
	
	public static int curUsingPlayerModelIndex=0;
	public static int curUsingBoardModelIndex=0;
	public static bool isHotSailBought = false;
	
	public static int curTutorStep=0;
	public static int curFaildTutorStep=0;
	public static int curUpgradeTutorStep=0;
	
	
	public static int curUnlockLevel=1;
	public static int curActionIndex=0;
	public static bool isTouchedMoreGame=false;
	public static int lastServerTime=0;
	public static bool isUpdateAchieveHint = true;
	public static bool isUpdateHotSailBought = false;

	public static bool curSetRateTure = false;

	public static bool isBlueState = false;
	
	public static bool isReadedData = false;
	public static bool isShowAded = false;
	
	public static bool isFirstLogIn = false;
	
	
	/// <summary>
	/// -1 means no hint; BoardLevelUp and PlayerBuy set these to the index just unlocked.
	/// </summary>
	public static int curHintBoard = -1;
	public static int curHintRole = -1;

	public static int getCointCnt(){
		return cointCnt;
	}
	public static int getDollarCnt(){
		return dollarCnt;
	}


	/// <summary>
	/// First-run defaults, called from LoadData only when no save exists and only after
	/// initStartGameData has allocated every array indexed here.
	/// </summary>
	private static void initData(){
		for (int a=0;a<curDailyShopIndex.Length;a++) {
			curDailyShopIndex[a]=-1;
		}
		for (int a=0;a<curDailyShopLeftTime.Length;a++) {
			curDailyShopLeftTime[a]=-1;
		}
		for (int a=0;a<isDailyShopBought.Length;a++) {
			isDailyShopBought[a]=false;
		}
		
		
		
		// achieveValue was allocated with achieveLevel.Length, so one loop bound covers both
		// arrays.
		for (int i=0,imax=achieveLevel.Length; i<imax; i++) {
			achieveLevel[i]=0;
			achieveValue[i]=0;
		}
		for (int i=0,imax=actionLevel.Length; i<imax; i++) {
			// An action whose first level costs 0 starts owned at level 1; any priced action
			// starts at 0, which isHasAction treats as not owned.
			if(AttributionInfo.actionData[i].actionData[0].price==0){
				actionLevel[i]=1;
			}else{
				actionLevel[i]=0;
			}
		}
		for (int i=0,imax=journeyGiftState.Length; i<imax; i++) {
			journeyGiftState[i]=-1;
		}
		for (int i=0,imax=isFirstPassedLevel.Length; i<imax; i++) {
			isFirstPassedLevel[i]=false;
			isFirstStartLevel[i] = false;
		}
		for (int i=0,imax=tutorStart.Length; i<imax; i++) {
			tutorStart[i]=false;
			tutorFinished[i]=false;
		}
		// The first role and first board start owned, so this expects AttributionInfo to list at
		// least one of each.
		playerLevels[0] = 1;
		boardLevels[0] = 1;

		// On a device MobileLayer.isSamllPhone reports true, a new player starts with sound and
		// music off.
		if(MobileLayer.isSamllPhone()){
			isSoundOpen=false;
			isMusicOpen=false;
		}
	}

	//return get new lev
	public static bool addAchieveValue(int i, float value=1){
		if (achieveLevel [i] >= AttributionInfo.achievementAttribution [i].maxLevel) {
			return false;
		}
		bool isGetNewLevelReward = false;
		
		// Target for the current level, taken from aimNum at index achieveLevel[i].
		int left = AttributionInfo.achievementAttribution [i].aimNum [achieveLevel [i]];
		if(achieveValue [i] < left&&achieveValue [i]+value>=left){
			isGetNewLevelReward = true;
			AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_ach);
		}else{
			isGetNewLevelReward = false;
		}
		achieveValue [i] += value;
		isUpdateAchieveHint = true;
		
		return isGetNewLevelReward;
	}

	/// <summary>
	/// Rejects, with no change, any amount that would leave a negative balance: 500 plus -600
	/// returns false. Negative cnt spends, positive cnt also plays the cash sound, and the new
	/// balance is written to PlayerPrefs straight away.
	/// </summary>
	public static bool addDollarCnt(int cnt){
		if (dollarCnt + cnt < 0)
			return false;
		if (cnt > 0) {
			AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_cash);
		}
		dollarCnt += cnt;
		PlayerPrefs.SetInt (DollarCnt, dollarCnt);
		return true;
	}
	
	/// <summary>
	/// Same rule as addDollarCnt for coins: no change if the balance would go below zero, sound
	/// only on a gain, immediate PlayerPrefs write.
	/// </summary>
	public static bool addCoinCnt(int cnt){
		if (cointCnt + cnt < 0)
			return false;
		cointCnt += cnt;
		if (cnt > 0) {
			AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_gold);
		}
		PlayerPrefs.SetInt (CointCnt, cointCnt);
		return true;
	}
	
	/// <summary>
	/// Marks the hot sale bought and grants each entry of the parallel hotSailGiftKind and
	/// hotSailGiftId arrays through addGift.
	/// </summary>
	public static void addHotSail(){
		isUpdateHotSailBought=true;
		isHotSailBought = true;
		for (int i=0;i<GameDefine.hotSailGiftKind.Length;i++) {
			addGift(GameDefine.hotSailGiftKind[i], GameDefine.hotSailGiftId[i]);
		}
	}

	/// <summary>
	/// Turns a board already owned into its price in gold or dollars; any other gift kind changes
	/// nothing and returns false.
	/// </summary>
	public static bool addGiftChangeMoney(BoardAttribution attr){
		if(attr.giftKind == GiftKind.gold){
			addCoinCnt(attr.price);
			return true;
		}else if(attr.giftKind == GiftKind.dollar){
			addDollarCnt(attr.price);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Role version of the board overload above, with the same gold, dollar and false cases.
	/// </summary>
	public static bool addGiftChangeMoney(PlayerAttribution attr){
		if(attr.giftKind == GiftKind.gold){
			addCoinCnt(attr.price);
			return true;
		}else if(attr.giftKind == GiftKind.dollar){
			addDollarCnt(attr.price);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// For gold and dollar gifts giftId is the amount added. A board or role gift unlocks the item
	/// and returns true when it is not yet owned; an owned one is paid out as money instead, using
	/// the board's level-0 info or the role's attribution, and returns false.
	/// </summary>
	public static bool addGift(GiftKind giftKind, int giftId){
		if (giftKind == GiftKind.dollar) {
			addDollarCnt(giftId);
			return false;
		}else if (giftKind == GiftKind.gold) {
			addCoinCnt(giftId);
			return false;
		}else if(giftKind == GiftKind.board){
			if(!isBoardBought(giftId)){
				BoardBuy(giftId);
				return true;
			}
			BoardAttribution attr = AttributionInfo.boardData[giftId].getBoardInfo(0);
			addGiftChangeMoney(attr);
		}else if(giftKind == GiftKind.role){
			if(!isPlayerBought(giftId)){
				PlayerBuy(giftId);
				return true;
			}
			PlayerAttribution attr = AttributionInfo.playerAttribution[giftId];
			addGiftChangeMoney(attr);
		}
		return false;
	}
	
	/// <summary>
	/// Only unlocks a board still at level 0, going through BoardLevelUp so the purchase
	/// achievement, sound and report all happen; owned boards and out-of-range indices return
	/// false.
	/// </summary>
	public static bool BoardBuy(int index){
		if(index <0 || index>=boardLevels.Length){
			return false;
		}
		if (boardLevels[index] >= 1) {
			return false;
		}
		BoardLevelUp (index);
		return true;
	}
	
	/// <summary>
	/// Any level above zero counts as owned.
	/// </summary>
	public static bool isPlayerBought(int playerId){
		if(playerLevels[playerId] == 0){
			return false;
		}
		return true;
	}
	
	public static bool isBoardBought(int boardId){
		if(boardLevels[boardId] == 0){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Raises a board one level up to boardData maxLevel. From level 0 the step is a purchase: it
	/// sets curHintBoard and counts achievement 6; otherwise it counts achievement 8. Both report
	/// the one-based id. The increment comes last so the branch sees the old level.
	/// </summary>
	public static bool BoardLevelUp(int index){
		if (index < 0 || index >= boardLevels.Length) {
			return false;
		}
		if (boardLevels [index] >= AttributionInfo.boardData [index].maxLevel) {
			return false;
		}
		if (boardLevels [index] == 0) {
			curHintBoard = index;
			addAchieveValue(6);
			AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_unlock);
			FlurryManager.BoardPurchase(index+1);
		} else {
			addAchieveValue(8);
			AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_upgrade);
			FlurryManager.BoardUpgrade(index+1);
		}
		boardLevels [index] ++;
		return true;
	}
	
	/// <summary>
	/// Same pattern for actions up to actionData maxLevel: the first level counts achievement 9,
	/// later levels count achievement 10 and report the one-based id.
	/// </summary>
	public static bool ActionLevelUp(int index){
		if (index < 0 || index >= actionLevel.Length) {
			return false;
		}
		if (actionLevel [index] >= AttributionInfo.actionData [index].maxLevel) {
			return false;
		}
		if(actionLevel [index]==0){
			addAchieveValue(9);
		}else{
			FlurryManager.ActionUpgrade(index+1);
			addAchieveValue(10);
		}
		actionLevel [index] ++;
		return true;
	}
	
	/// <summary>
	/// Out-of-range ids return 0, the same as a board not owned.
	/// </summary>
	public static int getBoardLevel(int id){
		if (id < 0 || id >= boardLevels.Length) {
			return 0;
		}
		return boardLevels [id];
	}
	
	public static int getActionLevel(int id){
		if (id < 0 || id >= actionLevel.Length) {
			return 0;
		}
		return actionLevel[id];
	}
	
	/// <summary>
	/// Roles have a single level, so a purchase sets the entry straight to 1 instead of
	/// incrementing it.
	/// </summary>
	public static bool PlayerBuy(int index){
		if (index < 0 || index >= playerLevels.Length) {
			return false;
		}
		if (playerLevels [index] >= 1) {
			return false;
		}
		curHintRole = index;
		playerLevels [index] = 1;
		addAchieveValue(7);
		FlurryManager.RolePurchase(index+1);
		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_unlock);
		return true;
	}
	
	/// <summary>
	/// Ids at or past the end of actionLevel return false, as does level 0.
	/// </summary>
	public static bool isHasAction(int id){
		if (id >= actionLevel.Length) {
			return false;
		}
		if (actionLevel [id] == 0) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Allows one claim until isDailyBonusGetted is cleared; LoadData sets it from
	/// Platform.IsSecondDay. curBonusDay is incremented before being reported, so the first claim
	/// reports 1.
	/// </summary>
	public static bool setDailyBonusGot(){
		if (isDailyBonusGetted) {
			return false;
		}
		Platform.SetBonusCount ();
		curBonusDay ++;
		FlurryManager.DailyBonus (curBonusDay);
		isDailyBonusGetted = true;	
		return true;
	}

	/// <summary>
	/// Changes only the value in memory; SaveData writes it.
	/// </summary>
	public static void saveHotSailLeftTime(int time){
		hoteSailLeftTime = time;
	}

	/// <summary>
	/// The int Random.Range excludes its upper bound, so names run from Player0 to Player999.
	/// </summary>
	private static void firstDownloadSaveData(){
		playerName = "Player" + Random.Range (0, 1000);
	}
	public static void setPlayerId(int modelId, int id){
		curUsingPlayerModelIndex = modelId;
		curUsingPlayerIndex = id;
	}
	
	public static void setMissionId(int id){
		curUsingMissionIndex = id;
	}

	/// <summary>
	/// curUnlockLevel never moves backwards: passing mission 3 raises it to at least 5. Journey
	/// gifts whose levelNeed is below curUnlockLevel-1 (below 4 in that example) move from a
	/// negative state to 0; entries already at 0 or above keep their state.
	/// </summary>
	public static void setMissionUnlock(int passMission){
		curUnlockLevel = Mathf.Max (curUnlockLevel,passMission+2);
		
		for (int i=0,imax = journeyGiftState.Length; i<imax; i++) {
			if(AttributionInfo.journeyGiftData[i].levelNeed < curUnlockLevel-1 && journeyGiftState[i] < 0){
				journeyGiftState[i] = 0;
			}
		}
	}
	
	public static void setBoardId(int modelId, int id){
		curUsingBoardModelIndex = modelId;
		curUsingBoardIndex = id;
	}
	
	/// <summary>
	/// Allocates every array afresh on each call, sized from AttributionInfo and GameDefine counts,
	/// with three daily shop slots; initData and the stored-value loops in LoadData index these
	/// arrays.
	/// </summary>
	private static void initStartGameData(){
		onLineTime = 0;
		playerLevels = new int[AttributionInfo.playerAttribution.Count];
		boardLevels = new int[AttributionInfo.boardData.Count];
		curDailyShopIndex = new int[3];
		curDailyShopLeftTime = new int[3];
		isDailyShopBought = new bool[3];
		achieveLevel = new int[AttributionInfo.achievementAttribution.Count];
		achieveValue = new float[achieveLevel.Length];
		actionLevel = new int[AttributionInfo.actionData.Count];
		journeyGiftState = new int[AttributionInfo.journeyGiftData.Count];
		isFirstPassedLevel = new bool[AttributionInfo.normalModelData.Count];
		isFirstStartLevel = new bool[AttributionInfo.normalModelData.Count];
		tutorStart = new bool[GameDefine.TutorMaxStep];
		tutorFinished = new bool[GameDefine.TutorMaxStep];
	}

	/// <summary>
	/// Builds the pool of daily shop entries still worth offering: role and board entries only
	/// while their level is 0 or less, every other kind always. Picks one uniformly and returns its
	/// dailyShop index; with an empty pool Random.Range(0,0) yields 0, and that 0 is returned.
	/// </summary>
	public static int getRandomDailyShopIndex(){
		List<int> canDownShopPool = new List<int>();
		for(int i=0,length = AttributionInfo.dailyShop.Count; i<length;i++){
			if(AttributionInfo.dailyShop[i].giftKind == GiftKind.role){
				if(playerLevels[AttributionInfo.dailyShop[i].id] <= 0){
					canDownShopPool.Add(i);
				}
			}else if(AttributionInfo.dailyShop[i].giftKind == GiftKind.board){
				if(boardLevels[AttributionInfo.dailyShop[i].id] <= 0){
					canDownShopPool.Add(i);
				}
			}else{
				canDownShopPool.Add(i);
			}
		}
		int index = Random.Range(0,canDownShopPool.Count);
		if(canDownShopPool.Count > 0){
			index = canDownShopPool[index];
		}
		return index;
	}
	
	/// <summary>
	/// Whether a save exists is decided by the UsingPlayerIndex key alone. Any key missing from the
	/// save reads as 0, so a boolean reads false and an item reads as not owned.
	/// </summary>
	public static void LoadData() { //读取数据
		if (isCleanData && Application.platform != RuntimePlatform.Android) {
			PlayerPrefs.DeleteAll();
		}
		initStartGameData ();
		if(PlayerPrefs.HasKey(UsingPlayerIndex)){
			playerName = PlayerPrefs.GetString(PlayerName);
			cointCnt = PlayerPrefs.GetInt(CointCnt);
			dollarCnt = PlayerPrefs.GetInt(DollarCnt);
			// A negative gap is clamped to 0 so the hot sale time is never extended; stored 172800
			// with 3600 offline gives 169200, and the result can fall below zero.
			int offLineTime = (int)Platform.GetSystemTime()-PlayerPrefs.GetInt(LastServerTime);
			if(offLineTime<0){
				offLineTime = 0;
			}
			Debug.Log("offLineTime:"+offLineTime);
			hoteSailLeftTime = PlayerPrefs.GetInt(HoteSailLeftTime)-offLineTime;
			// The daily bonus flag comes from the platform, not from the DailyBonusGetted key that
			// SaveData writes.
			isDailyBonusGetted = !Platform.IsSecondDay();
			curBonusDay = PlayerPrefs.GetInt(CurBonusDay);
			curUnlockLevel = PlayerPrefs.GetInt(CurUnlockLevel);
			isSoundOpen = PlayerPrefs.GetInt(IsSoundOpen)>0;
			isMusicOpen = PlayerPrefs.GetInt(IsMusicOpen)>0;
			isRated = PlayerPrefs.GetInt(IsRated)>0;
			isHotSailBought = PlayerPrefs.GetInt(IsHotSailBought)>0;
			isTouchedMoreGame = PlayerPrefs.GetInt(TouchedMoreGame)>0;
			isNotificationOpen = PlayerPrefs.GetInt(IsNotificationOpen)>0;
			
			for (int i=0,imax=playerLevels.Length; i<imax; i++) {
				playerLevels[i]=PlayerPrefs.GetInt(PlayerLevel+i);
			}
			for (int i=0,imax=boardLevels.Length; i<imax; i++) {
				boardLevels[i]=PlayerPrefs.GetInt(BoardLevel+i);
			}
			for (int i=0;i<curDailyShopIndex.Length;i++) {
				curDailyShopIndex[i]=PlayerPrefs.GetInt(DailyShopIndex+i);
				curDailyShopLeftTime[i]=PlayerPrefs.GetInt(DailyShopLeftTime+i);
				isDailyShopBought[i]=PlayerPrefs.GetInt(DailyShopBought+i)>0;
			}
			
			for (int i=0,imax=achieveLevel.Length; i<imax; i++) {
				achieveLevel[i]=PlayerPrefs.GetInt(AchieveLevel+i);
				achieveValue[i]=PlayerPrefs.GetFloat(AchieveValue+i);
			}
			
			for (int i=0,imax=actionLevel.Length; i<imax; i++) {
				actionLevel[i]=PlayerPrefs.GetInt(ActionLevel+i);
			}
			
			for (int i=0,imax=journeyGiftState.Length; i<imax; i++) {
				journeyGiftState[i]=PlayerPrefs.GetInt(JourneyGiftStateStr+i);
			}
			
			for (int i=0,imax=isFirstPassedLevel.Length; i<imax; i++) {
				isFirstPassedLevel[i]=PlayerPrefs.GetInt(FirstPassedLevel+i)>0;
			}
			
			for (int i=0,imax=isFirstStartLevel.Length; i<imax; i++) {
				isFirstStartLevel[i]=PlayerPrefs.GetInt(FirstStartLevel+i)>0;
			}
			
			for (int i=0,imax=tutorStart.Length; i<imax; i++) {
				tutorStart[i]=PlayerPrefs.GetInt(TutorStart+i)>0;
			}

			for (int i=0,imax=tutorFinished.Length; i<imax; i++) {
				tutorFinished[i]=PlayerPrefs.GetInt(TutorFinished+i)>0;
			}
			
			curUsingPlayerIndex = PlayerPrefs.GetInt(UsingPlayerIndex);
			curUsingBoardIndex = PlayerPrefs.GetInt(UsingBoardIndex);
			
			curUsingPlayerModelIndex = PlayerPrefs.GetInt(UsingPlayerModelIndex);
			curUsingBoardModelIndex = PlayerPrefs.GetInt(UsingBoardModelIndex);
			
			curTutorStep=PlayerPrefs.GetInt(CurTutorStep);
			curFaildTutorStep=PlayerPrefs.GetInt(FaildTutorStep);
			curUpgradeTutorStep=PlayerPrefs.GetInt(UpgradeTutorStep);
			isFirstLogIn = false;

		} else {
			isFirstLogIn = true;
			initData();
			firstDownloadSaveData();
		}
		
		// Leaves curActionIndex on the last action of the leading run of owned actions: levels 1,
		// 2, 0, 1 give 1. If the first action is unowned it keeps its earlier value.
		for (int i=0,imax=actionLevel.Length; i<imax; i++) {
			if(actionLevel[i]>0){
				curActionIndex = i;
			}else{
				break;
			}
		}
	}
	
	

	
	/// <summary>
	/// Per-item keys append the index to these prefixes, so board 3 is stored under BL3.
	/// </summary>
	private const string DailyBonusGetted = "isDailyBonusGetted";
	private const string CurBonusDay="CurBonusDay";
	private const string CurUnlockLevel="CurUnlockLevel";
	
	private const string IsSoundOpen="IsSoundOpen";
	private const string IsMusicOpen="IsMusicOpen";
	private const string IsNotificationOpen="IsNotificationOpen";
	
	private const string PlayerLevel="PL";
	private const string BoardLevel="BL";
	private const string DailyShopIndex = "DailyShopIndex";
	private const string DailyShopLeftTime = "DailyShopLeftTime";
	private const string DailyShopBought = "DailyShopBought";
	
	private const string UsingPlayerIndex = "UsingPlayerIndex";
	private const string UsingBoardIndex = "UsingBoardIndex";
	
	private const string UsingPlayerModelIndex = "UsingPlayerModelIndex";
	private const string UsingBoardModelIndex = "UsingBoardModelIndex";
	
	private const string AchieveLevel="AchieveLevel";
	private const string AchieveValue="AchieveValue";
	
	private const string ActionLevel="ActionLevel";
	
	private const string JourneyGiftStateStr="JourneyGift";
	
	private const string CurTutorStep="TutorStep";
	private const string FaildTutorStep="FaildTutorStep";
	private const string UpgradeTutorStep="UpgradeTutorStep";
	
	private const string IsRated="IsRated";
	private const string IsHotSailBought="IsHotSailBought";
	
	private const string FirstPassedLevel="FirstPassedLevel";
	private const string FirstStartLevel="FirstStartLevel";


	private const string TouchedMoreGame="isTouchedMoreGame";
	private const string TutorStart="TutorStart";
	private const string TutorFinished="TutorFinished";
	
	/// <summary>
	/// Writes nothing until isReadedData is true. LastServerTime receives the current system time
	/// here so the next LoadData can measure time spent offline.
	/// </summary>
	public static void SaveData() { //存储数据
		if(!isReadedData){
			return;
		}
		Debug.Log("saveData");
		PlayerPrefs.SetString(PlayerName, playerName);
		PlayerPrefs.SetInt(CointCnt, cointCnt);
		PlayerPrefs.SetInt(DollarCnt, dollarCnt);
		PlayerPrefs.SetInt(HoteSailLeftTime, hoteSailLeftTime);
		PlayerPrefs.SetInt(DailyBonusGetted, isDailyBonusGetted?1: -1);
		PlayerPrefs.SetInt(CurBonusDay, curBonusDay);
		PlayerPrefs.SetInt(CurUnlockLevel, curUnlockLevel);
		PlayerPrefs.SetInt(IsSoundOpen, isSoundOpen?1:-1);
		PlayerPrefs.SetInt(IsMusicOpen, isMusicOpen?1:-1);
		PlayerPrefs.SetInt(IsRated, isRated?1:-1);
		PlayerPrefs.SetInt(IsHotSailBought, isHotSailBought?1:-1);
		PlayerPrefs.SetInt(TouchedMoreGame, isTouchedMoreGame?1:-1);
		PlayerPrefs.SetInt(IsNotificationOpen, isNotificationOpen?1:-1);
		PlayerPrefs.SetInt(LastServerTime, (int)Platform.GetSystemTime());

		for (int i=0,imax=playerLevels.Length; i<imax; i++) {
			PlayerPrefs.SetInt(PlayerLevel+i, playerLevels[i]);
		}
		for (int i=0,imax=boardLevels.Length; i<imax; i++) {
			PlayerPrefs.SetInt(BoardLevel+i, boardLevels[i]);
		}
		
		// Fixed count of 3 matches the daily shop arrays allocated in initStartGameData.
		for (int i=0;i<3;i++) {
			PlayerPrefs.SetInt(DailyShopIndex+i, curDailyShopIndex[i]);
			PlayerPrefs.SetInt(DailyShopLeftTime+i, curDailyShopLeftTime[i]);
			PlayerPrefs.SetInt(DailyShopBought+i,isDailyShopBought[i]?1:-1);
		}

		for (int i=0,imax=achieveLevel.Length; i<imax; i++) {
			PlayerPrefs.SetInt(AchieveLevel+i, achieveLevel[i]);
			PlayerPrefs.SetFloat(AchieveValue+i, achieveValue[i]);
		}
		
		for (int i=0,imax=actionLevel.Length; i<imax; i++) {
			PlayerPrefs.SetInt(ActionLevel+i, actionLevel[i]);
		}
		
		for (int i=0,imax=journeyGiftState.Length; i<imax; i++) {
			PlayerPrefs.SetInt(JourneyGiftStateStr+i, journeyGiftState[i]);
		}
		
		for (int i=0,imax=isFirstPassedLevel.Length; i<imax; i++) {
			PlayerPrefs.SetInt(FirstPassedLevel+i, isFirstPassedLevel[i] ? 1:-1);
		}
		for (int i=0,imax=isFirstStartLevel.Length; i<imax; i++) {
			PlayerPrefs.SetInt(FirstStartLevel+i, isFirstStartLevel[i] ? 1:-1);
		}
		for (int i=0,imax=tutorStart.Length; i<imax; i++) {
			PlayerPrefs.SetInt(TutorStart+i, tutorStart[i] ? 1:-1);
		}

		for (int i=0,imax=tutorFinished.Length; i<imax; i++) {
			PlayerPrefs.SetInt(TutorFinished+i, tutorFinished[i] ? 1:-1);
		}
		
		PlayerPrefs.SetInt(UsingPlayerIndex, curUsingPlayerIndex);
		PlayerPrefs.SetInt(UsingBoardIndex, curUsingBoardIndex);
		
		PlayerPrefs.SetInt(UsingPlayerModelIndex, curUsingPlayerModelIndex);
		PlayerPrefs.SetInt(UsingBoardModelIndex, curUsingBoardModelIndex);
		
		PlayerPrefs.SetInt(CurTutorStep, curTutorStep);
		PlayerPrefs.SetInt(FaildTutorStep, curFaildTutorStep);
		PlayerPrefs.SetInt(UpgradeTutorStep, curUpgradeTutorStep);
	}

	/// <summary>
	/// Returns false for -1 and for any step above 11; every other value, 0 included, returns true.
	/// </summary>
	public static bool isTutorStep1(int step){
		if (step > 11) {
			return false;
		}
		if (step == -1) {
			return false;
		}
		return true;
	}
}
