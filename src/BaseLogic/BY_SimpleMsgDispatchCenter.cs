/*
 * Sends HTTP messages and hands their replies to the registered login commands. Init stores the
 * packers, cipher and addresses and registers the dispatcher under its key. Commands are added
 * next, and StartAction must enable sending before SendMsg does anything. SendMsg packs the body,
 * wraps it with the current user id and token, encrypts it and appends the result to the URL of a
 * GET request that runs as a coroutine. The reply is decrypted, unpacked into its message type and
 * body, and offered to every command, and each command picks the types it handles.
 */
using System.Collections;
using System.Collections.Generic;
using Happy_BuYu;
using Happy_BuYu.Login;
using Lobby.Net;
using New.PokerCommon.Net.HttpImpl;
using New.PokerCommon.Util;
using UnityEngine;
using UnityEngine.Networking;

namespace BaseLogic
{
    public class DispatcherInitInfo
    {
        public enum DispathcerType
        {
            HTTP,
        }

        public DispathcerType m_type;
        public string m_dispatcherKey;
        public string m_strURL;
        public string m_strBakURL;
        public BY_HttpAesDecMd5 m_aesDec;
        public HttpLogicDataPackDefault m_logicDataPack;
        public HttpDataPackDefault m_httpDataPack;
    }

    /// <summary>
    /// HTTP消息分发：消息打包加密后以 hex= 发往服务器，失败时改用备用地址；
    /// 回应在帧循环中解包，按消息类型交给各命令处理。
    /// </summary>
    public class BY_SimpleMsgDispatchCenter : MonoBehaviour
    {
        private DispatcherInitInfo m_info;
        private List<BY_LoginCommand> m_commands = new List<BY_LoginCommand>();
        private bool m_bStart;

        public void Init(DispatcherInitInfo info)
        {
            m_info = info;
            DispatcherUtil.AddDispatcher(info.m_dispatcherKey, this);
        }

        public void AddCommand(BY_LoginCommand command)
        {
            m_commands.Add(command);
        }

        /// <summary>
        /// 开始收发；bLink 时通知各命令已连接（HTTP 无需建立连接）
        /// </summary>
        public void StartAction(bool bStart, bool bLink)
        {
            // While this is false, SendMsg logs each message and drops it rather than queueing it.
            m_bStart = bStart;
            if (bLink)
            {
                for (int i = 0; i < m_commands.Count; i++)
                {
                    m_commands[i].OnLink();
                }
            }
        }

        public void SendMsg(int msgType, object msg)
        {
            if (!m_bStart)
            {
                Debug.LogError("消息分发未开始，丢弃消息 " + msgType);
                return;
            }
            // The id and token are copied from Global on every send, so messages sent after a
            // login carry the new account.
            m_info.m_logicDataPack.m_iUserId = Global.m_iUserId;
            m_info.m_logicDataPack.m_szToken = Global.m_szUserToken;
            string text = m_info.m_logicDataPack.Pack(msgType, m_info.m_httpDataPack.Pack(msg));
            StartCoroutine(Request(msgType, m_info.m_aesDec.Encrypt(text)));
        }

        private IEnumerator Request(int msgType, string hex)
        {
            UnityWebRequest request = UnityWebRequest.Get(m_info.m_strURL + hex);
            yield return request.SendWebRequest();
            // The backup URL is tried once, only after the main request fails and only if one is
            // set; the error of that second request then decides the outcome.
            if (request.error != null && !string.IsNullOrEmpty(m_info.m_strBakURL))
            {
                Debug.LogWarning("http消息 " + msgType + " 失败(" + request.error + ")，改用备用地址");
                request = UnityWebRequest.Get(m_info.m_strBakURL + hex);
                yield return request.SendWebRequest();
            }
            if (request.error != null)
            {
                Debug.LogError("http消息 " + msgType + " 失败: " + request.error);
                yield break;
            }
            OnResponse(request.downloadHandler.text);
        }

        private void OnResponse(string hex)
        {
            string text = m_info.m_aesDec.Decrypt(hex);
            // A null result means the reply failed its check, so no command sees it.
            if (text == null)
            {
                Debug.LogError("http回应校验失败，丢弃");
                return;
            }
            int msgType, userId;
            string token;
            string body = m_info.m_logicDataPack.UnPack(text, out msgType, out userId, out token);
            // Every command gets every reply, and each command routes by message type inside its
            // own OnMsg.
            for (int i = 0; i < m_commands.Count; i++)
            {
                m_commands[i].OnMsg(msgType, body, m_info.m_httpDataPack);
            }
        }

        private void OnDestroy()
        {
            DispatcherUtil.RemoveDispatcher(this);
        }
    }
}
