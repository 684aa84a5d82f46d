/*
 * Turns A and B presses into jump actions in two modes that share this object's state. Step mode
 * walks a fixed binary tree, up to three presses in the sky and two in water. It reports through
 * StepActState flags which next press leads to an action that Settings.isHasAction accepts. String
 * mode narrows curUseList, a list of indices into all, to the entries whose str still matches the
 * presses until one is typed in full. The static tables convert between ActionKind, list id and
 * icon sprite name.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Text;

public class ABAction
{
    public string str;
    public ActionKind actionKind;
    public ABAction(string _str, ActionKind _actionKind)
    {
        this.str = _str;
        this.actionKind = _actionKind;
    }
}

public class ABCtrlUtil
{
    /// <summary>
    /// Indexed by an ActionKind's value minus 13, not by list id; a kind that lands outside 0 to 17
    /// after the offset throws.
    /// </summary>
    static string[] actionIconNames = { "UI_Action_ICON08", "UI_Action_ICON09", "UI_Action_ICON010", "UI_Action_ICON011", 
        "UI_Action_ICON012", "UI_Action_ICON013", "UI_Action_ICON014","UI_Action_ICON015" , "UI_Action_ICON016", "UI_Action_ICON017", 
        "UI_Action_ICON018", "UI_Action_ICON019", "UI_Action_ICON020","UI_Action_ICON021",
        "UI_Action_ICON022","UI_Action_ICON023","UI_Action_ICON024","UI_Action_ICON025"};

    public static string[] ActionNames = { "normal", "right", "left", "jump_touch", "jump_inwater", "in_water", "armpull",
        "armpull_left", "armpull_right", "armpull_up", "succeed", "fail", "jumpUP", "jump_08", "jump_09", "jump_10", "jump_11", "jump_12",
        "jump_13", "jump_14", "jump_15", "jump_16", "jump_17", "jump_18", "jump_19", "jump_20", "jump_21", "jump_22", "jump_23", "jump_24", "jump_25"};

    /// <summary>
    /// Maps a list id (0 to 17) to its ActionKind; ActionTotleCnt is its length.
    /// </summary>
    static ActionKind[] actionList = { ActionKind.jump_08, ActionKind.jump_11, ActionKind.jump_09, ActionKind.jump_14, ActionKind.jump_12, ActionKind.jump_16,
        ActionKind.jump_10, ActionKind.jump_21, ActionKind.jump_13, ActionKind.jump_15, ActionKind.jump_17, ActionKind.jump_18, ActionKind.jump_19, ActionKind.jump_20,
        ActionKind.jump_22 ,ActionKind.jump_23,ActionKind.jump_24,ActionKind.jump_25};

    /// <summary>
    /// Indexed like actionIconNames. With jump_08 at value 13 and the jumps in order, it undoes
    /// actionList: getActionKind(2) is jump_09, at offset 1, and idList[1] is 2.
    /// </summary>
    static int[] idList = {0,2,6,1,4,8,3,9,5,10,11,12,13,7,14,15,16,17};

    public static ActionKind getActionKind(int id)
    {
        return actionList[id];
    }

    public static int getActionId(ActionKind kind)
    {
        return idList[(int)kind-13];
    }

	public static string getActionIconName(ActionKind actKind) {
        return actionIconNames[(int)actKind - 13];
    }

    public static string getActionIconName(int id)
    {
        return actionIconNames[(int)getActionKind(id) - 13];
    }

	/// <summary>
	/// Filled by callers: slot 0 is the top entry, slot 1 the water entry, and slot 2 onward the
	/// sky entries.
	/// </summary>
	public List<ABAction> all;

    private List<int> curUseList;

    /// <summary>
    /// Position of the next expected character in string mode; -1 in the NULL state.
    /// </summary>
    private int curIndex;

    int curState = GameState.IN_SKY;

    //每个使用的游戏中或者选择时都会调用的初始化
    public void clean() {
        init();
        str.Length = 0;
        curUseList.Clear();
        curState = GameState.IN_SKY;
        skyEnd = all.Count;
        for (int i = skyStart; i < skyEnd; i++)
        {
            curUseList.Add(i);
        }
    }

    //改变钮状态 游戏过程中，空中和水中的钮状态不一样
    public bool flushState(int state)
    {
        // Restarts only the step tree; curUseList is left as it was.
        if (curState == state)
            return false;
        curState = state;
        init();

        return true;
    }

    /// <summary>
    /// Presses taken so far in step mode. curActionIndex is not reset with it because the first
    /// press overwrites it.
    /// </summary>
    int actionStep = 0; //当前step 0 1 2
    void init() {
        actionStep = 0;
        isRightAB = false;
        curIndex = 0;
    }
    //将来的主要方法
    public ActionKind addStepActionButtonClick(char a) {
        ActionKind actionKind = ActionKind.NULL;

        //水中的规则
        if (curState == GameState.IN_WATER)
        {
            actionKind = setPressUnderWaterActionKind(a);
        }
        //空中的规则
        else if (curState == GameState.IN_SKY)
        {
            actionKind = setPressSkyActionKind(a);
        }
        actionStep++;
        return actionKind;
    }

    private ActionKind setPressUnderWaterActionKind(char a)
    {
        ActionKind actionKind = ActionKind.NULL;

        // Example: B then A gives index 3 then 4, which is jump_24. After one press the node is 0
        // or 3, both NULL, so a single water press yields no action.
        curActionIndex = getUnderWaterNextIndex(actionStep, curActionIndex,  a);
        //判断是否正确按键
        isRightAB = true;
        actionKind = underWaterActions[curActionIndex];
        return actionKind;
    }

    private ActionKind setPressSkyActionKind(char a)
    {
        ActionKind actionKind = ActionKind.NULL;

        // Example: A, B, B gives index 0, then 4, then 6, which are jump_08, jump_14 and jump_15,
        // so every sky press yields an action.
        curActionIndex = getSkyNextIndex(actionStep, curActionIndex, a);
        //判断是否正确按键
        isRightAB = true;
        actionKind = skyActions[curActionIndex];
        return actionKind;
    }


    //对应两个箭头表格的 含义对是否还有动作可用
    public int getNextStepAction() {
        if (curState == GameState.IN_WATER)
        {
            return getUnderWaterNextStepAction(actionStep, curActionIndex);
        }
        else if (curState == GameState.IN_SKY)
        {
            return getSkyNextStepAction(actionStep, curActionIndex);
        }
        // 3 is returned for any state without a tree.
        return 3;
    }
    public int isStillHasAction(char s) {
        // Looks one press ahead: it takes the node that pressing s would reach and returns the
        // flags for the press after it, or 0 once the tree's last step is taken.
        if (curState == GameState.IN_WATER)
        {
            if (actionStep == 2)
                return 0;
            int check = getUnderWaterNextIndex(actionStep, curActionIndex, s);
            //获取下一层整体的个数
            return getUnderWaterNextStepAction(actionStep + 1, check);
        }
        else if (curState == GameState.IN_SKY)
        {
            if (actionStep == 3)
                return 0;
            int check = getSkyNextIndex(actionStep, curActionIndex, s);
            //获取下一层整体的个数
            return getSkyNextStepAction(actionStep + 1, check);
        }
        return 0;
    }

    int getUnderWaterNextStepAction(int step,int actionIndex)
    {
        int result = 0;
        if (step == 2)
            return 0;

        if (step == 0)
        {
            // Water nodes 0 and 3 hold no action, so a first press is offered only if one of that
            // node's children is available.
            if (getUnderWaterNextStepAction(1, 0) != 0)
            {
                result |= StepActState.CAN_ADD_A;
            }
            if (getUnderWaterNextStepAction(1,3) != 0)
            {
                result |= StepActState.CAN_ADD_B;
            }
        }
        else
        {
            ActionKind nextS = underWaterActions[getUnderWaterNextIndex(step,actionIndex,'A')];
            ActionKind nextT = underWaterActions[getUnderWaterNextIndex(step, actionIndex,'B')];

            if (nextS != ActionKind.NULL && Settings.isHasAction(getActionId(nextS)))
            {
                result |= StepActState.CAN_ADD_A;
            }
            if (nextT != ActionKind.NULL && Settings.isHasAction(getActionId(nextT)))
            {
                result |= StepActState.CAN_ADD_B;
            }
        }
        return result;
    }

    int getSkyNextStepAction(int step, int actionIndex)
    {
        int result = 0;
        if (step == 3)
            return 0;

        // Every sky node holds an action, so the two children are checked directly.
        ActionKind nextS = skyActions[getSkyNextIndex(step, actionIndex, 'A')];
        ActionKind nextT = skyActions[getSkyNextIndex(step, actionIndex, 'B')];

        if (Settings.isHasAction(getActionId(nextS)))
        {
            result |= StepActState.CAN_ADD_A;
        }
        if (Settings.isHasAction(getActionId(nextT)))
        {
            result |= StepActState.CAN_ADD_B;
        }

        return result;
    }

    /// <summary>
    /// Layout: a first A goes to 0 and a first B to 3; a second A adds 1 and a second B adds 2,
    /// giving leaves 1, 2, 4 and 5. Later steps keep the index.
    /// </summary>
    int getUnderWaterNextIndex(int step, int curIndex, char a) {
        int result = curIndex;

        //第二步才要分开，第一步根据choose取值
        
        if (step == 0)
        {
            //axa,axb,bxc,bxd
            if (a == 'A')
            {
                result = 0;
            }
            else
                result = 3;
        }
        //这个0,3是中间层的偏移
        else if (step == 1)
        {
            if (a == 'A')
            {
                result++;
            }
            else
                result += 2;
        }
        return result;
    }

    /// <summary>
    /// Layout: the first press goes to 0 or 7, the second adds 1 or 4, and the third adds 1 or 2.
    /// Each of the 14 nodes therefore matches exactly one sequence of one to three presses.
    /// </summary>
    int getSkyNextIndex(int step, int curIndex, char a) {
        int result = curIndex;
        if (step == 0)
        {
            //axa,axb,bxc,bxd
            if (a == 'A')
            {
                result = 0;
            }
            else
                result = 7;
        }
        //这个0,7是中间层的偏移
        else if (step == 1)
        {
            if (a == 'A')
            {
                result++;
            }
            else
                result += 4;
        }
        //这个0,4 ,5 ,9 ,10,12是第三层的偏移
        else if (step == 2)
        {
            if (a == 'A')
            {
                result++;
            }
            else
                result += 2;
        }
        return result;
    }


    //第二个方法 每次去掉一些字符串匹配执行方法
    public ActionKind addButtonClick(char a) {
        isRightAB = false;
        ActionKind result = ActionKind.NULL;

        List<int> list = new List<int>();
        for (int i = 0, size = curUseList.Count; i < size; i++)
        {
            //判断没越界 判断上层的字符串与curIndex相同
            if ((curIndex < all[curUseList[i]].str.Length) && all[curUseList[i]].str[curIndex] == a)
            {
                list.Add(curUseList[i]);
                isRightAB = true;

                //判断是否是list的最后一个元素，是的话，就可以将结果进行赋值
                if (curIndex + 1 == all[curUseList[i]].str.Length)
                {
                    return all[curUseList[i]].actionKind;
                }
            }
        }

        if (isRightAB)
        {
            curIndex++;
            curUseList = list;
        }

        return result;
    }

    //改变一下键入的顺序
    public bool flushCurUseListState(int state)
    {
        if (curState == state)
            return false;

        curUseList.Clear();
        curState = state;
        curIndex = 0;
        if (state == GameState.NULL)
        {
            // The list stays empty, so every press matches nothing and ProcessIndex reports -1.
            curIndex = -1;
        }
        else if (state == GameState.TOP)
        {
            for (int i = topStart; i < topEnd; i++)
            {
                curUseList.Add(i);
            }
        }
        else if (state == GameState.IN_WATER)
        {
            for (int i = underStart; i < underEnd; i++)
            {
                curUseList.Add(i);
            }
        }
        else if (state == GameState.IN_SKY)
        {
            skyEnd = all.Count;
            for (int i = skyStart; i < skyEnd; i++)
            {
                curUseList.Add(i);
            }
        }

        return true;
    }

    public string getCurUseStr(int i)
    {
        return all[curUseList[i]].str;
    }

    StringBuilder str;		    
    
    public int curCnt
    {
        get { return curUseList.Count; }
    }

    int skyStart;
    int skyEnd;
    int underStart;
    int underEnd;
    int topStart;
    int topEnd;


    public static int ActionTotleCnt
    {
        get
        {
			return actionList.Length;
        }
    }

    public ABCtrlUtil() {
        str = new StringBuilder();
        all = new List<ABAction>();
        curActionIndex = 0;
        topStart = 0;
        topEnd = 1;
        underStart = 1;
        underEnd = 2;
        skyStart = 2;
        skyEnd = all.Count;
        curUseList = new List<int>();
    }

    ActionKind[] skyActions = { ActionKind.jump_08, ActionKind.jump_09, ActionKind.jump_10, ActionKind.jump_21, ActionKind.jump_14, ActionKind.jump_13, ActionKind.jump_15, ActionKind.jump_11, ActionKind.jump_12, ActionKind.jump_17, ActionKind.jump_18, ActionKind.jump_16, ActionKind.jump_19, ActionKind.jump_20 };

    ActionKind[] underWaterActions = { ActionKind.NULL, ActionKind.jump_22, ActionKind.jump_23, ActionKind.NULL, ActionKind.jump_24, ActionKind.jump_25 };

    int curActionIndex = 0;

    /// <summary>
    /// Set true by every sky or water step press; in string mode it is true only if the last press
    /// matched a candidate.
    /// </summary>
    bool isRightAB = false;

	public bool IsRightAB {
		get {
			return isRightAB;
		}
	}

	public int ProcessIndex {
		get {
			return curIndex;
		}
	}
}
