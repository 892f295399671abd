/*
 * Replaces the mouse cursor with a texture and plays a pooled click effect under the NGUI object
 * named CenterAnchor on each left click. Start copies the inspector texture into static state and,
 * one second later, applies it and turns on the click effect. Each click takes an effect from a
 * static pool keyed by string, or clones objDj, places it at the mouse and queues it. A delayed
 * call 0.6 s later returns the oldest queued effect to the pool. F12 removes the custom cursor
 * through a static flag that later instances also read.
 */
using Common.Util;
using System;
using System.Collections.Generic;
using UnityEngine;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.Ui;

namespace Happy_BuYus.Util
{
    /// <summary>
    /// 更改鼠标图标
    /// </summary>
    public class BY_MouseChange : MonoBehaviour
    {
        //鼠标图片替换
        public static Texture2D m_mouseImage;
        /// <summary>
        /// SetMouseImageNormal keeps the last cursor it applied in these statics.
        /// </summary>
        private static Texture2D nowMouseImage;
        private static Vector2 nowHotspot;

        private static CursorMode nowCursorMode = CursorMode.Auto;
        public Texture2D mouseImage;
        static Vector2 imgHotspot = new Vector2(20, 5);  //这个鼠标热点，调整准，为后面命中率判断提供准确的位置

        private GameObject centerAnchor;
        public GameObject objDj;
        private const string DJEFF = "dj";
        public static bool m_curShow = false;
        private static Dictionary<string, List<GameObject>> m_dicEff = new Dictionary<string, List<GameObject>>();

        static Queue<GameObject> djEffQue = new Queue<GameObject>();

        /// <summary>
        /// Static, so once F12 sets it, any instance started later also begins without the custom
        /// cursor.
        /// </summary>
        private static bool bHideMouse;

        // Use this for initialization
        void Start()
        {
            m_mouseImage = mouseImage;
            if (bHideMouse)
            {
                m_mouseImage = mouseImage = null;
            }
            Invoke("DelayShowMouseIcon", 1f);
        }

        public void DelayShowMouseIcon()
        {
            SetMouseImageNormal(m_mouseImage, imgHotspot);
            m_curShow = true;
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Clicks in the first second after Start, before DelayShowMouseIcon runs, spawn no
                // effect.
                if (!m_curShow)
                    return;
                if (centerAnchor == null)
                {
                    // The anchor is looked up by name until found and then cached; while it is
                    // missing, clicks are ignored.
                    centerAnchor = GameObject.Find("CenterAnchor");
                }
                if (centerAnchor == null)
                {
                    return;
                }

                var go = GetGameObject(DJEFF);
                if (go == null) return;
                NGUITools.SetLayer(go, centerAnchor.layer);
                // Passing false keeps the effect's local transform values, so the local position
                // set next is relative to the anchor.
                go.transform.SetParent(centerAnchor.transform, false);

                go.transform.localPosition = BY_Util.GetMousePosNGUI() + new Vector3(4f, 0);
                go.SetActive(true);
                djEffQue.Enqueue(go);
                // Each click schedules one recycle, and each recycle dequeues one effect, so
                // effects leave in click order, each about 0.6 s after its own click.
                Invoke("RecycleDjEff", 0.6f);
            }

            if (Input.GetKeyDown(KeyCode.F12))
            {
                bHideMouse = true;
                m_mouseImage = mouseImage = null;
                // A null texture makes Unity fall back to the system cursor; the click effect
                // stays on because m_curShow is left unchanged.
                SetMouseImageNormal(null, Vector2.zero);
            }
        }

        private void RecycleDjEff()
        {
            if (djEffQue.Count > 0)
            {
                ReturnGameObject(DJEFF, djEffQue.Dequeue());
            }
        }

        private static void SetMouseImageNormal(Texture2D image, Vector2 hotspot, CursorMode cursorMode = CursorMode.Auto)
        {
            nowMouseImage = image;
            nowHotspot = hotspot;
            nowCursorMode = cursorMode;
            Cursor.SetCursor(image, hotspot, cursorMode);
        }

        public GameObject GetGameObject(string key)
        {
            bool hasPooled = true;
            // A key seen for the first time gets an empty list, so the request falls through to
            // creating a new object.
            if (!m_dicEff.ContainsKey(key))
            {
                m_dicEff[key] = new List<GameObject>();
                hasPooled = false;
            }
            if (m_dicEff[key].Count <= 0)
            {
                hasPooled = false;
            }
            if (hasPooled)
            {
                // Reuses from the front of the list, while ReturnGameObject appends at the back.
                GameObject go = m_dicEff[key][0];
                m_dicEff[key].RemoveAt(0);
                return go;
            }
            // Without an objDj prefab, no effect can be made and the click is skipped.
            if (objDj == null)
            {
                return null;
            }
            GameObject newEffect = GameObject.Instantiate(objDj);
            if (newEffect == null)
            {
                Debug.LogError("GetGameObject:" + key);
            }
            return newEffect;
        }

        public static void ReturnGameObject(string key, GameObject go)
        {
            if (go == null)
            {
                return;
            }
            if (!m_dicEff.ContainsKey(key))
            {
                m_dicEff[key] = new List<GameObject>();
            }
            // Deactivating here hides the effect while it sits in the pool; GetGameObject leaves
            // activation to its caller.
            go.SetActive(false);
            m_dicEff[key].Add(go);
        }

        void OnDestroy()
        {
            centerAnchor = null;
            // Clearing drops the pool's references without destroying the pooled objects, which
            // stay where they were parented.
            m_dicEff.Clear();
            // Effects still waiting for their delayed recycle are hidden and pooled here; after
            // the Clear above, they are the only pool entries.
            while (djEffQue.Count > 0)
            {
                ReturnGameObject(DJEFF, djEffQue.Dequeue());
            }
        }
    }
}
