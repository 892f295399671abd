/*
 * Runs a QR-code login panel. ShowPanel requests QR details from the main web address and
 * downloads the code image into the UITexture. It then polls the returned status address once a
 * second. When the status text contains wx_errcode=405, the code it carries is split and sent as a
 * PC login. A 300-second Invoke repeats the whole fetch with a new image, stopping the old polling
 * first. Closing the panel cancels both the timer and the polling.
 */
using System;
using System.Net.Sockets;
using New.PBMessage;
using Happy_Game;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using Happy_BuYu.Common;
using Happy_BuYu.Lobby;
using New.PokerUtil;
using Happy_BuYu.GlobalVO;
using UnityEngine.Networking;
using UnityEngine;
using Happy_BuYu.UITool;
using Common.Util;
using Newtonsoft.Json;

namespace Happy_BuYu.Login
{
    public class BY_WeiXinLoginPanel : BY_SingletonPanel<BY_WeiXinLoginPanel>
    {
        public UIPanel thisPanel;
        public UISprite btnClose;
        private QrcodeImgInfo imgInfo;
        public UITexture image;
        /// <summary>
        /// Newtonsoft fills this from the reply JSON by matching member names; uuidUrl is the
        /// status address that GetCode polls.
        /// </summary>
        private class QrcodeImgInfo
        {
            public string uuidUrl;
            public string qrcodeUrl;
        }
        private class WxUserInfo
        {
            public string openid;
            public string nickname;
            public string headimgurl;
            public string unionid;
        }

        public static void InitPanelInfo()
        {
            s_panelInfo = new BY_SingletonPanelInfo(BY_PanelInfoType.CenterAnchor, "Login/prefab/BY_WeiXinLoginPanel");
        }

        public override void InitBase()
        {
            base.InitBase();
            thisPanel = transform.GetComponent<UIPanel>();
            this.gameObject.SetActive(false);
            image = thisPanel.transform.Find("root/image").GetComponent<UITexture>();
        }

        /// <summary>
        /// CancelInvoke runs first so that repeated calls do not stack refresh timers.
        /// </summary>
        public void ShowPanel()
        {
            this.gameObject.SetActive(true);
            StartCoroutine(GetQrcodeImg());
            MonoSingleton<ApiUtil>.GetInstance().SendEventTrack();
            this.CancelInvoke();
            this.Invoke("RefreshImage", 300);
        }

        /// <summary>
        /// StopAllCoroutines ends the running GetCode loop, so only the new image's status is
        /// polled. The call to Invoke at the end repeats this every 300 seconds.
        /// </summary>
        public void RefreshImage()
        {
            this.CancelInvoke();
            this.StopAllCoroutines();
            StartCoroutine(GetQrcodeImg());
            this.Invoke("RefreshImage", 300);
        }

        IEnumerator GetQrcodeImg()
        {
            string url = BY_CenterServerManage.GetWebMainUrl() + "/weixin/GetWxQrcodeInfo.do";
            UnityWebRequest uwr = UnityWebRequest.Get(url);
            //发送请求
            yield return uwr.SendWebRequest();

            // When this request fails no polling starts, and the panel waits for the next refresh.
            if (uwr.isHttpError || uwr.isNetworkError)
            {
                Debug.Log(uwr.error);
                uwr.Dispose();
                yield break;
            }
            string str = uwr.downloadHandler.text;
            uwr.Dispose();
            imgInfo = JsonConvert.DeserializeObject<QrcodeImgInfo>(str);

            UnityWebRequest qrcodeUwr = UnityWebRequest.Get(imgInfo.qrcodeUrl);
            yield return qrcodeUwr.SendWebRequest();
            if (qrcodeUwr.isHttpError || qrcodeUwr.isNetworkError)
            {
                Debug.Log(qrcodeUwr.error);
            }
            else
            {
                byte[] backBytes = qrcodeUwr.downloadHandler.data;
                // The 512x512 size is only a starting size; LoadImage resizes the texture to match
                // the downloaded image.
                Texture2D tex = new Texture2D(512, 512);
                tex.LoadImage(backBytes);
                // The previous code's image is destroyed, so refreshes don't pile up textures.
                if (image.mainTexture != null) Destroy(image.mainTexture);
                image.mainTexture = tex;
            }
            qrcodeUwr.Dispose();
            // Polling starts even when the image download failed.
            StartCoroutine(GetCode(imgInfo.uuidUrl));
        }

        IEnumerator GetCode(string uuidUrl)
        {
            UnityWebRequest uwr = UnityWebRequest.Get(uuidUrl);
            yield return uwr.SendWebRequest();
            if (uwr.isHttpError || uwr.isNetworkError)
            {
                Debug.LogError(uwr.error);
                uwr.Dispose();
                yield break;
            }
            string statusText = uwr.downloadHandler.text;
            uwr.Dispose();
            // A 403 status keeps polling, and only 405 leads to a login. Any other reply text also
            // retries after one second.
            if (statusText.Contains("wx_errcode=403"))
            {
                //扫描成功，需要取消确认
                Debug.Log("扫描成功");
            }
            else if (statusText.Contains("wx_errcode=405"))
            {
                // The 9 skips the length of wx_code='. For text ending in wx_code='ABC'; the code
                // is ABC, taken up to the last quote.
                int codeStart = statusText.IndexOf("wx_code='") + 9;
                string code = statusText.Substring(codeStart, statusText.LastIndexOf("'") - codeStart);
                WeiXinLogin(code);
                yield break;
            }
            // The realtime wait ignores Time.timeScale. Each round starts a new coroutine, which
            // StopAllCoroutines can end.
            yield return new WaitForSecondsRealtime(1);
            StartCoroutine(GetCode(uuidUrl));
        }

        IEnumerator WxLogin(string code)
        {
            string url = BY_CenterServerManage.GetWebMainUrl() + "/weixin/WxLogin.do?code=" + code;
            UnityWebRequest uwr = UnityWebRequest.Get(url);
            //发送请求
            yield return uwr.SendWebRequest();

            if (uwr.isHttpError || uwr.isNetworkError)
            {
                Debug.Log(uwr.error);
                yield break;
            }
            string str = uwr.downloadHandler.text;
            var user = JsonConvert.DeserializeObject<WxUserInfo>(str);
        }

        protected override void OnClick(GameObject go)
        {
            if (go == btnClose.gameObject)
            {
                ClosePanel();
            }
        }

        /// <summary>
        /// Cancelling the refresh timer and the coroutines keeps any later login from firing after
        /// the panel closes.
        /// </summary>
        private void ClosePanel()
        {
            this.CancelInvoke();
            this.StopAllCoroutines();
            this.gameObject.SetActive(false);
        }

        IEnumerator SendSmsCode(string phoneNum)
        {
            int param = 259;
            string url = BY_CenterServerManage.GetWebMainUrl() + "/userinfo/getPhoneSmsCode.do?tel=" + phoneNum + "&param=" + param;
            Debug.Log(url);
            WWW www = new WWW(url);

            while (!www.isDone)
            {
                yield return 0;
            }

            if (www.error != null)
            {
                BY_AlertPanel.GetInstance().Display(www.error);
                yield break;
            }
            string str = www.text;
            if (!str.StartsWith("ok"))
            {
                BY_AlertPanel.GetInstance().Display(str);
            }
        }

        /// <summary>
        /// The code must hold at least 18 characters, because Substring throws on shorter ones. The
        /// first 18 characters and the rest go to SendPcLogin as separate arguments, with login
        /// type 5. Global keeps both the whole code and the rest.
        /// </summary>
        private void WeiXinLogin(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                BY_AlertPanel.GetInstance().Display("登陆失败：code为空");
                return;
            }
            string code20 = code.Substring(0, 18);
            string codeOther = code.Substring(18);
            Global.loginwxCode20 = code;
            Global.loginwxCodeOther = codeOther;
            Global.m_loginType = 5;
            BY_LbHttpMsgReq.SendPcLogin(Global.m_loginType, 0, "", codeOther, "", code20);
            this.gameObject.SetActive(false);
        }
    }
}
