using System;

/// <summary>
/// A popup window: shown by the manager, hidden or destroyed by Dismiss. Subclasses give Key and
/// OnAwakeInit and call base.OnShowWindow.
/// </summary>
public abstract class Dialog : Doodle.UIWindowBase
{
    public override void OnShowWindow(WindowCoreData data = null)
    {
        // Nothing to set up here: the manager has already activated the window.
    }

    /// <summary>
    /// Hides at once; a destroyAfterHide window is destroyed and its destroy action runs.
    /// </summary>
    public override void InternalHide(Action onFinsih = null)
    {
        HideDirectly();
        if (onFinsih != null)
        {
            onFinsih();
        }
    }

    public virtual void Dismiss()
    {
        InternalHide();
    }
}
