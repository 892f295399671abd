using System.Collections.Generic;
using UnityEngine;

namespace Happy_BuYu.UITool
{
    /// <summary>
    /// Layer a panel is shown in; Top panels stay above the others.
    /// </summary>
    public enum ShowPanelInLayer
    {
        Normal,
        Top,
    }

    public class BY_PanelInfoType
    {
        public const string CenterAnchor = "CenterAnchor";
    }

    /// <summary>
    /// Keeps the shown panels in order: the last shown is on top, and ShowPanelInLayer.Top
    /// panels are above the rest. Each panel's UIPanel depths are moved to its place.
    /// </summary>
    public class BY_PanelManager
    {
        /// <summary>
        /// Depth steps between two panels; a panel's own UIPanels keep their order inside a step.
        /// </summary>
        public const int DEPTH_STEP = 100;
        private const int TOP_BASE = 10000;

        private static List<Transform> m_listShow = new List<Transform>();
        private static Dictionary<UIPanel, int> m_baseDepth = new Dictionary<UIPanel, int>();

        /// <summary>
        /// bShow: the panel has just been shown and goes on top of its layer; otherwise it keeps
        /// its place and only its depths are refreshed.
        /// </summary>
        public static void Check(Transform t, bool bShow)
        {
            m_listShow.RemoveAll(item => item == null);
            if (bShow || !m_listShow.Contains(t))
            {
                m_listShow.Remove(t);
                m_listShow.Add(t);
            }
            Refresh();
        }

        public static void Close(Transform t)
        {
            m_listShow.Remove(t);
            m_listShow.RemoveAll(item => item == null);
            Refresh();
        }

        private static void Refresh()
        {
            int normal = 0, top = 0;
            foreach (Transform t in m_listShow)
            {
                BY_BasePanelNew panel = t.GetComponent<BY_BasePanelNew>();
                bool isTop = panel != null && panel.showPanelInLayer == ShowPanelInLayer.Top;
                int baseDepth = isTop ? TOP_BASE + (++top) * DEPTH_STEP : (++normal) * DEPTH_STEP;
                foreach (UIPanel p in t.GetComponentsInChildren<UIPanel>(true))
                {
                    if (!m_baseDepth.ContainsKey(p))
                    {
                        m_baseDepth[p] = p.depth;
                    }
                    p.depth = baseDepth + m_baseDepth[p];
                }
            }
        }
    }
}
