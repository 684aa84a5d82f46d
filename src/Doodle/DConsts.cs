using UnityEngine;

namespace Doodle
{
    public class DConsts
    {
        /// <summary>
        /// True when the screen is taller than it is wide.
        /// </summary>
        public static bool isPortrait
        {
            get
            {
                return Screen.height > Screen.width;
            }
        }
    }
}
