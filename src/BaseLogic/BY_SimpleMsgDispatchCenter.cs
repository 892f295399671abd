using Happy_BuYu.Login;
using Lobby.Net;
using New.PokerCommon.Net.HttpImpl;
using UnityEngine;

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
        public HttpLogicDataPackDefault m_logicDataBale;
        public HttpDataPackDefault m_httpDataPack;
    }

    public class BY_SimpleMsgDispatchCenter : MonoBehaviour
    {
        public void Init(DispatcherInitInfo info)
        {
        }

        public void AddCommand(BY_LoginCommand command)
        {
        }

        public void StartAction(bool a, bool b)
        {
        }
    }
}
