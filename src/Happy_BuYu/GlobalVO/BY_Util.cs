using UnityEngine;

namespace Happy_BuYu.GlobalVO
{
    public class BY_Util
    {
        public static Color HexToColor(string hex)
        {
            return Color.white;
        }

        public static Vector3 GetMousePosNGUI()
        {
            return Vector3.zero;
        }
    }
}
