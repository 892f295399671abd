/*
 * Reports an event to the web server with a GET that carries the agent and user ids; the request
 * is started and its reply is never read.
 */
using Common.Util;
using Happy_BuYu.GlobalVO;
using UnityEngine.Networking;

namespace Happy_BuYu
{
    public class ApiUtil : MonoSingleton<ApiUtil>
    {
        /// <summary>
        /// 埋点: 把事件报给web服务器, 不等回应
        /// </summary>
        public void SendEventTrack()
        {
            string url = BY_CenterServerManage.GetWebMainUrl() + "/data/eventTrack.do?agentId=" + Global.agentId + "&userId=" + Global.m_iUserId;
            UnityWebRequest.Get(url).SendWebRequest();
        }
    }
}
