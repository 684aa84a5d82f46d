/*
 * Shows and hides the achievement panel and keeps one AchieveItemManager row for each entry in
 * AttributionInfo.achievementAttribution. The first call to addShowAction builds the rows through
 * initItems. Every show replays the attached UITweener and calls init, which refreshes each row
 * from Settings.achieveLevel and Settings.achieveValue and reorders the grid by the state each row
 * returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievePanelManager : MonoBehaviour {
	public GameObject moneyButton;
	
	public UILabel moneyLabel;
	public GameObject achieveItem;
	public Transform Grid;
	public UIScrollBar scrollView;
	public UIGrid uiGrid;
	
	List<Transform> AchieveItems;

    List<AchieveItemManager> AchieveItemManagers;
	
	private UITweener action;
	
	private Transform m_transform;
	
	void Awake()
	{
		action = GetComponent<UITweener>();
		m_transform=transform;
		// Passing false deactivates the panel and moves it to y = 1000 without calling
		// removeScreenKind.
		addHideAction(false);
	}
	void OnEnable()
	{
	}
	public void init()
	{
		flushAchieveState();
	}

    bool isInited = false;
    public void initItems()
    {
        // Rows are created only once, and later shows reuse them.
        if (isInited)
        {
            return;
        }
        isInited = true;
        AchieveItems = new List<Transform>();

        AchieveItemManagers = new List<AchieveItemManager>();
        if (AttributionInfo.achievementAttribution != null)
        {
            for (int i = 0; i < AttributionInfo.achievementAttribution.Count; i++)
            {
                GameObject itemObj = Instantiate(achieveItem);
                var itemManager = itemObj.GetComponent<AchieveItemManager>();
                itemObj.transform.parent = Grid;
                itemObj.name = "Item" + i;
                itemObj.transform.localPosition = Vector3.zero;
                itemObj.transform.localScale = Vector3.one;
                // The index i ties the row to the same slot in Settings.achieveLevel and
                // Settings.achieveValue.
                itemManager.setData(AttributionInfo.achievementAttribution[i], i);
                AchieveItems.Add(itemObj.transform);
                AchieveItemManagers.Add(itemManager);
            }
        }
    }
	void Start () {
		
	}
	void Update () {
	}
	
	public void addShowAction(bool showCamera=true)
	{
        // This must come before init, because flushAchieveState walks AchieveItemManagers, which
        // stays null until initItems has run.
        initItems();
		this.gameObject.SetActiveRecursively(true);
        if(showCamera)
		    GameState.Instance.addScreenKind(ScreenKind.AchieveScreen);
		action.ResetToBeginning();
		action.enabled=true;
		init();
	}
	public void addHideAction(bool showCamera=true){
		this.gameObject.SetActiveRecursively(false);
		m_transform.localPosition=new Vector3(0,1000,0);
        if (showCamera)
		    GameState.Instance.removeScreenKind(ScreenKind.AchieveScreen);
	}
	
	public void flushAchieveState(){
		List<SortNode> list = new List<SortNode>();
		// Settings.achieveLevel and Settings.achieveValue need at least as many entries as there
		// are rows.
		for(int i=0;i<AchieveItemManagers.Count;++i)
		{
			float value=AchieveItemManagers[i].FlushState(Settings.achieveLevel[i],Settings.achieveValue[i]);
			list.Add(new SortNode(value,i));
		}
		list.Sort(SortByValue);
		uiGrid.Reposition(AchieveItems,list);
	}
	/// <summary>
	/// Sorts in descending order: claimable rows (2) come first, then in-progress rows by progress,
	/// then finished rows (-1). Values within Eps count as equal, and List.Sort does not keep the
	/// order of equal rows.
	/// </summary>
	int SortByValue(SortNode a,SortNode b)
	{
		if(a.value-b.value<-ZMyth.Eps){
			return 1;
		}else if(a.value-b.value>ZMyth.Eps){
			return -1;
		}else{
			return 0;
		}
	}
}
