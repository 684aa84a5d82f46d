using System.Globalization;
using System.Text;

/// <summary>
/// Label text built in the caller's StringBuilder, which is cleared first.
/// </summary>
public static class ZHelp
{
    /// <summary>
    /// The number with thousands separators: 1234567 gives "1,234,567".
    /// </summary>
    public static string getNumFormat(StringBuilder str, int num)
    {
        str.Length = 0;
        str.Append(num.ToString("#,0", CultureInfo.InvariantCulture));
        return str.ToString();
    }

    /// <summary>
    /// Seconds as hh:mm:ss; the hours do not wrap, so 172800 gives "48:00:00".
    /// </summary>
    public static string getTimeFormat(StringBuilder str, int time)
    {
        str.Length = 0;
        str.AppendFormat("{0:00}:{1:00}:{2:00}", time / 3600, time / 60 % 60, time % 60);
        return str.ToString();
    }
}
