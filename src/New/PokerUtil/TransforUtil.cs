using UnityEngine;

namespace New.PokerUtil
{
    public class TransforUtil
    {
        /// <summary>
        /// The first descendant of root named childName, searched depth first; null if none.
        /// </summary>
        public static Transform GetBone(string childName, Transform root)
        {
            foreach (Transform child in root)
            {
                if (child.name == childName)
                {
                    return child;
                }
                Transform found = GetBone(childName, child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
