/*
 * Runs a registration form whose picture verification code is fetched through a static shared
 * record. ShowPanel clears the inputs, shows the panel and requests a code, and a coroutine polls
 * the record's busy flag each frame until it is false, then loads the received bytes into the
 * on-screen texture. Confirm, by button or the Return key, checks the fields in a fixed order and
 * sends the registration with the stored session id. Cancel hides the panel and fires the close
 * callback at most once, and clicking the picture requests a new code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Happy_BuYu.Common;
using UnityEngine;

namespace Happy_BuYu.Login
{

    /// <summary>
    /// RefreshCode reads sessionId, the size and the bytes only after bGettingServerCode has been
    /// set back to false, so these fields must be filled before the flag is cleared.
    /// </summary>
    public class PicVerificationCode
    {
        public bool bGettingServerCode = false;
        public string sessionId = "";
        public int iImgWidth = 0;
        public int iImgHeight = 0;
        public byte[] bytes = null;
    }

    public class BY_CreateAccountPanel : Happy_BuYu.UITool.BY_SingletonPanel<BY_CreateAccountPanel>
    {
        public UIInput account_input;
        public UIInput password1_input;
        public UIInput password2_input;
        public UIInput name_input;
        public UIInput idnumber_input;
        public UIInput verification_input;
        public UISprite alert_confirm_btn;
        private GameObject alert_cancel_btn;

        public UITexture verification_code;
        private int iPicCodeWidth;
        private int iPicCodeHeight;

        /// <summary>
        /// Being static, this record outlives any single show of the panel, so a request still
        /// pending blocks new ones even after the panel is reopened.
        /// </summary>
        public static PicVerificationCode serverPicVerificationCode = new PicVerificationCode();

        private Action m_closeCallBack;

        public static void InitPanelInfo()
        {
            s_panelInfo = new Happy_BuYu.UITool.BY_SingletonPanelInfo("CenterAnchor", "Login/prefab/BY_CreateAccountPanel");
        }

        public override void InitBase()
        {
            base.InitBase();
            // The widget's designed size is saved before any picture loads, and RefreshCode
            // restores it after each new texture so the picture always fills the same area.
            iPicCodeWidth = verification_code.width;
            iPicCodeHeight = verification_code.height;
            name_input.characterLimit = 30;
            alert_cancel_btn = transform.Find("root/alert_cancel_btn").gameObject;
            AddClick(alert_cancel_btn);
            AddClick(verification_code.gameObject);
            // The panel stays hidden until ShowPanel activates it.
            gameObject.SetActive(false);
        }

        void Update()
        {
            // Return is checked every frame the panel is active and acts exactly like a click on
            // the confirm button.
            if (Input.GetKeyDown(KeyCode.Return))
            {
                OnClick(alert_confirm_btn.gameObject);
            }
        }

        public void ShowPanel(Action closeCallBack = null)
        {
            // Any earlier callback is replaced, and the old field values are wiped before the
            // panel becomes visible.
            m_closeCallBack = closeCallBack;
            Clear();
            gameObject.SetActive(true);
            OnGetVerificationCode();
            global::Common.Util.MonoSingleton<ApiUtil>.GetInstance().SendEventTrack();
        }

        void Clear()
        {
            account_input.value = "";
            password1_input.value = "";
            password2_input.value = "";
            name_input.value = "";
            idnumber_input.value = "";
            verification_input.value = "";
        }

        public void ClosePanel()
        {
            gameObject.SetActive(false);
        }

        void OnGetVerificationCode()
        {
            // While a request is pending, further shows or clicks neither send again nor start a
            // second coroutine.
            if (!serverPicVerificationCode.bGettingServerCode)
            {
                serverPicVerificationCode.bGettingServerCode = true;
                Lobby.BY_LbHttpMsgReq.SendGetPictureVerificationCodeReq();
                StartCoroutine(RefreshCode());
            }
        }

        IEnumerator RefreshCode()
        {
            while (serverPicVerificationCode.bGettingServerCode)
            {
                yield return null;
            }
            try
            {
                // LoadImage resizes the texture to the decoded image, so the width and height
                // given here are only starting values.
                Texture2D texture = new Texture2D(serverPicVerificationCode.iImgWidth, serverPicVerificationCode.iImgHeight);
                texture.LoadImage(serverPicVerificationCode.bytes);
                verification_code.gameObject.SetActive(true);
                // The previous picture is destroyed, so refreshes don't pile up textures.
                if (verification_code.mainTexture != null) Destroy(verification_code.mainTexture);
                verification_code.mainTexture = texture;
                verification_code.width = iPicCodeWidth;
                verification_code.height = iPicCodeHeight;
            }
            catch (Exception e)
            {
                // If loading fails, the picture is hidden and the exception is logged.
                verification_code.gameObject.SetActive(false);
                Debug.LogException(e);
            }
        }

        void SendRegistReq()
        {
            string account = account_input.value;
            string password1 = password1_input.value;
            string password2 = password2_input.value;
            string name = name_input.value;
            string idnumber = idnumber_input.value;
            string verification = verification_input.value;
            string ret = "";
            // The checks run in order and stop at the first failure, and each helper returns empty
            // text for valid input. For example, valid passwords with a bad ID number show only
            // the ID message.
            ret = BY_RegexHelper.CheckJalberoAccount(account);
            if (!string.IsNullOrEmpty(ret))
            {
                BY_AlertPanel.GetInstance().Display(ret,null,null,false,null,10);
                return;
            }
            ret = BY_RegexHelper.CheckJalberoPassword(password1);
            if (!string.IsNullOrEmpty(ret))
            {
                BY_AlertPanel.GetInstance().Display(ret, null, null, false, null, 10);
                return;
            }
            // A password equal to the account is rejected. Both password fields are then cleared
            // and the account is kept.
            if (password1 == account)
            {
                account_input.value = account;
                password1_input.value = null;
                password2_input.value = null;
                BY_AlertPanel.GetInstance().Display("账号密码不能相同，请重新设置密码！", null, null, false, null, 10);
                return;
            }
            if (password1 != password2)
            {
                BY_AlertPanel.GetInstance().Display("两次设置的密码不一致", null, null, false, null, 10);
                return;
            }
            ret = BY_RegexHelper.CheckName(name);
            if (!string.IsNullOrEmpty(ret))
            {
                BY_AlertPanel.GetInstance().Display(ret, null, null, false, null, 10);
                return;
            }
            ret = BY_RegexHelper.CheckIDNumber(idnumber);
            if (!string.IsNullOrEmpty(ret))
            {
                BY_AlertPanel.GetInstance().Display(ret, null, null, false, null, 10);
                return;
            }
            ret = BY_RegexHelper.CheckSmsCode(verification);
            if (!string.IsNullOrEmpty(ret))
            {
                BY_AlertPanel.GetInstance().Display(ret, null, null, false, null, 10);
                return;
            }
   
            Debug.Log(serverPicVerificationCode.sessionId);
            // The session id from the picture request is sent with the typed code, and an empty
            // string fills the fifth argument.
            Lobby.BY_LbHttpMsgReq.SendResWithDetail(account, password1, name, idnumber, "", serverPicVerificationCode.sessionId, verification);
        }

        protected override void OnClick(GameObject go)
        {
            if (go == alert_cancel_btn)
            {
                gameObject.SetActive(false);
                m_closeCallBack?.Invoke();
                // Clearing the callback after the call stops a second cancel from firing it again
                // until ShowPanel sets a new one.
                m_closeCallBack = null;
            }
            else if (go == alert_confirm_btn.gameObject)
            {
                SendRegistReq();
            }
            else if (go == verification_code.gameObject)
            {
                OnGetVerificationCode();
            }
        }
    }
}
