// Replies of the login scene's messages, read by BY_LoginCommand; the field names are the names on the wire.
using System.Collections.Generic;
using Happy_BuYu.Login;

namespace New.PokerCommon.NetMsgDef
{
    /// <summary>
    /// 117 登录回应
    /// </summary>
    public class PcLoginResDef
    {
        public const int RESULT_OK = 0;
        public const int RESULT_SELECT_ACCOUNT = 1;     // 手机号下有多个账号，userList 供选择
        public const int RESULT_BIND_ACCOUNT = 2;       // 手机号下没有账号，需绑定
        public const int RESULT_REAL_NAME = 3;          // 账号需实名认证

        public int result;          // 0 成功，负数为失败，msg 为原因
        public string msg;
        public int loginType;
        public int userId;
        public string token;
        public string agentName;
        public string tel;
        public List<BY_LoginCommand.UserInfoDef> userList;
    }

    /// <summary>
    /// 119 图片验证码回应
    /// </summary>
    public class GetPictureVerificationCodeResDef
    {
        public int result;
        public string msg;
        public string sessionId;
        public int width;
        public int height;
        public byte[] bytes;
    }

    /// <summary>
    /// 121 账号注册回应
    /// </summary>
    public class ResWithDetalResDef
    {
        public int result;
        public string msg;
        public int userId;
        public string agentName;
    }

    /// <summary>
    /// 514 实名认证/补齐账户回应
    /// </summary>
    public class AccountLonginResDef
    {
        public int result;
        public string msg;
        public int reqType;
    }
}
