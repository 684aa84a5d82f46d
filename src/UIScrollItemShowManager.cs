using UnityEngine;

/// <summary>
/// One trick in the trick screen's list: its icon, greyed until bought, and whether the list's
/// UICenterOnChild (on the grid, the item's parent) has it centred.
/// </summary>
public class UIScrollItemShowManager : MonoBehaviour
{
    public UISprite actionSprite;

    public void setSpriteKind(string spriteName)
    {
        actionSprite.spriteName = spriteName;
    }

    public void setIsBoughtState(bool isBought)
    {
        actionSprite.color = isBought ? Color.white : Color.grey;
    }

    public bool IsShowing()
    {
        return transform.parent.GetComponent<UICenterOnChild>().centeredObject == gameObject;
    }
}
