using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A rider on a board that plays one trick on demand, for a 3D trick preview; the model holds the
/// trick's first frame until playOnce.
/// </summary>
public class Role3DActionManager : MonoBehaviour
{
    public Transform roleParent;
    public List<GameObject> roles;

    Animation PlayerAnimation;

    string actionName;
    bool isPlay;
    bool isPause;
    float curTime;
    float maxTime;

    /// <summary>
    /// Builds rider roles[playerIndex] under roleParent with a copy of the board prefab on its
    /// PlayerPart's boardParent, the board in the ActionShow layer.
    /// </summary>
    public void setRole(int playerIndex, GameObject boardPrefab)
    {
        GameObject role = Instantiate(roles[playerIndex]) as GameObject;
        role.transform.parent = roleParent;
        role.transform.localPosition = Vector3.zero;
        role.transform.localEulerAngles = Vector3.zero;

        Transform board = (Instantiate(boardPrefab) as GameObject).transform;
        int actionShowLayer = LayerMask.NameToLayer("ActionShow");
        board.gameObject.layer = actionShowLayer;
        for (int i = 0; i < board.childCount; i++)
        {
            board.GetChild(i).gameObject.layer = actionShowLayer;
        }
        board.parent = role.transform.GetChild(0).GetComponent<PlayerPart>().boardParent;
        board.localPosition = Vector3.zero;
        board.localEulerAngles = Vector3.zero;

        PlayerAnimation = role.GetComponent<Animation>();
    }

    public void initActionShow(ActionKind actionKind)
    {
        actionName = ABCtrlUtil.ActionNames[(int)actionKind];
        maxTime = PlayerAnimation[actionName].length;
        curTime = 0;
        initActionShow();
    }

    void initActionShow()
    {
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
    /// Called every frame: holds the clip still until playOnce, then plays it once and returns
    /// true on the frame it ends (the clip goes back to held).
    /// </summary>
    public bool updatePlayingAnimation()
    {
        // No trick chosen yet: nothing is playing.
        if (actionName == null) return false;
        if (!isPlay)
        {
            if (!isPause)
            {
                isPause = true;
                PlayerAnimation[actionName].speed = 0;
            }
            curTime = 0;
            return false;
        }
        curTime += Time.deltaTime;
        PlayerAnimation[actionName].speed = 1;
        if (curTime >= maxTime)
        {
            initActionShow();
            return true;
        }
        return false;
    }
}
