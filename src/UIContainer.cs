/*
 * Sizes this object's UIWidget, adding one if absent, to the screen's aspect ratio at the
 * ManualWidth by ManualHeight reference, then gives each widget in list that size plus the
 * offsets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIContainer : MonoBehaviour {
    private UIWidget widget;
    public List<UIWidget> list;
    public int offsetY = 0;
    public int offsetX = 0;
    public int ManualWidth = 800;
    public int ManualHeight = 480;


    void Awake () 
    {
        widget = GetComponent<UIWidget>();
        if (widget == null)
        {
            widget = gameObject.AddComponent<UIWidget>();
        }

        int height;
        // Screens taller than the reference keep ManualWidth: a 1080x1920 screen gives height
        // round(800/1080*1920)=1422 and width round(1422*1080/1920)=800.
        if (Convert.ToSingle(Screen.height) / Screen.width > Convert.ToSingle(ManualHeight) / ManualWidth)
        {
            height = Mathf.RoundToInt(Convert.ToSingle(ManualWidth) / Screen.width * Screen.height);
        }
        else
        {
            height = ManualHeight;
        }

        int width = Mathf.RoundToInt(Convert.ToSingle(height) * Screen.width / Screen.height);
        widget.width = width;
        widget.height = height;

        // Sizes are set once, in Awake, so later screen size changes are not applied.
        if (list != null) {
            for (int i = 0, imax = list.Count; i < imax; ++i) {
                list [i].width = width + offsetX;
                list [i].height = height + offsetY;
            }
        }
    }

    void Start () {
    }

    void Update () {
    }
}
