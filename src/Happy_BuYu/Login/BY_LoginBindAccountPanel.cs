/*
 * Binds an account ID and password to a phone number already verified by SMS, then logs in as the
 * bound user. ShowPanel receives the phone number and SMS code and keeps them in fields. The login
 * button validates the two inputs, builds a GET request carrying all four values, and starts a
 * coroutine that polls it. A reply starting with "ok" is split into user fields and triggers
 * SendPcLogin with the returned user ID. A transport error or any other reply hides the panel and
 * shows the text in an alert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Happy_BuYu.Common;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.Lobby;
using Happy_BuYu.UITool;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Happy_BuYu.Login
{
    public class BY_LoginBindAccountPanel : BY_SingletonPanel<BY_LoginBindAccountPanel>
    {
        public UISprite btnClose;
        public UISprite loginBtn;//登陆按钮
        public UIInput accountId_input;
        public UIInput password_input;
        /// <summary>
        /// The phone number and SMS code from ShowPanel are sent again with the bind request and
        /// with the follow-up login.
        /// </summary>
        private string nowTel;
        private string smsCode;
        private string userId;
        private string userName;
        private string vipType;
        private string rank;

        public static void InitPanelInfo()
        {
            s_panelInfo = new BY_SingletonPanelInfo(
                BY_PanelInfoType.CenterAnchor,
                "Login/prefab/BY_LoginBindAccountPanel"
            );
        }

        public override void InitBase()
        {
            base.InitBase();
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// InitData must run first because it clears nowTel and smsCode, which are then set from
        /// the arguments.
        /// </summary>
        public void ShowPanel(string tel, string code)
        {
            InitData();

            nowTel = tel;
            smsCode = code;
            this.gameObject.SetActive(true);
        }

        public void InitData()
        {
            nowTel = "";
            smsCode = "";

            accountId_input.value = "";
            password_input.value = "";
            userId = "";
            userName = "";
            vipType = "";
        }

        public void ClosePanel()
        {
            this.gameObject.SetActive(false);
        }

        private void SendBindAccountReq()
        {
            string account = accountId_input.value;
            string password = password_input.value;

            // Each check returns an empty or null string for a valid value and a message
            // otherwise; the first failure is shown and stops the request.
            string checkRes = BY_RegexHelper.CheckAccountID(account);
            if (!string.IsNullOrEmpty(checkRes))
            {
                BY_AlertPanel.GetInstance().Display(checkRes);
                return;
            }

            checkRes = BY_RegexHelper.CheckJalberoPassword(password);
            if (!string.IsNullOrEmpty(checkRes))
            {
                BY_AlertPanel.GetInstance().Display(checkRes);
                return;
            }

            // Every query value is escaped, so characters such as '&' or '=' in a password cannot
            // split the query string.
            string encodedPwd = Uri.EscapeDataString(password);
            String url = BY_CenterServerManage.GetWebMainUrl()
                       + "/userinfo/pwBindUserInfo.do?tel=" + Uri.EscapeDataString(nowTel)
                       + "&smsCode=" + Uri.EscapeDataString(smsCode)
                       + "&bindUserId=" + Uri.EscapeDataString(account)
                       + "&pwd=" + encodedPwd;

            // The password is the last parameter, so cutting encodedPwd.Length characters off the
            // end removes exactly its value before logging.
            Debug.Log("LoginBindAccount:" + url.Substring(0, url.Length - encodedPwd.Length) + "***");

            StartCoroutine(SelfWWWInfullUrl(url));
        }

        IEnumerator SelfWWWInfullUrl(string url)
        {
            WWW www = new WWW(url);
            // Yields one frame at a time until the download completes.
            while (!www.isDone)
            {
                yield return 0;
            }

            if (www.error != null)
            {
                this.gameObject.SetActive(false);
                BY_AlertPanel.GetInstance().Display(www.error);
                www.Dispose();
            }
            else
            {
                string tmpStr = www.text;
                www.Dispose();
                if (!tmpStr.StartsWith("ok"))
                {
                    this.gameObject.SetActive(false);
                    BY_AlertPanel.GetInstance().Display(tmpStr);
                    yield break;
                }

                // Every separator is '_' and the shape is "ok_userId_name_vip_rank"; the name may
                // hold '_' itself, so it is all that lies between the user ID and the last two fields.
                String[] strArray = tmpStr.Split('_');
                // For example, "ok_1001_a_b_3_7" splits into six parts, so the name joins parts 2
                // and 3 as "a_b", the VIP level is "3" and the rank is "7". At least four parts
                // are needed; with exactly four, the name is empty.
                userId = strArray[1];
                userName = String.Join("_", strArray, 2, strArray.Length - 4);
                vipType = strArray[strArray.Length - 2];
                rank = strArray[strArray.Length - 1];

                AccountInfo mAccountInfo = new AccountInfo();
                mAccountInfo.userId = userId;
                mAccountInfo.nickName = userName;
                // userId, vipType and rank must be decimal integers, because int.Parse throws
                // otherwise.
                mAccountInfo.vipLv = int.Parse(vipType);
                mAccountInfo.rank = int.Parse(rank);

                // Login type 0 is stored globally to match the first argument of SendPcLogin,
                // which gets the bound user ID together with the original phone number and SMS
                // code.
                Global.m_loginType = 0;
                BY_LbHttpMsgReq.SendPcLogin(0, int.Parse(userId), nowTel, "", smsCode, "");

                this.gameObject.SetActive(false);
            }
        }

        protected override void OnClick(GameObject go)
        {
            if (go == btnClose.gameObject)
            {
                this.gameObject.SetActive(false);
            }
            else if (go == loginBtn.gameObject)
            {
                SendBindAccountReq();
            }
        }
    }
}
