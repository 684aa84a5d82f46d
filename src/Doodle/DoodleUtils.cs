/*
 * A null string and an empty one both count as null.
 */
namespace Doodle
{
    public class DoodleUtils
    {
        public static bool isNull(string str)
        {
            return string.IsNullOrEmpty(str);
        }
    }
}
