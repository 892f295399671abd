/*
 * Collects small numeric helpers on top of UnityEngine.Random and Mathf: seeded random draws,
 * order-independent clamping, evenly spaced offsets, point-versus-line side tests, list
 * comparison, random points on a ring and readable byte sizes. The static constructor seeds
 * Unity's shared generator from the clock before the first member runs. SetRandomSeed can reseed
 * it for repeatable sequences.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Framework.Util
{
    public static class MathUtil
    {
        #region 构造函数
        static MathUtil()
        {
            // The tick count is truncated to int, which is enough to vary the seed between runs.
            // This reseeds the generator shared with every other Unity caller.
            UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
        }
        #endregion

        #region 常量
        const ulong ONE_KB = 1024;
        const ulong ONE_MB = ONE_KB * ONE_KB;
        const ulong ONE_GB = ONE_MB * ONE_KB;
        #endregion

        #region 简化方法
        public static void SetRandomSeed(int seed)
        {
            UnityEngine.Random.InitState(seed);
        }
        public static int RandInt(int min, int max)
        {
            // Unity's integer Range excludes max, e.g. (0, 3) returns 0, 1 or 2.
            return UnityEngine.Random.Range(min, max);
        }
        public static float RandFloat(float min, float max)
        {
            // The float Range includes both ends.
            return UnityEngine.Random.Range(min, max);
        }

        public static float Clamp(float value, float bound1, float bound2)
        {
            // The bounds may come in either order, e.g. Clamp(5, 3, 1) gives 3.
            if (bound1 < bound2)
                return Mathf.Clamp(value, bound1, bound2);
            return Mathf.Clamp(value, bound2, bound1);
        }

        public static float DivisionValue(int count, int index, float space)
        {
            // Centres count items spaced by space around zero, e.g. count 3 and space 2 give -2, 0
            // and 2 for index 0, 1 and 2.
            return -(count - 1) * space * 0.5f + index * space;
        }
        #endregion

        /// <summary>
        /// 判断点point和左边的两点(lineP1, lineP2)形成的线的关系
        /// </summary>
        /// <param name="point"></param>
        /// <returns>是否点point落在右侧</returns>
        public static bool CheckIfPointOnTheLineRight(Vector2 point, Vector2 lineP1, Vector2 lineP2)
        {
            // A horizontal line has no single x for a given y, so it always reports false.
            if (lineP2.y == lineP1.y)
            {
                return false;
            }
            // A, B and C describe the line as Ax + By + C = 0, and the test solves for x on the
            // line at the point's y. For example, line (0,0)-(0,1) gives x 0, so point (1, 0.5)
            // lies to the right.
            var A = lineP1.y - lineP2.y;
            var B = lineP2.x - lineP1.x;
            var C = lineP1.x * lineP2.y - lineP1.y * lineP2.x;
            // X = -(BY + C) / A

            if (point.x > (-(B * point.y + C) / A))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        ///  判断点point和上边的两点(lineP1, lineP2)形成的线的关系
        /// </summary>
        /// <param name="point"></param>
        /// <returns> 是否点point落在上边 </returns>
        public static bool CheckIfPointOnTheLineTop(Vector2 point, Vector2 lineP1, Vector2 lineP2)
        {
            // A vertical line always reports false. Otherwise, as in the right-side test with x
            // and y swapped, the line's y at point.x is compared, e.g. line (0,0)-(1,1) gives y =
            // x.
            if (lineP2.x == lineP1.x)
            {
                return false;
            }
            var A = lineP1.x - lineP2.x;
            var B = lineP2.y - lineP1.y;
            var C = lineP1.y * lineP2.x - lineP1.x * lineP2.y;

            // Y = -(BX + C) / A
            if (point.y > (-(B * point.x + C) / A))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 判断两个list是否相同
        /// </summary>
        public static bool CheckIfListEquals<T>(List<T> itme1List, List<T> item2List)
        {
            // 两个都是空还是 相同的
            if (itme1List == null && item2List == null)
            {
                return true;
            }

            // Exactly one null list gives false. Lists of equal length are compared element by
            // element with Equals, in order.
            if (itme1List != null && item2List != null)
            {
                // 数量不一样 肯定不相同
                if (itme1List.Count == item2List.Count)
                {
                    // 内容每一项 一样 肯定相同的
                    for (int i = 0; i < itme1List.Count; i++)
                    {
                        if (!itme1List[i].Equals(item2List[i]))
                        {
                            //只要有一项不一样就是不一样的了
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 以占位点point，推算出距离 minDistance和 maxDistancex 范围内的任意一个点
        /// </summary>
        /// <param name="point">以point作为规划点</param>
        /// <param name="minDistance">最小距离</param>
        /// <param name="maxDistance">最大距离</param>
        /// <returns>公式是 绕point的Y轴旋转一个角度，再向里面偏移一个范围距离</returns>
        public static Vector3 GetRandPointInDistance(Vector3 point, float minDistance, float maxDistance)
        {
            // Picks a whole-degree angle from 0 to 359 and a radius in [minDistance, maxDistance].
            // It rotates the +X offset about Y and adds point, so the result stays at point's
            // height.
            return Quaternion.Euler(0, MathUtil.RandInt(0, 360), 0) * new Vector3(MathUtil.RandFloat(minDistance, maxDistance), 0, 0) + point;
        }

        /// <summary>
        /// 字节转成友好显示的形式
        /// </summary>
        public static string ByteToString(ulong byteCount)
        {
            if (byteCount < ONE_KB)
            {
                return byteCount.ToString() + "B";
            }
            else if (byteCount < ONE_MB)
            {
                // Kilobytes use integer division and drop the remainder, e.g. 1536 gives "1KB".
                return (byteCount / ONE_KB).ToString() + "KB";
            }
            else if (byteCount < ONE_GB)
            {
                // 在[1, 1024)之间保留两位小数
                decimal size = byteCount * decimal.One / ONE_MB * decimal.One;
                // Format "0.##" keeps at most two decimals and drops trailing zeros, e.g. 1572864
                // bytes give "1.5MB".
                return $"{size:0.##}" + "MB";
            }
            else
            {
                // 在[1024, +∞)之间保留两位小数
                decimal size = byteCount * decimal.One / ONE_GB * decimal.One;
                return $"{size:0.##}" + "GB";
            }
        }
    }

}
