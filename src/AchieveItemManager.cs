/*
 * Drives one row of an achievement list. setData stores the achievement record and splits its
 * description text. FlushState is then called with the player's level and progress for that
 * achievement, and it fills the labels, progress bar, signs and button sprite. FlushState returns
 * a state code that the panel sorts by: -1 when every level is done, 2 when the current target is
 * reached, and otherwise progress from 0 to 1. A click, when allowed, pays the current level's
 * reward through Settings, advances the stored level and refreshes the row.
 */
using UnityEngine;

public class AchieveItemManager : MonoBehaviour {
	
	private const string recieveName="UI_Main_greybackground";
	private const string recievingName="UI_Main_greenbackground";
	
	public UILabel AchieveName;
	public UILabel instruction;
	public UILabel goldLabel;
	public UILabel dollarLabel;
	public UISprite processBar;
	public UILabel processLabel;
	public UISprite FinishedSign;
	public UISprite FinishingSign;
	public GameObject Button;
	public UILabel AchieveValueLabel;
	public UISprite buttonSprite;
	
	int curLevel;
	int achieveIndex;
	int processLenth;
	bool isCanClick;
	int AchieveValue;
	AchievementAttribution achievedata;
	
	Vector3 offsetV3=new Vector3(1000,0,0);
	
	private string preStruction;
	private string endStruction;
	
	System.Text.StringBuilder str;
	void Awake () {
		// This is the full bar width: flushProcessValue sets the width to progress × 317, so a
		// progress of 0.5 gives a width of 158.
		processLenth=317;
		// The click is not used until setData and FlushState have run, because ButtonClick relies
		// on achievedata and isCanClick.
		UIEventListener.GetPressSmall(Button).onClick=ButtonClick;
		str=new System.Text.StringBuilder();
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	public void setData(AchievementAttribution data,int index)
	{
		achieveIndex=index;
		achievedata =data;
		AchieveName.text=data.title;
		// The text is split on both '[' and ']', and only the first and last pieces are kept. For
		// "Run [x] km" they are "Run " and " km", and the bracketed part is later replaced by the
		// level's target number.
		string[] sts=data.content.Split(new char[]{'[',']'});
		preStruction=sts[0];
		endStruction=sts[sts.Length-1];
	}
	public float FlushState(int Level,float value)
	{
		float  resultState;
		// A finished achievement shows the last level's text and a full bar, and it gets the -1
		// code, which hides the button.
		if(Level>=achievedata.maxLevel)
		{
			flushCurLevelDiscribeLabel(achievedata.maxLevel);
			flushProcessValue(1);
			isCanClick=false;
			resultState=-1;
		}else
		{
			// Level indexes rewardCoin and aimNum directly, so both arrays need at least maxLevel
			// entries.
			AchieveValue=achievedata.rewardCoin[Level];
			AchieveValueLabel.text=AchieveValue+"";
			flushCurLevelDiscribeLabel(Level);
			// For example, a value of 30 against a target of 120 gives 0.25. Values above the
			// target clamp to 1 and are then replaced by 2 below.
			resultState=Mathf.Clamp01(value/achievedata.aimNum[Level]);
			flushProcessValue(resultState);
			if(value>=achievedata.aimNum[Level])
			{
				isCanClick=true;
				resultState=2;
			}else
			{
				isCanClick=false;
			}
		}
		flushSignState(resultState);
		return resultState;
	}
	void flushSignState(float state)
	{
		
		// Below -Eps means finished. Above 1 means claimable and uses the green sprite. Anything
		// else is in progress, uses the grey sprite, and hides the bar when progress is about 0.
		if(state<-ZMyth.Eps){
			FinishedSign.enabled=true;
			FinishingSign.enabled=false;
			processBar.enabled=false;
			processLabel.enabled=false;
			Button.SetActiveRecursively(false);
		}else if(state>1){
			FinishedSign.enabled=false;
			FinishingSign.enabled=true;
			processBar.enabled=true;
			processLabel.enabled=true;
			buttonSprite.spriteName=recievingName;
		}else{
			FinishingSign.enabled=true;
			FinishedSign.enabled=false;
			processLabel.enabled=true;
			if(state<ZMyth.Eps){
				processBar.enabled=false;
			}else{
				processBar.enabled=true;
			}
			buttonSprite.spriteName=recieveName;
		}
	}
	
	void flushCurLevelDiscribeLabel(int level){
		if(level>=achievedata.maxLevel){
			level=achievedata.maxLevel-1;
		}
		instruction.text=preStruction+achievedata.aimNum[level]+endStruction;
		// A positive rewardCoin is paid in dollars. A negative one is paid as its absolute value
		// in gold, and the other label shows 0, which matches how ButtonClick pays out.
		if(achievedata.rewardCoin[level]>0)
		{
			goldLabel.text=getStr(0);
			dollarLabel.text=ZHelp.getNumFormat(str,achievedata.rewardCoin[level]);
		}else
		{
			goldLabel.text=ZHelp.getNumFormat(str,-achievedata.rewardCoin[level]);
			dollarLabel.text=getStr(0);
		}
	}
	
	void flushProcessValue(float level){
		if(level<ZMyth.Eps){
			processBar.enabled=false;
		}else{
			processBar.enabled=true;
		}
		flushProcessLabel(level);
		processBar.width=(int)(level*processLenth);
	}
	void flushProcessLabel(float process){
		// The shared builder is cleared first, so text from an earlier format call does not carry
		// over.
		str.Length=0;
		str.Append((int)(process*100));
		str.Append('%');
		processLabel.text=str.ToString();
	}
	
	string getStr(int num)
	{
		str.Length=0;
		str.Append(num);
		return str.ToString();
	}
	void ButtonClick(GameObject button)
	{
		if(isCanClick)
		{
			// A reward is paid only while the stored level still indexes rewardCoin. The level is
			// then increased and the row refreshed, which returns -1 and turns off clicking once
			// maxLevel is reached.
			if(Settings.achieveLevel[achieveIndex]<achievedata.rewardCoin.Length){
				if(achievedata.rewardCoin[Settings.achieveLevel[achieveIndex]]>0){
					Settings.addDollarCnt(achievedata.rewardCoin[Settings.achieveLevel[achieveIndex]]);
				}else{
					Settings.addCoinCnt(-achievedata.rewardCoin[Settings.achieveLevel[achieveIndex]]);
				}
			}
			Settings.achieveLevel[achieveIndex]++;
			FlushState(Settings.achieveLevel[achieveIndex],Settings.achieveValue[achieveIndex]);
			Settings.isUpdateAchieveHint=true;
		}
	}
}
