/*
 * Handles the login scene's replies as one of the dispatcher's commands. OnLink tells BY_LoginMain
 * the dispatcher is ready. OnMsg frees the waiting slot of each reply and unpacks the four types
 * it knows into their reply classes. A login reply either finishes the login, stores the id and
 * token and remembers the last login type, or it opens the account selection, phone binding or
 * real-name panel, or it shows the error and reopens the panel of that login type. Picture code,
 * registration and identity replies update their own panels. m_bSelectAccount links an account
 * selection to the login reply that follows it.
 */
using System.Collections.Generic;
using Happy_BuYu.Common;
using Happy_BuYu.Lobby;
using New.PokerCommon.Net.HttpImpl;
using New.PokerCommon.NetMsgDef;
using UnityEngine;

namespace Happy_BuYu.Login
{
    /// <summary>
    /// 登录场景的消息命令：连接完成后通知 BY_LoginMain，处理登录、图片验证码、注册和实名认证的回应
    /// </summary>
    public class BY_LoginCommand
    {
        public class UserInfoDef
        {
            public int userId;
            public string nickName;
            public string agentName;
            public int isSkipGuid;
        }

        private BY_LoginMain m_main;
        private bool m_bSelectAccount;      // 已打开账号选择界面，下一次手机登录是选择的结果

        public BY_LoginCommand(BY_LoginMain main)
        {
            m_main = main;
        }

        public void OnLink()
        {
            m_main.OnLogicCommandLink();
        }

        public void OnMsg(int msgType, string body, HttpDataPackDefault dataPack)
        {
            // 每个回应都空出该消息类型的等待位置
            BY_LbHttpMsgReq.GetMsgRes(msgType);
            // Other message types are ignored once their slot is freed.
            switch (msgType)
            {
                case 117:
                    OnPcLoginRes(dataPack.UnPack<PcLoginResDef>(body));
                    break;
                case BY_LbMsgType.GET_PICTURE_VERIFICATION_CODE:
                    OnPictureVerificationCodeRes(dataPack.UnPack<GetPictureVerificationCodeResDef>(body));
                    break;
                case BY_LbMsgType.REG_WITH_DETAIL_NEW:
                    OnResWithDetailRes(dataPack.UnPack<ResWithDetalResDef>(body));
                    break;
                case BY_LbMsgType.HANDLE_FILL_ACCOUNT_LONG:
                    OnAccountLonginRes(dataPack.UnPack<AccountLonginResDef>(body));
                    break;
            }
        }

        private void OnPcLoginRes(PcLoginResDef res)
        {
            // Read and then cleared, so only the first login reply after a selection counts as
            // selected; a new selection sets the flag again below.
            bool bSelected = m_bSelectAccount;
            m_bSelectAccount = false;
            switch (res.result)
            {
                case PcLoginResDef.RESULT_OK:
                    OnLoginSuccess(res, bSelected);
                    break;
                case PcLoginResDef.RESULT_SELECT_ACCOUNT:
                    // 微信扫码登录选择账号后以类型6登录
                    if (Global.m_loginType == 5)
                    {
                        Global.m_loginType = 6;
                    }
                    m_bSelectAccount = true;
                    BY_AccountSelectPanel.GetInstance().ShowPanel(res.userList);
                    break;
                case PcLoginResDef.RESULT_BIND_ACCOUNT:
                    BY_LoginBindAccountPanel.GetInstance().ShowPanel(res.tel, Global.smscode);
                    break;
                case PcLoginResDef.RESULT_REAL_NAME:
                    // 实名认证消息要带上这个账号
                    Global.m_iUserId = res.userId;
                    Global.m_szUserToken = res.token;
                    BY_LoginRealNameRegistPanel.GetInstance().ShowPanel();
                    break;
                default:
                    BY_AlertPanel.GetInstance().Display(res.msg);
                    ShowLoginPanel(res.loginType);
                    break;
            }
        }

        private void OnLoginSuccess(PcLoginResDef res, bool bSelected)
        {
            Global.m_iUserId = res.userId;
            Global.m_szUserToken = res.token;
            Global.m_agentName = res.agentName;
            if (res.loginType == 1)
            {
                // Account logins store 1 and phone logins (types 0 and 3) store 2 as the last
                // login type; other types leave it unchanged.
                PlayerPrefs.SetInt("BY_LastLoginType", 1);
                BY_AccountLoginPanel.GetInstance().RecordMemoryState();
            }
            else if (res.loginType == 0 || res.loginType == 3)
            {
                PlayerPrefs.SetInt("BY_LastLoginType", 2);
                MyPlayerPrefs.SetString("BY_LastLoginPhoneNum", res.tel);
                BY_FirstLoginPanel.GetInstance().UpdateUserIdByPhone(res.tel, res.userId);
            }
            // Only a selected login of type 3 or 6 tells the selection panel that it has finished.
            if (bSelected && (res.loginType == 3 || res.loginType == 6))
            {
                BY_AccountSelectPanel.GetInstance().OnHandlePCLogin();
            }
            Debug.Log("登录成功 userId:" + res.userId);
            // The login callback runs before the first login panel closes.
            BY_FirstLoginPanel.GetInstance().ExecuteLoginCallBack();
            BY_FirstLoginPanel.GetInstance().ClosePanel();
        }

        /// <summary>
        /// 登录失败后重新打开该登录方式的界面
        /// </summary>
        private void ShowLoginPanel(int loginType)
        {
            // Types 1, 0 or 3, and 5 or 6 reopen BY_AccountLoginPanel, BY_PhoneLoginPanel and
            // BY_WeiXinLoginPanel; any other type reopens nothing.
            if (loginType == 1)
            {
                BY_AccountLoginPanel.GetInstance().ShowPanel();
            }
            else if (loginType == 0 || loginType == 3)
            {
                BY_PhoneLoginPanel.GetInstance().ShowPanel();
            }
            else if (loginType == 5 || loginType == 6)
            {
                BY_WeiXinLoginPanel.GetInstance().ShowPanel();
            }
        }

        private void OnPictureVerificationCodeRes(GetPictureVerificationCodeResDef res)
        {
            PicVerificationCode code = BY_CreateAccountPanel.serverPicVerificationCode;
            // The shared code object of the create-account panel is filled even when the result is
            // an error.
            code.sessionId = res.sessionId;
            code.iImgWidth = res.width;
            code.iImgHeight = res.height;
            code.bytes = res.bytes;
            // The getting flag is cleared whatever the result, and then a nonzero result shows the
            // server's message.
            code.bGettingServerCode = false;
            if (res.result != 0)
            {
                BY_AlertPanel.GetInstance().Display(res.msg);
            }
        }

        private void OnResWithDetailRes(ResWithDetalResDef res)
        {
            // A nonzero result only shows the message and leaves the create-account panel open.
            if (res.result != 0)
            {
                BY_AlertPanel.GetInstance().Display(res.msg);
                return;
            }
            BY_CreateAccountPanel.GetInstance().ClosePanel();
            // On success the new account name is recorded before the account login panel opens.
            BY_AccountLoginPanel.GetInstance().RecordNewCreateAccount(res.agentName);
            BY_AccountLoginPanel.GetInstance().ShowPanel();
        }

        private void OnAccountLonginRes(AccountLonginResDef res)
        {
            if (res.result != 0)
            {
                BY_AlertPanel.GetInstance().Display(res.msg);
                return;
            }
            // Request type 0 closes the real-name panel and type 2 hides the identity award panel;
            // other types change nothing.
            if (res.reqType == 0)
            {
                BY_LoginRealNameRegistPanel.GetInstance().ClosePanel();
            }
            else if (res.reqType == 2)
            {
                BY_LoginIdentityAwardPanel.GetInstance().Hide();
            }
        }
    }
}
