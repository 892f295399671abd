// Stand-in for the web pages of the login panels: the SMS code (getPhoneSmsCode.do, the code is
// printed on the console instead of sent), binding a phone to an account (pwBindUserInfo.do), the
// test registration (testRegister.do), and the WeChat sign-in service (/weixin/...): a blank
// placeholder QR image and a poll that answers wx_errcode 408 (waiting), 403 (scanned) or 405
// with a new code once the scan is confirmed through the address printed on the console. The
// WeChat user is named by a phone when the scan is confirmed; that phone's accounts are its
// accounts (MessageEndpoint looks the code up with PhoneOfCode).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class LoginPages
    {
        private class Qrcode
        {
            public bool scanned;
            public string code;
        }

        private static readonly object s_lock = new object();
        private static readonly Dictionary<string, Qrcode> s_qrcodes = new Dictionary<string, Qrcode>();
        private static readonly Dictionary<string, string> s_codePhones = new Dictionary<string, string>();

        public static void Map(WebApplication app, Server server)
        {
            AccountStore store = server.Accounts;
            app.MapGet("/userinfo/getPhoneSmsCode.do", (string tel) =>
            {
                if (tel == null || !Regex.IsMatch(tel, "^1[3-9][0-9]{9}$")) return Results.Text("请输入正确的手机号");
                store.IssueSmsCode(tel);
                return Results.Text("ok");
            });
            app.MapGet("/userinfo/pwBindUserInfo.do", (string tel, string smsCode, string bindUserId, string pwd) =>
                Results.Text(Bind(store, tel, smsCode, bindUserId, pwd)));
            app.MapGet("/userinfo/testRegister.do", () => Results.Text("userid:" + store.Add(new Account { nickName = "测试用户" })));

            app.MapGet("/weixin/GetWxQrcodeInfo.do", (HttpRequest request) =>
            {
                string uuid = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
                lock (s_lock) s_qrcodes[uuid] = new Qrcode();
                string host = request.Scheme + "://" + request.Host;
                Console.WriteLine("WeChat QR " + uuid + ": to scan it open " + host + "/weixin/scan.do?uuid=" + uuid + " , to confirm the scan as the WeChat user of a phone add &tel=<phone>");
                return Results.Json(new { uuidUrl = host + "/weixin/poll.do?uuid=" + uuid, qrcodeUrl = host + "/weixin/qrcode.png?uuid=" + uuid });
            });
            app.MapGet("/weixin/qrcode.png", () => Results.File(File.ReadAllBytes(Path.Combine(server.DataPath, "weixin", "qrcode.png")), "image/png"));
            app.MapGet("/weixin/poll.do", (string uuid) =>
            {
                int errcode = 402;
                string code = "";
                lock (s_lock)
                {
                    if (uuid != null && s_qrcodes.TryGetValue(uuid, out Qrcode qr))
                    {
                        errcode = qr.code != null ? 405 : qr.scanned ? 403 : 408;
                        code = qr.code ?? "";
                        if (qr.code != null) s_qrcodes.Remove(uuid);
                    }
                }
                return Results.Text("window.wx_errcode=" + errcode + ";window.wx_code='" + code + "';");
            });
            // 扫码（403）；带 tel 时确认，下一次轮询答 405 和新的 code
            app.MapGet("/weixin/scan.do", (string uuid, string tel) =>
            {
                lock (s_lock)
                {
                    if (uuid == null || !s_qrcodes.TryGetValue(uuid, out Qrcode qr)) return Results.Text("二维码已失效");
                    qr.scanned = true;
                    if (string.IsNullOrEmpty(tel)) return Results.Text("scanned");
                    qr.code = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                    s_codePhones[qr.code] = tel;
                    return Results.Text("confirmed");
                }
            });
        }

        /// <summary>The phone of the WeChat user a confirmed scan gave the code to; null for an unknown code.</summary>
        public static string PhoneOfCode(string code)
        {
            lock (s_lock) return code != null && s_codePhones.TryGetValue(code, out string tel) ? tel : null;
        }

        /// <summary>Binds the phone to the account: "ok_userId_name_vip_rank", else the message to show.</summary>
        private static string Bind(AccountStore store, string tel, string smsCode, string bindUserId, string pwd)
        {
            if (!store.CheckSmsCode(tel, smsCode)) return "验证码错误";
            Account account = int.TryParse(bindUserId, out int userId) ? store.FindById(userId) : null;
            if (account == null) return "账号不存在";
            if (account.pwd != pwd) return "密码错误";
            if (!string.IsNullOrEmpty(account.phone)) return "该账号已绑定手机";
            account.phone = tel;
            store.Update(account);
            // 这里没有 VIP 等级和排名，都是 0
            return "ok_" + account.userId + "_" + account.nickName + "_0_0";
        }
    }
}
