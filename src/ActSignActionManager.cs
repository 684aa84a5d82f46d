/*
 * Shows one action icon by swapping the sprite of a UISprite and replaying tweens attached to the
 * same object. Start caches those components, so it must run before any other call. A show replays
 * fade and scale from the local origin, and a move slides the icon left from wherever it currently
 * sits.
 */
using UnityEngine;

public class ActSignActionManager : MonoBehaviour
{
    private TweenAlpha alphaAction;
    private TweenPosition posAction;
    private TweenScale scaleAction;
	private Transform trans;
    //x左缩距离
    float x_offset = -110.0f;

    void Start()
    {
        alphaAction = GetComponent<TweenAlpha>();
        scaleAction = GetComponent<TweenScale>();
        posAction = GetComponent<TweenPosition>();
		trans = transform;
		sign = GetComponent<UISprite> ();
    }

    UISprite sign;

	public void setActionKind(ActionKind actKind) {
		sign.spriteName = ABCtrlUtil.getActionIconName(actKind);
		sign.MakePixelPerfect();
	}

	public void playShowAction()
	{
		// The slide is stopped first so that a running position tween cannot overwrite the reset
		// to the origin.
		posAction.enabled = false;
		trans.localPosition = Vector3.zero;
		//播alpha
		alphaAction.ResetToBeginning();
		alphaAction.enabled = true; 

		//播放sacle
		scaleAction.ResetToBeginning ();
		scaleAction.enabled = true;
	}

	public void playMoveAction()
	{
		//不播alpha和scale
		Vector3 pos =  trans.localPosition;
		posAction.from = pos;
		pos.x += x_offset;
        posAction.to = pos;

        //播position
		posAction.ResetToBeginning ();
		posAction.enabled = true;
	}

	public void playPerformanceAction(string performanceName)
	{
		sign.spriteName = performanceName;
		sign.MakePixelPerfect();
	}

};
