/*
 * Shows a reward window for a role or board gift, spinning a shine sprite once every deltaTime
 * seconds while visible. addShowAction picks the sprite, registers the screen with GameState,
 * moves the window to the origin and replays its tween; addHideAction unregisters it and parks it
 * 800 units up. One more gift can be queued and is shown when the back button closes the current
 * one.
 */
using UnityEngine;

public class GiftWindowManger : MonoBehaviour
{
    public float deltaTime = 2.0f;
    public GameObject backButton;

    public UISprite sign;
    public Transform shineTransform;

    public UITweener showAction;

    private float curTime;

    private bool isShow;

    private Transform m_transform;

    Vector3 tmp;

    bool isAddSecondGift;

    GiftKind secondGiftKind;
    int secondGiftId;

    void Awake()
    {
        UIEventListener.GetPressSmall(backButton).onPress = BackButtonPress;
    }

    // Use this for initialization
    void Start()
    {
        // m_transform is set only here, so showing or hiding needs Start to have run first.
        m_transform = transform;
    }
    // Update is called once per frame
    void Update()
    {
        if (!isShow) return;

        curTime += Time.deltaTime;
        // Subtracting keeps the overshoot, so the spin stays continuous; with deltaTime 2, curTime
        // 0.5 gives 90 degrees.
        if (curTime >= deltaTime)
            curTime -= deltaTime;

        tmp.x = 0;
        tmp.y = 0;
        tmp.z = curTime / deltaTime * 360;

        shineTransform.localRotation = Quaternion.Euler(tmp);
    }
    /// <summary>
    /// Returns false for any kind other than role or board, and the window then stays hidden.
    /// </summary>
    bool flushShowSign(GiftKind giftKind, int id)
    {
        if (giftKind == GiftKind.role)
        {
            sign.spriteName = GameDefine.charactorSprieName[id];
            sign.MakePixelPerfect();
        }
        else if (giftKind == GiftKind.board)
        {
            sign.spriteName = GameDefine.boardSprieName[id];
            sign.MakePixelPerfect();
        }
        else
        {
            return false;
        }
        return true;
    }

    public void addShowAction(GiftKind giftKind, int id)
    {
        if (flushShowSign(giftKind, id))
        {
            GameState.Instance.addScreenKind(ScreenKind.GiftWindowScreen);

            m_transform.localPosition = Vector3.zero;
            isShow = true;
            showAction.ResetToBeginning();
            showAction.enabled = true;
        }
    }
    /// <summary>
    /// A single slot, so a second call before the back button overwrites the queued gift.
    /// </summary>
    public void addSecondGift(GiftKind giftKind, int id)
    {
        isAddSecondGift = true;
        secondGiftKind = giftKind;
        secondGiftId = id;
    }
    public void addHideAction()
    {
        GameState.Instance.removeScreenKind(ScreenKind.GiftWindowScreen);
        m_transform.localPosition = new Vector3(0, 800, 0);
        isShow = false;
    }

    public void BackButtonPress(GameObject root, bool isPress)
    {
        if (isPress)
        {
            addHideAction();
        }
        // Cleared before showing, so the queued gift appears only once.
        if (isAddSecondGift)
        {
            isAddSecondGift = false;
            addShowAction(secondGiftKind, secondGiftId);
        }
    }
}
