/*
 * Reveals the line sprites one after another once isStart is set. Each line gets a slot of
 * scale/Speed seconds (0.27 s by default), during which it fills at Speed per second while earlier
 * lines stay shown. The whole run lasts one slot per line.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineActionManager : MonoBehaviour {

    public List<UISprite> lines;

    //参数
    public float Speed = 5;
    private float scale = 1.35f;

    private float curTime;
    private float deltaTime;

    public bool isStart;

	// Use this for initialization
	void Start () {
        deltaTime = scale / Speed * lines.Count;
	
	}
    void init()
    {
        curTime = 0;
        isStart = false;
    }
	// Update is called once per frame
	void Update () {
        updateAction();
	}
    void updateAction()
    {
        if (!isStart) return;

        curTime += Time.deltaTime;

        if (curTime >= deltaTime)
        {
            curTime = deltaTime;
            isStart = false;
           
        }

        // With Speed 5 and scale 1.35, at 0.4 s cntShow = (int)(0.4*5/1.35) = 1, and the second
        // line fills to (0.4-0.27)*5 = 0.65.
        int cntShow = (int)(curTime * Speed / scale);
        float amount = Mathf.Clamp01((curTime - cntShow *scale / Speed ) * Speed);
        
        for (int i = 0; i < lines.Count; ++i)
        {
            if (cntShow >= i)
            {
                lines[i].enabled = true;
            }
            else if(cntShow < i)
            {
                lines[i].enabled = false;
            }
        }
        if (cntShow < lines.Count)
        {
            lines[cntShow].fillAmount = amount;
        }
    }
}
