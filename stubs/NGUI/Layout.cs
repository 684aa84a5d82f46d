// Stand-in for NGUI's layout parts (UIRoot, UIGrid, UIScrollView, UIScrollBar, UICenterOnChild, UICenterOnClick).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

/// <summary>Lays its children out in one row of cells.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool repositionNow;

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>Active children, in child order.</summary>
    public void Reposition()
    {
        int slot = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                Place(t, slot++);
            }
        }
    }

    /// <summary>The project's addition: slot k gets items[order[k].index]. The order's element type
    /// (the project's SortNode) lives in the game's assembly, so its public field "index" is read by name.</summary>
    public void Reposition<T>(List<Transform> items, List<T> order)
    {
        for (int k = 0; k < order.Count; ++k)
        {
            Place(items[(int)typeof(T).GetField("index").GetValue(order[k])], k);
        }
    }

    void Place(Transform t, int slot)
    {
        t.localPosition = new Vector3(cellWidth * slot, 0f, t.localPosition.z);
    }
}

/// <summary>Nothing drags it here but a press held on it: isScrolling() is true while pressed.</summary>
public class UIScrollView : MonoBehaviour
{
    bool mPressed;

    void OnPress(bool pressed)
    {
        mPressed = pressed;
    }

    public bool isScrolling()
    {
        return mPressed;
    }
}

public class UIScrollBar : MonoBehaviour
{
}

/// <summary>Sits on the grid of a scroll view; knows which child is centred.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject { get; private set; }

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
    }
}

/// <summary>On an item of a centred grid: a click centres it (through the UICenterOnChild above it).</summary>
public class UICenterOnClick : MonoBehaviour
{
    public void OnClick()
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            UICenterOnChild center = t.GetComponent<UICenterOnChild>();
            if (center != null)
            {
                if (center.enabled)
                {
                    center.CenterOn(transform);
                }
                return;
            }
        }
    }
}
