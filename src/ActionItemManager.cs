/*
 * Fills one action row's labels from AttributionInfo for a given action id and level: a level tag
 * or MAX, the score, and the time reward with an s suffix. The score and time are tinted by an
 * optional color.
 */
using System;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;

public class ActionItemManager : MonoBehaviour {
    public UILabel levelLabel;
    public UILabel scoreLabel;
    public UILabel timeLabel;
    public UILabel energyLabel;
    StringBuilder str;

    void Start()
    {
        str = new StringBuilder();
    }
    /// <summary>
    /// Draws the row with white score and time text.
    /// </summary>
    public void flushActionInfo(int id, int level)
    {
        flushActionInfo(id, level, Color.white);
    }

    public void flushActionInfo(int id, int level, Color color)
    {
        // Level is a zero-based index, and a negative one is read as 0.
        if (level < 0) level = 0;
        ActionAttribution attribution = AttributionInfo.getCurActionInfo(id, level);

        // The tag is shown one-based: level 2 with maxLevel 5 gives LV.3, while level 4 gives MAX.
        if (level + 1 >= AttributionInfo.actionData[id].maxLevel)
        {
            levelLabel.text = "MAX";
        }
        else
        {
            // The builder is created in Start, so this method must not be called before Start has
            // run.
            str.Length = 0;
            str.Append("LV.");
            str.Append(level + 1);
            levelLabel.text = str.ToString();
        }

        str.Length = 0;
        str.Append(attribution.score);
        scoreLabel.text = str.ToString();
        scoreLabel.color = color;

        str.Length = 0;
        str.Append(attribution.timeRewardFactor);
        str.Append('s');
        timeLabel.text = str.ToString();
        timeLabel.color = color;
    }
}
