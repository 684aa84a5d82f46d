using UnityEngine;

/// <summary>
/// Four stat bars (control, jump, coin, score) with a name label. Values are fractions of the
/// best value, shown as the bars' fillAmount; blue is the main bar and yellow sits behind it.
/// </summary>
public class UIProcessManager : MonoBehaviour
{
    public UILabel nameLabel;

    public UISprite contrlBlueBar;
    public UISprite jumpBlueBar;
    public UISprite coinBlueBar;
    public UISprite scoreBlueBar;

    public UISprite contrlYellowBar;
    public UISprite jumpYellowBar;
    public UISprite coinYellowBar;
    public UISprite scoreYellowBar;

    float[] fromValue = new float[4];
    float[] aimValue = new float[4];
    float riseTime;
    float curTime;
    bool isRising = false;

    public bool isActing()
    {
        return isRising;
    }

    public void flushName(string name)
    {
        nameLabel.text = name;
    }

    public void flushBlueBar(float contrl, float jump, float coin, float score)
    {
        isRising = false;
        setBars(contrlBlueBar, jumpBlueBar, coinBlueBar, scoreBlueBar, contrl, jump, coin, score);
    }

    public void flushYellowBar(float contrl, float jump, float coin, float score)
    {
        setBars(contrlYellowBar, jumpYellowBar, coinYellowBar, scoreYellowBar, contrl, jump, coin, score);
    }

    /// <summary>
    /// The blue bars move from where they stand to the given values over time seconds; isActing
    /// is true until they arrive.
    /// </summary>
    public void addBlueBarRiseAction(float contrl, float jump, float coin, float score, float time)
    {
        fromValue[0] = contrlBlueBar.fillAmount;
        fromValue[1] = jumpBlueBar.fillAmount;
        fromValue[2] = coinBlueBar.fillAmount;
        fromValue[3] = scoreBlueBar.fillAmount;
        aimValue[0] = contrl;
        aimValue[1] = jump;
        aimValue[2] = coin;
        aimValue[3] = score;
        riseTime = time;
        curTime = 0;
        isRising = true;
    }

    void Update()
    {
        if (!isRising) return;
        curTime += Time.deltaTime;
        float t = Mathf.Clamp01(curTime / riseTime);
        setBars(contrlBlueBar, jumpBlueBar, coinBlueBar, scoreBlueBar,
            Mathf.Lerp(fromValue[0], aimValue[0], t), Mathf.Lerp(fromValue[1], aimValue[1], t),
            Mathf.Lerp(fromValue[2], aimValue[2], t), Mathf.Lerp(fromValue[3], aimValue[3], t));
        if (t >= 1)
        {
            isRising = false;
        }
    }

    void setBars(UISprite contrlBar, UISprite jumpBar, UISprite coinBar, UISprite scoreBar,
        float contrl, float jump, float coin, float score)
    {
        contrlBar.fillAmount = contrl;
        jumpBar.fillAmount = jump;
        coinBar.fillAmount = coin;
        scoreBar.fillAmount = score;
    }
}
