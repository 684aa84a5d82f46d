/*
 * Drives a 3D preview of one trick. setRole builds a character with a board attached, show picks
 * the trick's animation, gesture icons and air or water label, and a play button runs the clip
 * once. The preview cycle lives in updatePlayingAnimation, called from Update while shown: the
 * clip is frozen at its start until played, then timed against its length and reset, after which
 * the play button reappears. setRole must run before show, which does nothing until an Animation
 * is cached, and setScrollView must run before the play button is pressed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class ActionScreem3DActionShowManager : MonoBehaviour {
    public Transform roleParent;
    public Renderer playRender;
    public Camera action3DCamera;
    public List<GameObject> roles;
    public List<GameObject> boards;
    public List<UISprite> sign;
    public List<UISprite> plusSign;
    Animation PlayerAnimation;
    public GameObject playButton;
    public UILabel actionLabel;
    public Transform SignContainer;

    string[] signName = new string[] { "UI_Game_a", "UI_Game_b" };

    GameObject board;
    GameObject role;

    bool isShow = false;
    int curActionID = -1;
    UIScrollView actionSignScrollView;

    string skyStr = "IN THE AIR";
    string underWaterStr = "IN THE WATER";

    #region 状态量
    string actionName;
    bool isPlay;
    bool isPause;
    float curTime;
    float maxTime;
    #endregion

    public void show(int actionID)
    {
        if (PlayerAnimation == null) return;
        // Reopening the same trick keeps its pose and icons and only restores the camera and play
        // button.
        if (curActionID == actionID)
        {
            show();
            return;
        }
        curActionID = actionID;
        isShow = true;
        ActionKind actionKind = ABCtrlUtil.getActionKind(actionID);

        setPlayButtonShow(true);
        initActionShow(actionKind);
        action3DCamera.enabled = true;

        flushGestureShow(actionID);
        flushActionLabel(actionID);
    }
    public void show()
    {
        setPlayButtonShow(true);
        action3DCamera.enabled = true;
    }

    void flushActionLabel(int actionID)
    {
        // Ids below 14 are air tricks and 14 and up are water tricks; flushGestureShow splits on
        // the same boundary.
        if (actionID < 14)
        {
            actionLabel.text = skyStr;
        }
        else
        {
            actionLabel.text = underWaterStr;
        }
    }

    public void hide()
    {
        action3DCamera.enabled = false;
    }

    public void setScrollView(UIScrollView scrollView)
    {
        actionSignScrollView = scrollView;
    }

    int prePlayerIndex = -1;
    int preBoardIndex = -1;
    public void setRole(int playerIndex, int boardIndex)
    {
        if (prePlayerIndex == playerIndex && preBoardIndex == boardIndex) return;

        if (role != null){
            Destroy(role);
        }
        if (board != null){
            Destroy(role);
        }

        prePlayerIndex = playerIndex;
        preBoardIndex = boardIndex;
        role = Instantiate(roles[playerIndex]);
        // Falls back to this object as parent when none is assigned.
        if (roleParent == null)
        {
            roleParent = transform;
        }
        role.transform.parent = roleParent;
        role.transform.localPosition = Vector3.zero;
        role.transform.localEulerAngles = Vector3.zero;

        board = Instantiate(boards[boardIndex]);
        int actionShowLayer = LayerMask.NameToLayer("ActionShow");
        board.layer = actionShowLayer;
        Transform boardTransform = board.transform;
        // Only the board and its direct children are moved to the ActionShow layer; deeper
        // descendants keep their own layer.
        for (int i = 0; i < boardTransform.childCount; i++)
        {
            boardTransform.GetChild(i).gameObject.layer = actionShowLayer;
        }

        //对于每个人物以及滑板可以拥有不同彼此的特点，比如有人喜欢滑板在人的后面，有人喜欢滑板在人的旁边
        //因此在人物身上添加一个组件，使得滑板控件的父节点改变即可
        PlayerPart playerPart = role.transform.GetChild(0).GetComponent<PlayerPart>();

        boardTransform.parent = playerPart.boardParent;
        boardTransform.localPosition = Vector3.zero;
        boardTransform.localEulerAngles = Vector3.zero;

        // Cached here because show and every playback method depend on it.
        PlayerAnimation = role.GetComponent<Animation>();
    }

    /// <summary>
    /// Maps a trick id to one to three icons, each the first or second signName sprite, read like
    /// bits of the id's offset within its group. Ids 0-1 give one icon, 2-5 give two, 6-13 give
    /// three, and 14 and up give two. Example: id 11 has offset 5, so the icons are second, first,
    /// second.
    /// </summary>
    void flushGestureShow(int actionId)
    {
        int count = 0;
        if (actionId < 14)
        {
            if (actionId < 2)
            {
                count = 1;
                if (actionId % 2 == 0)
                {
                    setSignKind(0, 0);
                }
                else
                {
                    setSignKind(0, 1);
                }
            }
            else if (actionId < 6)
            {
                count = 2;
                int index = actionId - 2;
                if (index < 2)
                {
                    setSignKind(0, 0);
                }
                else
                {
                    setSignKind(0, 1);
                }

                if (actionId % 2 == 0)
                {
                    setSignKind(1, 0);
                }
                else
                {
                    setSignKind(1, 1);
                }
            }
            else
            {
                count = 3;
                int index = actionId - 6;
                if (index < 4)
                {
                    setSignKind(0, 0);
                }
                else
                {
                    setSignKind(0, 1);
                }

                // The middle icon flips every two ids: offsets 2, 3, 6 and 7 give the second
                // sprite.
                if (index / 2 % 2 == 0)
                {
                    setSignKind(1, 0);
                }
                else
                {
                    setSignKind(1, 1);
                }

                if (actionId % 2 == 0)
                {
                    setSignKind(2, 0);
                }
                else
                {
                    setSignKind(2, 1);
                }
            }
        }
        else
        {
            // Water tricks: id 17 has offset 3, which gives second then second.
            int index = actionId - 14;
            count = 2;
            if (index < 2)
            {
                setSignKind(0, 0);
            }
            else
            {
                setSignKind(0, 1);
            }

            if (index % 2 == 0)
            {
                setSignKind(1, 0);
            }
            else
            {
                setSignKind(1, 1);
            }
        }
        // Shifts the row right by 27 for each icon below three: one icon gives 54, and three give
        // 0.
        SignContainer.localPosition = new Vector3((3 - count) * 27, 0, 0);

        for (int i = 0; i < sign.Count; i++)
        {
            if (i < count)
            {
                sign[i].enabled = true;
            }
            else
            {
                sign[i].enabled = false;
            }
        }

        for (int i = 0; i < plusSign.Count; i++)
        {
            // One plus sign sits between each pair of shown icons, so count minus one of them are
            // enabled.
            if (i < count - 1)
            {
                plusSign[i].enabled = true;
            }
            else
            {
                plusSign[i].enabled = false;
            }
        }
    }

    void setSignKind(int index, int ab)
    {
        sign[index].spriteName = signName[ab];
        // Resizes the sprite to the new image's native size.
        sign[index].MakePixelPerfect();
    }

    #region 动作曲线

    /// <summary>
    /// 这个方法用于制定动作
    /// </summary>
    public void initActionShow(ActionKind actionKind)
    {
        // ActionKind's integer value indexes ActionNames, and the clip length is kept as maxTime
        // to detect the end of one play.
        actionName = ABCtrlUtil.ActionNames[(int)actionKind];
        maxTime = PlayerAnimation[actionName].length;

        curTime = 0;

        initActionShow();
    }

    void initActionShow()
    {
        // Crossfades to the trick and clears both flags, so the next update freezes it until
        // playOnce.
        PlayerAnimation.CrossFade(actionName);

        isPlay = false;
        isPause = false;
        PlayerAnimation[actionName].speed = 1;
    }

    public void playOnce()
    {
        if (isPlay) return;
        isPlay = true;
        PlayerAnimation.Play(actionName);
    }

    /// <summary>
    /// 更新动作，如果动作没有停止，那么久update，否则就暂停在那里
    /// </summary>
    public bool updatePlayingAnimation()
    {
        // When not playing, the first frame sets the clip's speed to 0, holding the pose. isPause
        // keeps this from repeating, and the timer stays at 0.
        if (!isPlay)
        {
            if (!isPause)
            {
                isPause = true;
                PlayerAnimation[actionName].speed = 0;
            }

            curTime = 0;
        }
        else
        {
            curTime += Time.deltaTime;

            PlayerAnimation[actionName].speed = 1;
            // Once a full clip length has elapsed, the trick is reset to its frozen start and true
            // is returned, which Update uses to show the play button again.
            if (curTime >= maxTime)
            {
                initActionShow();
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 测试

    void Awake()
    {
        UIEventListener.Get(playButton).onPress = playButtonClick;
    }

    void Start()
    {
        isShow = false;
        // Starts hidden with the 3D camera off until show is called.
        hide();
    }


    void Update()
    {
        if (isShow && updatePlayingAnimation())
        {
            setPlayButtonShow(true);
        }
    }

    private void setPlayButtonShow(bool isShow)
    {
        playRender.enabled = isShow;
    }

    private void playButtonClick(GameObject root,bool isPress)
    {
        // Acts only on press down, while the play button is visible and the sign scroll view is
        // not scrolling.
        if (isPress && playRender.enabled && !actionSignScrollView.isScrolling())
        {
            setPlayButtonShow(false);
            playOnce();
        }
    }
    #endregion
}
