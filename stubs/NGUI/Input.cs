// Stand-in for NGUI's input parts (UIEventListener, UIButton, UICamera): they react to the OnPress/OnClick/OnDrag messages the engine's console sends.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    bool pressSmall;
    bool mPressed;
    Vector3 mScale;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (pressSmall && isPressed != mPressed)
        {
            if (isPressed) mScale = transform.localScale;
            transform.localScale = isPressed ? mScale * 0.9f : mScale;
        }
        mPressed = isPressed;
        if (onPress != null) onPress(gameObject, isPressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null) onDrag(gameObject, delta);
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    /// <summary>The project's variant: the object shrinks a little while pressed.</summary>
    public static UIEventListener GetPressSmall(GameObject go)
    {
        UIEventListener listener = Get(go);
        listener.pressSmall = true;
        return listener;
    }

    /// <summary>The project's variant without the click sound (no sound is played here anyway).</summary>
    public static UIEventListener GetNoClickSound(GameObject go)
    {
        return Get(go);
    }

    /// <summary>The project's variant that keeps the object's scale.</summary>
    public static UIEventListener GetNoChangeScale(GameObject go)
    {
        return Get(go);
    }
}

public class UIButton : MonoBehaviour
{
}

/// <summary>Sits on the UI camera.</summary>
public class UICamera : MonoBehaviour
{
    public static Camera mainCamera
    {
        get
        {
            UICamera c = FindObjectOfType<UICamera>();
            return c != null ? c.GetComponent<Camera>() : null;
        }
    }
}
