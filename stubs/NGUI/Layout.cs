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

/// <summary>A drag moves its content (this object, as the panel's clipping is not drawn here); on
/// release the UICenterOnChild below it centres the nearest child. isScrolling() is true while pressed.</summary>
public class UIScrollView : MonoBehaviour
{
    bool mPressed;
    Vector3 mRest;   // the content's place with no scroll: the panel's centre is at its origin

    void Awake()
    {
        mRest = transform.localPosition;
    }

    void OnPress(bool pressed)
    {
        mPressed = pressed;
        UICenterOnChild center = GetComponentInChildren<UICenterOnChild>();
        if (!pressed && center != null)
        {
            center.Recenter();
        }
    }

    void OnDrag(Vector2 delta)
    {
        transform.localPosition += (Vector3)delta;
    }

    public bool isScrolling()
    {
        return mPressed;
    }

    /// <summary>A point of the content, in the content's space, measured from the panel's centre.</summary>
    internal Vector3 FromCentre(Vector3 world)
    {
        return transform.InverseTransformPoint(world) + transform.localPosition - mRest;
    }
}

public class UIScrollBar : MonoBehaviour
{
}

/// <summary>Sits on the grid of a scroll view (its child); knows which child is centred and moves
/// the scroll view to it.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject { get; private set; }

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        UIScrollView view = ScrollView();
        view.transform.localPosition -= view.FromCentre(target.position);
    }

    /// <summary>Centres the active child nearest to the panel's centre.</summary>
    public void Recenter()
    {
        UIScrollView view = ScrollView();
        Transform nearest = null;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf && (nearest == null || view.FromCentre(t.position).sqrMagnitude < view.FromCentre(nearest.position).sqrMagnitude))
            {
                nearest = t;
            }
        }
        if (nearest != null)
        {
            CenterOn(nearest);
        }
    }

    UIScrollView ScrollView()
    {
        return transform.parent.GetComponent<UIScrollView>();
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
