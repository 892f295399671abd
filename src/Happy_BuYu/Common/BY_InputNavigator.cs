/*
 * Lets the Tab key move focus through the UIInput fields under this object. Start collects the
 * fields once and hooks each field's select event. Clicking a field records its position in both
 * m_curSelectIndex and m_lastSelectIndex. Update then moves on from that position at each Tab
 * press, skipping disabled fields and wrapping at the end.
 */
using Happy_BuYu;
using UnityEngine;
using DownLoad;
using System;
using New.PBMessage;
using DG.Tweening;
using Happy_BuYu.GlobalVO;

namespace Happy_BuYu.Common
{
    public class BY_InputNavigator : MonoBehaviour
    {
        private UIInput[] m_uiInput;

        int m_lastSelectIndex = -1;

        int m_curSelectIndex;

        private void Start()
        {
            m_uiInput = transform.GetComponentsInChildren<UIInput>();
            // The last index keeps Tab active before any field is selected; the first Tab wraps it
            // to index 0.
            m_curSelectIndex = m_uiInput.Length - 1;
            for (int i = 0; i < m_uiInput.Length; ++i)
            {
                UIEventListener.Get(m_uiInput[i].gameObject).onSelect = InputSelectHandle;
            }
        }

        private void InputSelectHandle(GameObject obj, bool selectFlag)
        {
            if (selectFlag)
            {
                // Both indexes move together, so the next Tab starts from the clicked field. A
                // name that matches no field gives -1, which stops Tab handling until a known
                // field is selected again.
                m_lastSelectIndex = m_curSelectIndex = GetInputIndexByName(obj.name);
            }
        }

        /// <summary>
        /// Scans the fields in order; the first field with an equal name wins, and -1 means there
        /// was no match.
        /// </summary>
        private int GetInputIndexByName(string name)
        {
            int index = -1;

            for (int i = 0; i < m_uiInput.Length; ++i)
            {
                if (m_uiInput[i].name.CompareTo(name) == 0)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        private void Update()
        {
            // This is -1 when there are no fields at all, because Start then set it to Length - 1.
            if (m_curSelectIndex > -1)
            {
                if (Input.GetKeyDown(KeyCode.Tab))
                {
                    SetCorrectIndex();
                    // Both checks matter when every field is disabled. The search then ends on the
                    // field it started from, which is either the one last selected or a disabled
                    // one, so nothing is selected.
                    if (m_curSelectIndex != m_lastSelectIndex && m_uiInput[m_curSelectIndex].enabled)
                    {
                        m_lastSelectIndex = m_curSelectIndex;
                        m_uiInput[m_curSelectIndex].isSelected = true;
                    }
                }
            }
        }

        private void SetCorrectIndex()
        {
            // Skips disabled fields; if every field is disabled it stops after one round, back
            // on the field it started from.
            int steps = 0;
            do
            {
                SetNextSelectIndex();
            } while (!m_uiInput[m_curSelectIndex].enabled && ++steps < m_uiInput.Length);
        }

        /// <summary>
        /// Example with three fields: index 2 becomes 3, which wraps to 0.
        /// </summary>
        private void SetNextSelectIndex()
        {
            m_curSelectIndex++;
            if (m_curSelectIndex >= m_uiInput.Length)
            {
                m_curSelectIndex = 0;
            }
            else if (m_curSelectIndex < 0)
            {
                m_curSelectIndex = m_uiInput.Length - 1;
            }
        }
    }
}
