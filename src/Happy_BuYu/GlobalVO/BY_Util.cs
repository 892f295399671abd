/*
 * Converts a six-digit hex colour to an opaque Color, and the mouse position to coordinates
 * centred on the screen.
 */
using UnityEngine;

namespace Happy_BuYu.GlobalVO
{
    public class BY_Util
    {
        /// <summary>
        /// "rrggbb" 转颜色, 例如 "4da5ff"
        /// </summary>
        public static Color HexToColor(string hex)
        {
            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            // Example: "4da5ff" gives r 77/255, g 165/255, b 255/255 and alpha 1.
            return new Color(r / 255f, g / 255f, b / 255f, 1f);
        }

        /// <summary>
        /// 鼠标位置转成 NGUI 坐标: 以屏幕中心为原点
        /// </summary>
        public static Vector3 GetMousePosNGUI()
        {
            Vector3 pos = Input.mousePosition;
            // On a 1920x1080 screen the centre pixel maps to (0, 0).
            return new Vector3(pos.x - Screen.width / 2f, pos.y - Screen.height / 2f, 0f);
        }
    }
}
