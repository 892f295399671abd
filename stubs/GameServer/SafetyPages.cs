// Stand-in for the game web server's password pages, which the password panels post their forms
// to: /safety/forgetp.do (a logged-in player changes the password with the old one) and
// /safety/resetPassWord.do (a lost password is reset with real name and ID number). Both check
// the fields against the account store and the SMS code last sent to the account's phone, change
// the password and answer "ok", or answer the message to show.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class SafetyPages
    {
        public static void Map(WebApplication app, Server server)
        {
            AccountStore store = server.Accounts;
            app.MapPost("/safety/forgetp.do", async (HttpRequest request) =>
            {
                IFormCollection form = await request.ReadFormAsync();
                Account account = store.FindByAccount(form["agentName"]);
                if (account == null) return Results.Text("账号不存在");
                if (account.pwd != form["orginPassword"]) return Results.Text("原密码错误");
                return Change(store, account, form);
            });
            app.MapPost("/safety/resetPassWord.do", async (HttpRequest request) =>
            {
                IFormCollection form = await request.ReadFormAsync();
                Account account = store.FindByAccount(form["agentName"]);
                if (account == null) return Results.Text("账号不存在");
                if (account.realName == "" || account.realName != form["realName"] || account.idCard != form["identityCard"]) return Results.Text("姓名或身份证号与账号不符");
                return Change(store, account, form);
            });
        }

        private static IResult Change(AccountStore store, Account account, IFormCollection form)
        {
            string pwd = form["password"];
            if (string.IsNullOrEmpty(pwd) || pwd != form["confirmPassword"]) return Results.Text("两次设置的密码不一致");
            if (account.phone == "" || account.phone != form["phone"]) return Results.Text("手机号不是该账号绑定的手机号");
            if (!store.CheckSmsCode(account.phone, form["messageCode"])) return Results.Text("验证码错误");
            store.ChangePassword(account.userId, pwd);
            Console.WriteLine("password of " + account.account + " changed");
            return Results.Text("ok");
        }
    }
}
