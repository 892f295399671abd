// Stand-in for the game server's message endpoint (…/data/handleMsg.do?hex=…, and the same under
// /bak/ as the back-up address): decodes with the client's own pack classes, answers login (117),
// picture code (119), registration (121) and real name (514) from the account store, and every
// other message type with an empty success reply.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lobby.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using New.PokerCommon.Net.HttpImpl;
using New.PokerCommon.NetMsgDef;
using Happy_BuYu.Login;

namespace GameServer
{
    public static class MessageEndpoint
    {
        public static void Map(WebApplication app, Server server)
        {
            AccountStore store = server.Accounts;
            app.MapGet("/data/handleMsg.do", (HttpContext ctx) => Handle(ctx, server, store));
            app.MapGet("/bak/data/handleMsg.do", (HttpContext ctx) => Handle(ctx, server, store));
        }

        private static IResult Handle(HttpContext ctx, Server server, AccountStore store)
        {
            // The key is read from the settings when the first message comes, not at start-up.
            BY_HttpAesDecMd5 aes = new BY_HttpAesDecMd5();
            string hex = ctx.Request.Query["hex"];
            string text = hex == null ? null : aes.Decrypt(hex);
            if (text == null) return Results.BadRequest("bad message");
            HttpLogicDataPackDefault logic = new HttpLogicDataPackDefault(0, "");
            HttpDataPackDefault data = new HttpDataPackDefault();
            string body = logic.UnPack(text, out int msgType, out int userId, out string token);
            Console.WriteLine("message " + msgType + " from user " + userId + ": " + body);
            object reply;
            switch (msgType)
            {
                case 117: reply = Login(store, data.UnPack<PcLoginReqDef>(body)); break;
                case 119: reply = PictureCode(store, server); break;
                case 121: reply = Register(store, data.UnPack<ResWithDetalReqDef>(body)); break;
                case 514: reply = RealName(store, userId, token, data.UnPack<AccountLonginReqDef>(body)); break;
                default: reply = new object(); break;
            }
            return Results.Text(aes.Encrypt(logic.Pack(msgType, data.Pack(reply))));
        }

        private static PcLoginResDef Fail(PcLoginReqDef req, string msg)
        {
            return new PcLoginResDef { result = -1, msg = msg, loginType = req.loginType, tel = req.tel };
        }

        private static PcLoginResDef Login(AccountStore store, PcLoginReqDef req)
        {
            Account account;
            if (req.loginType == 1)
            {
                account = store.FindByAccount(req.agentName);
                if (account == null || account.pwd != req.pwd) return Fail(req, "账号或密码错误");
            }
            else if (req.loginType == 0 || req.loginType == 3 || req.loginType == 5 || req.loginType == 6)
            {
                // 微信扫码（5，选择账号后 6）：code 分两段（agentName 前 18 位，pwd 其余），其微信用户的账号即所确认手机号的账号
                bool weixin = req.loginType >= 5;
                string tel = weixin ? LoginPages.PhoneOfCode(req.agentName + req.pwd) : req.tel;
                if (weixin ? tel == null : !store.CheckSmsCode(req.tel, req.smsCode)) return Fail(req, weixin ? "微信授权已失效" : "验证码错误");
                var onPhone = store.FindByPhone(tel);
                if (weixin && onPhone.Count == 0) return Fail(req, "该微信没有绑定账号");
                if (req.userId != 0)
                {
                    account = onPhone.FirstOrDefault(a => a.userId == req.userId);
                    if (account == null) return Fail(req, "该手机号没有这个账号");
                }
                else if (onPhone.Count == 0)
                {
                    return new PcLoginResDef { result = PcLoginResDef.RESULT_BIND_ACCOUNT, loginType = req.loginType, tel = req.tel };
                }
                else if (onPhone.Count > 1)
                {
                    return new PcLoginResDef
                    {
                        result = PcLoginResDef.RESULT_SELECT_ACCOUNT, loginType = req.loginType, tel = req.tel,
                        userList = onPhone.Select(a => new BY_LoginCommand.UserInfoDef { userId = a.userId, nickName = a.nickName, agentName = a.account, isSkipGuid = a.isSkipGuid }).ToList(),
                    };
                }
                else account = onPhone[0];
            }
            else return Fail(req, "不支持的登录方式");

            PcLoginResDef res = new PcLoginResDef
            {
                loginType = req.loginType, userId = account.userId, token = store.IssueToken(account.userId), agentName = account.account, tel = req.tel,
            };
            if (string.IsNullOrEmpty(account.realName)) res.result = PcLoginResDef.RESULT_REAL_NAME;
            return res;
        }

        private static GetPictureVerificationCodeResDef PictureCode(AccountStore store, Server server)
        {
            byte[] png = File.ReadAllBytes(Path.Combine(server.DataPath, "accounts", "picture_code.png"));
            UnityEngine.Texture2D image = new UnityEngine.Texture2D(0, 0);
            image.LoadImage(png);
            return new GetPictureVerificationCodeResDef
            {
                sessionId = store.IssuePictureCode(),
                width = image.width,
                height = image.height,
                bytes = png,
            };
        }

        private static ResWithDetalResDef Register(AccountStore store, ResWithDetalReqDef req)
        {
            if (string.IsNullOrEmpty(req.agentNickName) || string.IsNullOrEmpty(req.pwd)) return new ResWithDetalResDef { result = -1, msg = "账号和密码不能为空" };
            if (store.FindByAccount(req.agentNickName) != null) return new ResWithDetalResDef { result = -1, msg = "账号已存在" };
            if (!store.CheckPictureCode(req.sessionId, req.code)) return new ResWithDetalResDef { result = -1, msg = "验证码错误" };
            Account account = new Account { account = req.agentNickName, pwd = req.pwd, nickName = req.agentNickName, realName = req.realName ?? "", idCard = req.idCard ?? "" };
            return new ResWithDetalResDef { userId = store.Add(account), agentName = account.account };
        }

        private static AccountLonginResDef RealName(AccountStore store, int userId, string token, AccountLonginReqDef req)
        {
            Account account = store.FindById(userId);
            if (account == null || !store.CheckToken(userId, token)) return new AccountLonginResDef { result = -1, msg = "请先登录", reqType = req.reqType };
            if (req.reqType == 1)
            {
                // 补齐账户信息: the fields that are given
                if (!string.IsNullOrEmpty(req.account)) account.account = req.account;
                if (!string.IsNullOrEmpty(req.pwd)) account.pwd = req.pwd;
                if (!string.IsNullOrEmpty(req.nickName)) account.nickName = req.nickName;
                if (!string.IsNullOrEmpty(req.phone)) account.phone = req.phone;
                if (!string.IsNullOrEmpty(req.realName)) account.realName = req.realName;
                if (!string.IsNullOrEmpty(req.idCard)) account.idCard = req.idCard;
            }
            else
            {
                if (string.IsNullOrEmpty(req.realName)) return new AccountLonginResDef { result = -1, msg = "请填写真实姓名", reqType = req.reqType };
                if (req.idCard == null || !Regex.IsMatch(req.idCard, "^\\d{17}[\\dXx]$")) return new AccountLonginResDef { result = -1, msg = "身份证号码错误", reqType = req.reqType };
                account.realName = req.realName;
                account.idCard = req.idCard;
            }
            store.Update(account);
            return new AccountLonginResDef { reqType = req.reqType };
        }
    }
}
