/*
 * Sets the UIRoot's manual height from the screen's aspect ratio, measured against ManualWidth by
 * ManualHeight.
 */
using UnityEngine;

public class UIRootExtend : MonoBehaviour {
    UIRoot _UIRoot;
    public int ManualWidth = 800;
    public int ManualHeight = 480;

    void Awake()
    {
        _UIRoot = GetComponent<UIRoot>();//将属性绑定到UIRoot
        if (_UIRoot != null)
        {
            // Taller screens scale the height to keep ManualWidth, so 1024 by 768 gives 600; wider
            // screens keep ManualHeight.
            if (System.Convert.ToSingle(Screen.height) / Screen.width > System.Convert.ToSingle(ManualHeight) / ManualWidth)
            {
                _UIRoot.manualHeight = Mathf.RoundToInt(System.Convert.ToSingle(ManualWidth) / Screen.width * Screen.height);
            }
            else
            {
                _UIRoot.manualHeight = ManualHeight;
            }
        }
    }

    void Start()
    {

    }

    void FixedUpdate()
    {
    }
}
