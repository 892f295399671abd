/*
 * Phone-number login with an SMS code. ShowPanel may prefill the last used number. The code button
 * validates the number, starts a countdown that locks the button, and requests a code over HTTP in
 * a coroutine. The login button validates the number and the code, stores them in Global with
 * login type 3, and calls SendPcLogin. A switch button, shown only when ChannelUntil.iIsPhoneLogin
 * is 1, changes to the account login panel.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using Happy_BuYu.Common;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.Lobby;
using Happy_BuYu.ModuleMgr;
using Happy_BuYu.UITool;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Happy_BuYu.Login
{
    public class BY_PhoneLoginPanel : BY_SingletonPanel<BY_PhoneLoginPanel>
    {
        public UIPanel thisPanel;

        public UISprite btnClose;
        public UIInput phoneNum_input;
        public UIInput verificationCode_input;
        public UISprite loginBtn;
        public UISprite verificationCodeBtn;
        public UILabel cutDownLab;
        public UILabel codeLab;
        public UILabel titleLabel;
        /// <summary>
        /// Seconds left on the SMS countdown; SetTimeLab decrements it once per second.
        /// </summary>
        private int leftTime;

        public UISprite switchBtn;
        public static void InitPanelInfo()
        {
            s_panelInfo = new BY_SingletonPanelInfo(
                BY_PanelInfoType.CenterAnchor,
                "Login/prefab/BY_PhoneLoginPanel"
            );
        }

        public override void InitBase()
        {
            base.InitBase();
            thisPanel = this.transform.GetComponent<UIPanel>();
            codeLab = verificationCodeBtn.transform.Find("Label").GetComponent<UILabel>();

            cutDownLab.gameObject.SetActive(false);

            switchBtn.gameObject.SetActive(ChannelUntil.iIsPhoneLogin == 1);

            this.gameObject.SetActive(false);
        }
        #region public

        public void ShowPanel()
        {
            // The saved number is prefilled only when it is non-empty and
            // ChannelUntil.iIsShowPhone is 1; notify: true makes the input fire its change
            // notifications as if the number were typed.
            string lastTel = MyPlayerPrefs.GetString("BY_LastLoginPhoneNum", "");
            if (lastTel != "" && ChannelUntil.iIsShowPhone == 1)
            {
                phoneNum_input.Set(lastTel, notify: true);
            }

            this.gameObject.SetActive(true);

            //上报接口
            ApiUtil.GetInstance().SendEventTrack();
        }
        #endregion


        protected override void OnClick(GameObject go)
        {
            if (go == loginBtn.gameObject)
            {
                ConfirmFun();
            }
            else if (go == verificationCodeBtn.gameObject)
            {
                // While the countdown label is visible, a code was requested recently, so taps are
                // ignored until CacelTime hides the label.
                if (!cutDownLab.gameObject.activeSelf)
                {
                    GetSmsCode();
                }
            }
            else if (go == btnClose.gameObject)
            {
                ClosePanel();
            }
            else if (go == switchBtn.gameObject)
            {
                ClosePanel();
                BY_AccountLoginPanel.GetInstance().ShowPanel();
            }
        }

        private void ClosePanel()
        {
            this.gameObject.SetActive(false);
            phoneNum_input.value = "";
            verificationCode_input.value = "";
        }

        #region 短信验证码倒计时
        // 获取短信验证码
        private void GetSmsCode()
        {
            if (!CheckPhone())
            {
                return;
            }

            // The countdown starts before the request, so the button stays locked for the full
            // period even when the request then fails.
            Countdown();
            StartCoroutine(SendSmsCode(phoneNum_input.value));
        }
        // 设置倒计时
        void Countdown()
        {
            leftTime = 180;
            verificationCodeBtn.spriteName = "btn_hui_xiao";
            cutDownLab.gameObject.SetActive(true);
            codeLab.gameObject.SetActive(false);

            // Cancelling first stops a second Countdown from stacking two repeating timers that
            // would tick twice per second.
            CancelInvoke("SetTimeLab");
            // With zero delay, the first tick runs at once and 180 becomes 179; the 180th call,
            // about 179 seconds later, reaches 0 and stops the timer.
            InvokeRepeating("SetTimeLab", 0, 1);
        }

        IEnumerator SendSmsCode(String phoneNum)
        {
            int param = 259;

            String url = BY_CenterServerManage.GetWebMainUrl()
                       + "/userinfo/getPhoneSmsCode.do?tel="
                       + Uri.EscapeDataString(phoneNum)
                       + "&param="
                       + param;

            Debug.Log(url);

            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return 0;
            }

            // A transport error or a reply not starting with "ok" is shown in an alert; a success
            // needs no further step here.
            if (www.error != null)
            {
                BY_AlertPanel.GetInstance().Display(www.error);
                www.Dispose();
            }
            else
            {
                string tmpStr = www.text;
                www.Dispose();
                if (!tmpStr.StartsWith("ok"))
                {
                    BY_AlertPanel.GetInstance().Display(tmpStr);
                    yield break;
                }
            }
        }

        private void SetTimeLab()
        {
            leftTime -= 1;
            cutDownLab.text = "剩余" + leftTime + "s";
            if (leftTime == 0)
            {
                CacelTime();
            }
        }

        private void CacelTime()
        {
            verificationCodeBtn.spriteName = "btn_lan_xiao";
            cutDownLab.gameObject.SetActive(false);
            codeLab.gameObject.SetActive(true);
            CancelInvoke("SetTimeLab");
        }
        #endregion

        #region 监听函数

        //确定按钮绑定函数
        private void ConfirmFun()
        {
            PhoneLogin();
        }

        //=========================辅助方法==========================

        bool CheckPhone()
        {
            // Accepts exactly 11 digits, starting with 1 followed by a digit from 3 to 9. For
            // example, "13812345678" passes, while "12812345678" and "1381234567" fail.
            string regexStr = "^(1[3456789][0123456789]\\d{8})$";
            Regex reg = new Regex(regexStr);
            if (!reg.IsMatch(phoneNum_input.value))
            {
                BY_AlertPanel.GetInstance().Display("手机号格式错误");
                return false;
            }
            return true;
        }
        #endregion

        #region 新号码登陆

        void PhoneLogin()
        {
            if (!CheckPhone())
            {
                return;
            }

            string checkRes = BY_RegexHelper.CheckSmsCode(verificationCode_input.value);
            if (!string.IsNullOrEmpty(checkRes))
            {
                BY_AlertPanel.GetInstance().Display(checkRes);
                return;
            }

            string tel = phoneNum_input.value;
            string smsCode = verificationCode_input.value;

            // Login type 3 is stored in Global and passed as the first argument, with 0 as the
            // user ID, unlike the bind flow, which passes a parsed ID.
            Global.m_loginType = 3;
            Global.loginPhoneNumber = tel;
            Global.smscode = smsCode;
            BY_LbHttpMsgReq.SendPcLogin(Global.m_loginType, 0, tel, "", smsCode, "");

            // The panel is hidden without ClosePanel, so the typed number and code stay in the
            // inputs.
            this.gameObject.SetActive(false);
        }

        #endregion
    }
}
