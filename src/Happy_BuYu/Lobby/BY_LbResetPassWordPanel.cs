/*
 * Drives the password reset form: account, real name, ID number, new password twice, phone and SMS
 * code. The code control sends an SMS request with a GET and starts a 60-second countdown that
 * swaps its sprite and labels. Confirm validates each field in turn and posts the form to
 * /safety/resetPassWord.do. On an ok reply it clears the stored password for that account on the
 * account login panel, if one exists, and shows an alert whose callbacks close this panel.
 * ShowPanel's optional callback runs only when cancel is clicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Happy_BuYu.Common;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.Login;
using Happy_BuYu.UITool;
using UnityEngine;

namespace Happy_BuYu.Lobby
{
    public class BY_LbResetPassWordPanel : BY_SingletonPanel<BY_LbResetPassWordPanel>
    {
        public UIButton confirm_btn;
        public UIButton alert_cancel_btn;
        /// <summary>
        /// This is a sprite, not a UIButton, so it has no disabled state. OnClick instead ignores
        /// clicks while cutDownLab is showing.
        /// </summary>
        public UISprite alert_code_btn;
        public UIInput account_input;
        public UIInput realName_input;
        public UIInput idCard_input;
        public UIInput new_password_input;
        public UIInput re_password_input;
        public UIInput phone_number_input;
        public UIInput verfication_code_input;
        public UILabel cutDownLab;
        /// <summary>
        /// InitBase replaces this with the Label child of alert_code_btn, so any value set in the
        /// inspector is overwritten.
        /// </summary>
        public UILabel codeLab;
        
        private int leftTime;
        
        /// <summary>
        /// Set by ShowPanel, then run once and dropped when cancel is clicked. The success path
        /// closes the panel without running it.
        /// </summary>
        private Action m_closeCallBack;

        public static void InitPanelInfo()
        {
            s_panelInfo = new BY_SingletonPanelInfo("CenterAnchor", "Login/prefab/BY_LbResetPassWordPanel");
        }

        public override void InitBase()
        {
            base.InitBase();
            
            // The code control needs a direct child named Label. Otherwise Find returns null and
            // this line throws.
            codeLab = alert_code_btn.transform.Find("Label").GetComponent<UILabel>();
            cutDownLab.gameObject.SetActive(false);
            
            // The panel starts hidden; ShowPanel makes it visible.
            gameObject.SetActive(false);
        }

        public void ShowPanel(Action closeCallBack=null)
        {
            m_closeCallBack = closeCallBack;
            gameObject.SetActive(true);
        }

        public void ClosePanel()
        {
            gameObject.SetActive(false);
            Clear();
        }

        public void Clear()
        {
            account_input.value = "";
            realName_input.value = "";
            idCard_input.value = "";
            new_password_input.value = "";
            re_password_input.value = "";
            phone_number_input.value = "";
            verfication_code_input.value = "";
        }
        /// <summary>
        /// base.OnClick is not called here. Dispatch compares the clicked object by reference with
        /// the three controls.
        /// </summary>
        protected override void OnClick(GameObject go)
        {
            if (go == confirm_btn.gameObject)
            {
                Confirm();
            }
            else if (go == alert_code_btn.gameObject)
            {
                // cutDownLab is active only from Countdown until CacelTime, so clicks during the
                // countdown are ignored.
                if (!cutDownLab.gameObject.activeSelf)
                {
                    GetSmsCode();
                }
            }
            else if (go == alert_cancel_btn.gameObject)
            {
                ClosePanel();
                // The callback is cleared after one call, so a later cancel without a fresh
                // ShowPanel runs nothing.
                m_closeCallBack?.Invoke();
                m_closeCallBack = null;
            }
        }

        private void GetSmsCode()
        {
            string phoneNum = phone_number_input.value;

            // Only emptiness is checked here. The phone format is checked by CheckInput before
            // confirm, so any non-empty text starts the countdown and the request.
            if (string.IsNullOrEmpty(phone_number_input.value))
            {
                BY_SingletonPanel<BY_AlertPanel>.GetInstance().Display("请输入手机号!");
                
                return;
            }
           
            Countdown();

            StartCoroutine(SendSmsCode(phoneNum));
        }
        
        IEnumerator SendSmsCode(string phoneNum)
        {
            int param = 252;

            string url = BY_CenterServerManage.GetWebMainUrl() +
                         "/userinfo/getPhoneSmsCode.do?tel=" + phoneNum + "&param=" + param;

            Debug.Log(url);
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                // Waits one frame per loop until the GET completes.
                yield return 0;
            }

            if (www.error != null)
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(www.error);

                yield break;
            }

            string content = www.text;
            // Any body not starting with ok is shown as the message; success is silent.
            if (!content.StartsWith("ok"))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(content);
            }
        }

        
        private void Countdown()
        {
            leftTime = 60;
            // The sprite swap is the only visual sign of the countdown, and CacelTime swaps it
            // back. Both sprite names must exist for the control.
            alert_code_btn.spriteName = "btn_hui_xiao";
            codeLab.gameObject.SetActive(false);
            cutDownLab.gameObject.SetActive(true);
            CancelInvoke("SetTimeLab");
            // Zero delay shows 59s at once. SetTimeLab is found by its name string, so a rename
            // silently breaks the countdown.
            InvokeRepeating("SetTimeLab", 0, 1f);
        }
        private void SetTimeLab()
        {
            leftTime--;
            cutDownLab.text = "剩余" + leftTime + "s";
            // After 60 ticks leftTime reaches 0. CacelTime then hides cutDownLab, which lets
            // OnClick accept the next code request.
            if (leftTime == 0)
            {
                CacelTime();
            }
        }
        private void CacelTime()
        {
            alert_code_btn.spriteName = "btn_lan_xiao";
            cutDownLab.gameObject.SetActive(false);
            codeLab.gameObject.SetActive(true);
            CancelInvoke("SetTimeLab");
        }
        #region 发送修改
        private void Confirm()
        {
            if (!CheckInput())
            {
                return;
            }

            string url = BY_CenterServerManage.GetWebMainUrl() + "/safety/resetPassWord.do";

            StartCoroutine(ConfirmCoroutine(url));
        }

        private WWWForm CreateConfirmForm()
        {
            WWWForm form = new WWWForm();
            // agentName is the typed account here, whereas the change panel takes it from
            // Global.m_agentName.
            form.AddField("agentName", account_input.value);
            form.AddField("realName", realName_input.value);
            form.AddField("identityCard", idCard_input.value);
            form.AddField("password", new_password_input.value);
            form.AddField("confirmPassword", re_password_input.value);
            form.AddField("phone", phone_number_input.value);
            form.AddField("messageCode", verfication_code_input.value);
            return form;
        }

        private bool CheckInput()
        {
            // Order is account, real name, ID number, password, confirmation, phone, SMS code. The
            // first non-empty message from a BY_RegexHelper check is shown and the rest are
            // skipped.
            string str = BY_RegexHelper.CheckJalberoAccount(account_input.value);

            if (!string.IsNullOrEmpty(str))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(str);

                return false;
            }
            
            str = BY_RegexHelper.CheckName(realName_input.value);

            if (!string.IsNullOrEmpty(str))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(str);

                return false;
            }
            
            str = BY_RegexHelper.CheckIDNumber(idCard_input.value);

            if (!string.IsNullOrEmpty(str))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(str);

                return false;
            }
            
            str = BY_RegexHelper.CheckJalberoPassword(new_password_input.value);

            if (!string.IsNullOrEmpty(str))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(str);

                return false;
            }

            // The comparison is ordinal and case-sensitive, so the two passwords must match
            // exactly.
            if (!string.Equals(new_password_input.value, re_password_input.value))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display("两次设置的密码不一致");

                return false;
            }


            str = BY_RegexHelper.CheckPhoneNumber(phone_number_input.value);

            if (!string.IsNullOrEmpty(str))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(str);

                return false;
            }

            str = BY_RegexHelper.CheckSmsCode(verfication_code_input.value);

            if (!string.IsNullOrEmpty(str))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(str);

                return false;
            }

            return true;

        }

        IEnumerator ConfirmCoroutine(string url)
        {
            WWW www = new WWW(url, CreateConfirmForm());
            while (!www.isDone)
            {
                yield return 0;
            }

            if (www.error != null)
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(www.error);

                yield break;
            }

            string content = www.text;
            
            if (content.StartsWith("ok"))
            {
                // Read now, because the alert's callbacks later run ClosePanel, which empties
                // account_input.
                string agentName = account_input.value;
                
                // The guard keeps GetInstance from being called when no account login panel
                // instance exists.
                if (BY_SingletonPanel<BY_AccountLoginPanel>.CheckHaveInstance())
                {
                    BY_SingletonPanel<BY_AccountLoginPanel>.GetInstance().CleanPwdById(agentName);
                }
               
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();
                
                // Both callbacks close this panel and clear its inputs; m_closeCallBack is not run
                // on this path.
                panel.Display("成功重置登录密码", null, () =>
                {
                    ClosePanel();
                }, false, null, 10, () =>
                {
                    ClosePanel();
                });
            }
            else
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(content);
            }
        }
        #endregion
    }
}
