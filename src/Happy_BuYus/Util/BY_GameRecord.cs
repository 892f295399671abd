/*
 * Records numbered progress steps for each user and reports each new step to a web endpoint.
 * getInstance creates one persistent component on demand, and SendNewbieStep passes a step to
 * SendRealStep. SendRealStep keeps only steps higher than the one stored in PlayerPrefs for the
 * current user and queues them. From Start on, CheckSendData runs every half second and sends the
 * queued steps one at a time, in order, as GET requests. Per-slot lock-fish state sits in
 * three-element arrays, with at most one delayed coroutine per slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.Util;
using Happy_BuYu;
using Happy_BuYu.data;

namespace Happy_BuYus.Util
{
    class BY_GameRecord : MonoBehaviour
    {
        public const string SEND_CHANGE_LOCK_FISH = "sendChangeLockFish";
        private static BY_GameRecord m_instance;
        private List<int> needUpdateData = new List<int>();
        private int m_iUserId;
        private int m_iRecordId;
        private int m_iLevel;
        private int m_iExp;
        WWW www;
        string requestUrl;

        /// <summary>
        /// Created lazily on first call and kept across scene loads; this does not look for an
        /// instance already in the scene.
        /// </summary>
        public static BY_GameRecord getInstance()
        {
            if (m_instance == null)
            {
                var go = new GameObject("BY_GameRecord");
                m_instance = go.AddComponent<BY_GameRecord>();
                DontDestroyOnLoad(go);
            }
            return m_instance;
        }

        public static void SendNewbieStep(GameRecordEnum step)
        {
            Debug.Log("----------------------SendNewbieStep--->" + step);
            getInstance().SendRealStep(step);
        }

        /// <summary>
        /// 发送新手步骤
        /// </summary>
        public static void SendNewbieStep(int step)
        {
            Debug.Log("----------------------SendNewbieStep--->" + step);
            getInstance().SendRealStep(step);
        }

        public static void SendNewbieTaskStep(int taskId)
        {

        }
        void SendRealStep(GameRecordEnum step)
        {
            int userId = Global.m_iUserId;
            int recordId = (int)step;
            string key = "BY_GameRecord_" + userId;
            // PlayerPrefs returns 0 for a missing key, so any positive step is recorded for a user
            // seen for the first time.
            int lastRecordId = PlayerPrefs.GetInt(key);
            // Steps only move forward: with 5 stored, step 3 is dropped and step 7 is saved and
            // queued.
            if (recordId > lastRecordId)
            {
                PlayerPrefs.SetInt(key, recordId);
                PlayerPrefs.Save();
                // One user id serves the whole queue, so CheckSendData sends every queued step
                // with the id from the latest accepted call.
                m_iUserId = userId;
                m_iRecordId = recordId;
                needUpdateData.Add(recordId);
            }
        }

        void SendRealStep(int step)
        {
            int userId = Global.m_iUserId;
            int recordId = step;
            string key = "BY_GameRecord_" + userId;
            int lastRecordId = PlayerPrefs.GetInt(key);
            if (recordId > lastRecordId)
            {
                PlayerPrefs.SetInt(key, recordId);
                PlayerPrefs.Save();
                m_iUserId = userId;
                m_iRecordId = recordId;
                needUpdateData.Add(recordId);
            }
        }

        public int[] m_lastFishMainId = new int[3];
        public bool[] m_lastRefreshIndex = new bool[3];
        public Dictionary<int, Dictionary<int, int>> m_lockFishChangeLog = new Dictionary<int, Dictionary<int, int>>();
		private void Start()
        {
            //请求地址
            requestUrl = Happy_BuYu.GlobalVO.BY_CenterServerManage.GetWebMainUrl() + "/data/pcGameRecord.do";
            // Steps queued before Start wait until the URL is set here; the first check runs 0.5 s
            // after Start.
            InvokeRepeating("CheckSendData", 0.5f, 0.5f);
            // One slot per entry of the three-element lock-fish arrays; the array exists only
            // after Start has run.
            m_lockFishChangeCoroutines = new Coroutine[3];
        }

        public void SendRecord(int iUserId, int iRecordId)
        {
        }

        void CheckSendData()
        {
            if (needUpdateData.Count <= 0)
                return;
            // Only one request is in flight at a time: while it is unfinished, the queue waits for
            // a later tick.
            if (www != null && !www.isDone)
                return;
            // For a queue of [3, 7], one tick sends recordId=3, and once that request completes a
            // later tick sends 7; the response is not read.
            string url = requestUrl + "?userId=" + m_iUserId.ToString() + "&recordId=" + needUpdateData[0].ToString();
            if (www != null) www.Dispose();
            www = new WWW(url);
            needUpdateData.RemoveAt(0);
        }

        public void SetLevel(int iLevel)
        {
            m_iLevel = iLevel;
        }
        public void SetExp(int iExp)
        {
            m_iExp = iExp;
        }

        private Coroutine[] m_lockFishChangeCoroutines;
        private IEnumerator HandleValueChange(int index)
        {
            yield return new WaitForSeconds(2f);
            RecordPlayerSwitchTarget_Add(index);
            // Clearing the slot after the call marks that no delayed change is pending for this
            // index.
            m_lockFishChangeCoroutines[index] = null;
        }

        public void RecordPlayerSwitchTarget_Add(int index)
        {
        }
    }
}
