/*
 * Plays a burst of coin sprites flying from a point to a target, then fading out. The instance is
 * found with FindObjectOfType and cached statically until dispose clears it. Awake gathers each
 * coin's alpha, scale and position tweens into parallel lists. addAction restarts them with
 * randomised values, and when the first coin's scale tween finishes, EndShow fades every coin out.
 */
using UnityEngine;
using System.Collections.Generic;
public class MoneyFlyAction : MonoBehaviour {


    private static MoneyFlyAction _instance;

    public List<UISprite> moneys;


    EventDelegate eventDelegate;

    public static MoneyFlyAction Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(MoneyFlyAction)) as MoneyFlyAction;
            }
            return _instance;
        }
    }


    public void dispose()
    {
        _instance = null;
    }

    private List<TweenPosition> positionAction;

    private List<TweenAlpha> colorAction;

    private List<TweenScale> ScaleAction;

    public Transform UIRoot;
	// Use this for initialization
	void Awake () {
        colorAction = new List<TweenAlpha>();
        // The loops in addAction index colorAction, ScaleAction and positionAction by coin, so
        // each coin needs one TweenAlpha and one of each of the other two tweens.
        for (int i = 0,imax = moneys.Count;i< moneys.Count ;++i )
        {
            TweenAlpha[] temp = moneys[i].GetComponents<TweenAlpha>();
            for (int j = 0; j < temp.Length; ++j)
            {
                colorAction.Add(temp[j]);
            }
        }

        ScaleAction = new List<TweenScale>();
        for(int i = 0 ,imax = moneys.Count;i < moneys.Count ; ++i)
        {
            ScaleAction.Add(moneys[i].GetComponent<TweenScale>());
        }


        positionAction = new List<TweenPosition>();
        for(int i = 0 , imax = moneys.Count;i < moneys.Count; ++i)
        {
            positionAction.Add(moneys[i].GetComponent<TweenPosition>());
        }

	}

    void Start()
    {
        // EventDelegate refers to the method by its name, so EndShow must keep that name.
        eventDelegate = new EventDelegate(this, "EndShow");
    }
	// Update is called once per frame
	void Update () {
	}

    public void addAction(Vector3 fromPostion, float radus, Vector3 targetPosition)
    {

        int moneyCnt = moneys.Count;
        for (int i = 0; i < moneyCnt; ++i)
        {
            moneys[i].enabled = true;
        }

        //开始显示
        for (int i = 0, imax = moneyCnt; i < imax; ++i)
        {
            colorAction[i].from = 0;
            colorAction[i].to = 1;
            colorAction[i].duration = 0.2f;
            colorAction[i].enabled = true;
            colorAction[i].ResetToBeginning();
        }
        for (int i = 0, imax = moneyCnt; i < imax; ++i)
        {
            
            // The start scale is 0.15 to 0.5 and grows to three times that, capped at 1: 0.2 grows
            // to 0.6, and 0.4 grows to 1.
            float scale = Random.Range(0.15f, 0.5f);
            ScaleAction[i].from = Vector3.one * scale;
            ScaleAction[i].to = Vector3.one * Mathf.Min(1,scale * 3);
            ScaleAction[i].enabled = true;
            ScaleAction[i].ResetToBeginning();
        }

        for (int i = 0, imax = moneyCnt; i < imax; ++i)
        {

            // Both ends are converted from world space into UIRoot's local space, and the start is
            // jittered by up to radus on each axis, so coins scatter around the source and
            // converge on the target.
            positionAction[i].from = UIRoot.InverseTransformPoint(fromPostion) + new Vector3(Random.Range(-radus, radus), Random.Range(-radus, radus), Random.Range(-radus, radus));
            positionAction[i].to = UIRoot.InverseTransformPoint(targetPosition);
            positionAction[i].duration = Random.Range(0.65f, 0.85f);
            positionAction[i].enabled = true;
            positionAction[i].ResetToBeginning();
        }


        //添加委托
        ScaleAction[0].onFinished.Clear();
        // The list is cleared just before, so repeated bursts attach EndShow only once; only the
        // first coin's scale tween triggers the fade.
        ScaleAction[0].onFinished.Add(eventDelegate);
    }
    /// <summary>
    /// Fades every collected alpha tween from 1 to 0 in 0.1 s, leaving the sprites enabled until
    /// the next addAction.
    /// </summary>
    void EndShow()
    {
        for (int i = 0, imax = colorAction.Count; i < imax; ++i)
        {
            colorAction[i].enabled = true;
            colorAction[i].from = 1;
            colorAction[i].to = 0;
            colorAction[i].duration = 0.1f;
            colorAction[i].ResetToBeginning();
        }
    }
}
