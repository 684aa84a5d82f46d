/*
 * Restarts every tween on this object whose tweenGroup matches a given index. Start caches the
 * tweens, and before that playActionGroup returns without doing anything.
 */
using UnityEngine;

public class GroupActionMananger : MonoBehaviour {

	UITweener[] actions;
	UISprite uisprite;
    Transform trans;
	// Use this for initialization
	void Start () {
		uisprite = GetComponent<UISprite>();
		actions = GetComponents<UITweener>();
        trans = transform;
	}

	public float getPosX()
	{
		return trans.localPosition.x;
	}

	public void setActionKind(ActionKind actKind)
	{
	}

	public void playActionGroup(int index)
	{
		if(actions ==null)
			return;		
        for (int i = 0, C = actions.Length; i < C;++i)
        {
            if (actions[i].tweenGroup == index)
            {
                // Reset before enabling so each tween replays from its start.
                actions[i].ResetToBeginning();
                actions[i].enabled = true;
            }
        }		
	}
}
