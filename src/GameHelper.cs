using UnityEngine;

public class GameHelper
{
    /// <summary>
    /// A click on the button calls listener.OnButtonClick with the button's name and this id.
    /// </summary>
    public static void InitButtonClickListener(GameObject button, int id, OnButtonClickListener listener)
    {
        UIEventListener.Get(button).onClick = delegate(GameObject go)
        {
            listener.OnButtonClick(go.name, id);
        };
    }
}
