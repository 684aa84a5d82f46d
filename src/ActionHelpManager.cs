using UnityEngine;

/// <summary>
/// The list of A/B combinations that can be pressed now (string mode): each line shows one
/// combination, the letters already pressed in green.
/// </summary>
public class ActionHelpManager : MonoBehaviour
{
    public UILabel[] items;

    public void clean()
    {
        setMaxNum(0);
    }

    public void setMaxNum(int num)
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].enabled = i < num;
        }
    }

    public void setItemShow(int index, string str, int processIndex)
    {
        items[index].text = "[00ff00]" + str.Substring(0, processIndex) + "[-]" + str.Substring(processIndex);
    }
}
