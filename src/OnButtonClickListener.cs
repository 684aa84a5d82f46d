/// <summary>
/// Callback contract that receives a clicked button's name and its numeric id together.
/// </summary>
public interface OnButtonClickListener
{
    void OnButtonClick(string buttonName, int buttonId);
}
