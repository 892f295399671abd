/*
 * Drives the in-lobby change-password form: old password, new password twice, phone number and SMS
 * code. The code button checks the phone format, starts a 60-second countdown and sends an SMS
 * request with a GET. Confirm validates each field in turn and posts a form to /safety/forgetp.do.
 * On an ok reply it shows an alert whose callbacks close the panel. Countdown, SetTimeLab and
 * CacelTime share leftTime and one InvokeRepeating schedule, which CancelInvoke stops.
 */
using System;
using System.Collections;
using UnityEngine;
using Happy_BuYu.Common;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.UITool;


namespace Happy_BuYu.Lobby
{
    public class BY_LbChangePassWordPanel : BY_SingletonPanel<BY_LbChangePassWordPanel>
    {
        public UIButton confirm_btn;
        public UIButton alert_cancel_btn;
        public UIButton alert_code_btn;
        public UIInput old_password_input;
        public UIInput new_password_input;
        public UIInput re_password_input;
        public UIInput phone_number_input;
        public UIInput verfication_code_input;
        public UILabel code_lab;

        /// <summary>
        /// Seconds left before another SMS code can be requested. Countdown sets it to 60 and each
        /// SetTimeLab tick lowers it by one.
        /// </summary>
        private int leftTime;

        public static void InitPanelInfo()
        {
            // Stores this panel's anchor name and prefab path in the static s_panelInfo field,
            // which is inherited because it is assigned without a qualifier.
            s_panelInfo = new BY_SingletonPanelInfo("CenterAnchor", "Login/prefab/BY_LbChangePassWordPanel");
        }

        public void ShowPanel()
        {
            gameObject.SetActive(true);
        }

        public void ClosePanel()
        {
            gameObject.SetActive(false);
            // Clearing after hiding means a reopened panel starts with empty inputs. The countdown
            // and its label are left as they are.
            Clear();
        }

        public void Clear()
        {
            old_password_input.value = "";
            new_password_input.value = "";
            re_password_input.value = "";
            phone_number_input.value = "";
            verfication_code_input.value = "";
        }
        protected override void OnClick(GameObject go)
        {
            // Base handling runs first. Then the clicked object is compared by reference with the
            // three buttons, and any other object falls through untouched.
            base.OnClick(go);
            if (go == confirm_btn.gameObject)
            {
                Confirm();
            }
            else if (go == alert_code_btn.gameObject)
            {
                GetSmsCode();
            }
            else if (go == alert_cancel_btn.gameObject)
            {
                ClosePanel();
            }
        }

        private void GetSmsCode()
        {
            string phoneNum = phone_number_input.value;
            // BY_RegexHelper checks return an error message, and null or empty means the input
            // passed. Every check in this panel relies on that convention.
            string str = BY_RegexHelper.CheckPhoneNumber(phoneNum);
            if (!string.IsNullOrEmpty(str))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();
                panel.Display(str);
                return;
            }

            // The countdown starts before the request is sent, so it runs the full 60 seconds even
            // when the request later fails.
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
            // Polls once per frame until the GET completes. If the panel's GameObject is
            // deactivated in the meantime, Unity stops the coroutine and no result is shown.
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

            // A body starting with ok counts as success and shows nothing. Any other body is shown
            // to the player as the message.
            if (!content.StartsWith("ok"))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(content);
            }
        }
        private void Countdown()
        {
            leftTime = 60;
            // The disabled button blocks new requests until CacelTime enables it again.
            alert_code_btn.isEnabled = false;
            code_lab.gameObject.SetActive(true);
            // Cancelling first keeps only one repeating schedule alive. Both calls look up
            // SetTimeLab by its name string, so renaming that method silently stops the countdown.
            CancelInvoke("SetTimeLab");
            // With zero delay the first tick runs at once, so the label shows 59s immediately.
            InvokeRepeating("SetTimeLab", 0, 1f);
        }
        private void SetTimeLab()
        {
            leftTime--;
            code_lab.text = "剩余" + leftTime + "s";
            // Trace: the ticks show 59, 58 … 1. On the 60th tick leftTime reaches 0, the label
            // briefly reads 0s, and CacelTime replaces it with the code caption and stops the
            // ticks.
            if (leftTime == 0)
            {
                CacelTime();
            }
        }
        private void CacelTime()
        {
            alert_code_btn.isEnabled = true;
            code_lab.text = "验证码";
            CancelInvoke("SetTimeLab");
        }
        #region 发送修改
        private void Confirm()
        {
            // CheckInput has already shown its own alert on failure, so returning is enough.
            if (!CheckInput())
            {
                return;
            }

            string url = BY_CenterServerManage.GetWebMainUrl() + "/safety/forgetp.do";

            StartCoroutine(ConfirmCoroutine(url));
        }

        private WWWForm CreateConfirmForm()
        {
            WWWForm form = new WWWForm();
            // The account name comes from Global.m_agentName, not from any input on this panel.
            form.AddField("agentName", Global.m_agentName);
            form.AddField("orginPassword", old_password_input.value);
            form.AddField("password", new_password_input.value);
            form.AddField("confirmPassword", re_password_input.value);
            form.AddField("phone", phone_number_input.value);
            form.AddField("messageCode", verfication_code_input.value);
            return form;
        }

        private bool CheckInput()
        {
            // Checks run in field order and stop at the first failure, so the player sees one
            // message at a time.
            if (string.IsNullOrEmpty(old_password_input.value))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display("请输入旧密码");

                return false;
            }

            string str = BY_RegexHelper.CheckJalberoPassword(new_password_input.value);

            if (!string.IsNullOrEmpty(str))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();

                panel.Display(str);

                return false;
            }

            // The comparison is ordinal, so the confirmation must match the new password exactly,
            // including case and spaces.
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

            Debug.Log("content:" + content);

            if (content.StartsWith("ok"))
            {
                var panel = BY_SingletonPanel<BY_AlertPanel>.GetInstance();
                // Both callbacks close this panel through its singleton instance. Whichever one
                // the alert invokes, the panel hides and its inputs are cleared.
                panel.Display("成功修改登录密码", null, () =>
                {
                    BY_SingletonPanel<BY_LbChangePassWordPanel>.GetInstance().ClosePanel();
                }, false, null, 10, () =>
                {
                    BY_SingletonPanel<BY_LbChangePassWordPanel>.GetInstance().ClosePanel();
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
