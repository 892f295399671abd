// The password panels, change (a logged-in player) and reset (from account login's
// "forgot password"), against the server's SMS code and /safety/ pages.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Happy_BuYu;
using Happy_BuYu.Common;
using Happy_BuYu.Lobby;
using Happy_BuYu.Login;
using UnityEngine;
using Xunit;
using static Tests.World;

namespace Tests
{
    /// <summary>
    /// Tests the change-password and reset-password panels against the test server. Each test opens
    /// the login scene with prefs wiped, types into panel inputs by path, clicks buttons and reads
    /// the alert text. One ConsoleLog per test captures what the game and the server print. SmsCode
    /// and Sent read SMS codes back from it, and tests search it for the URLs asked. Local form
    /// checks are walked in order as triples, and server refusals are tried one wrong field at a
    /// time.
    /// </summary>
    public class PasswordPanelTests : IDisposable
    {
        const string CHANGE = "BY_LbChangePassWordPanel/";
        const string RESET = "BY_LbResetPassWordPanel/";
        const string ACCOUNT = "BY_AccountLoginPanel/root/info/";

        /// <summary>What the game and the server print (the URLs asked, the SMS codes sent).</summary>
        private readonly ConsoleLog m_log = new ConsoleLog();

        public void Dispose()
        {
            m_log.Dispose();
            // Sets the passwords changed or reset here back to abc123, so other tests can still
            // log in as player02 and player03.
            foreach (int userId in new[] { 100002, 100003 }) World.Server.Accounts.ChangePassword(userId, "abc123");
        }

        private string Log { get { return m_log.Text; } }

        /// <summary>The login scene with no stored prefs, the dispatcher running.</summary>
        static void Open()
        {
            // The load comes first, then Global.Init, then PlayerPrefs and the prefs file under
            // Global's folder are removed, and the slots cleared. The final frames let the scene
            // run with that empty state.
            World.Load("BY_Login_QQGame");
            Global.Init();
            PlayerPrefs.DeleteAll();
            string prefs = Path.Combine(Global.g_PlayerPrefsFolderPath, Global.g_PlayerPrefsFilePath);
            if (File.Exists(prefs)) File.Delete(prefs);
            BY_LbHttpMsgReq.ClearReqMsg();
            World.Run(0.1f);
        }

        /// <summary>How many codes were sent to the phone so far.</summary>
        int Sent(string phone) { return Regex.Matches(Log, "SMS to " + phone + ": ").Count; }

        /// <summary>Runs frames until the n-th code to the phone is printed, and returns it.</summary>
        string SmsCode(string phone, int n = 1)
        {
            World.RunUntil(() => Sent(phone) >= n, "the SMS code to " + phone);
            // Matches are in log order, so n = 2 returns the second code sent to that phone.
            return Regex.Matches(Log, "SMS to " + phone + ": (\\d+)")[n - 1].Groups[1].Value;
        }

        /// <summary>Types the inputs under the panel, pairs of name and text.</summary>
        static void Fill(string panel, params string[] pairs)
        {
            // Pairs are read as name then text; an odd-length list would index past its end.
            for (int i = 0; i < pairs.Length; i += 2) Type(panel + pairs[i], pairs[i + 1]);
        }

        [Fact]
        public void Change_CodeButtonCountsDownAndTheFormChangesThePasswordOfTheLoggedInAccount()
        {
            Open();
            BY_LbHttpMsgReq.SendPcLogin(1, 0, "", "abc123", "", "player02");
            World.RunUntil(() => !BY_LbHttpMsgReq.MsgTypeWhetherSendReq(117), "the login");
            Assert.Equal("player02", Global.m_agentName);
            BY_LbChangePassWordPanel panel = BY_LbChangePassWordPanel.GetInstance();
            panel.ShowPanel();

            // The code button refuses a wrong number; a right one asks for a code and is off for 59 s.
            Type(CHANGE + "phone_number_input", "1380000000");
            Click(CHANGE + "alert_code_btn");
            // A ten-digit number is refused locally, and the button stays enabled.
            Assert.Equal("手机号格式错误", TakeAlert());
            Assert.True(panel.alert_code_btn.isEnabled);
            Type(CHANGE + "phone_number_input", "13800000001");
            Click(CHANGE + "alert_code_btn");
            Assert.False(panel.alert_code_btn.isEnabled);
            World.Run(0.25f, 0.25f);
            // The countdown shows 59 after the first 0.25 s and 1 at 58.5 s.
            Assert.Equal("剩余59s", panel.code_lab.text);
            World.Run(58.25f, 0.25f);
            Assert.Equal("剩余1s", panel.code_lab.text);
            Assert.False(panel.alert_code_btn.isEnabled);
            World.Run(1f, 0.25f);
            // One more second re-enables the button and puts its label back.
            Assert.True(panel.alert_code_btn.isEnabled);
            Assert.Equal("验证码", panel.code_lab.text);
            string code = SmsCode("13800000001");
            // The code request goes to the server's SMS URL with the number and that param.
            Assert.Contains("/userinfo/getPhoneSmsCode.do?tel=13800000001&param=252", Log);

            // The form changes the password; the alert's button closes the panel, which clears it.
            Fill(CHANGE, "old_password_input", "abc123", "new_password_input", "newpass2", "re_password_input", "newpass2", "verfication_code_input", code);
            Click(CHANGE + "confirm_btn");
            Assert.Equal("成功修改登录密码", TakeAlert());
            Assert.Equal("newpass2", World.Server.Accounts.FindByAccount("player02").pwd);
            // The alert's button closes the panel, and closing clears old password, phone and
            // code.
            Assert.False(On(panel));
            Assert.Equal("", panel.old_password_input.value + panel.phone_number_input.value + panel.verfication_code_input.value);

            // Again, back to the old password: this time the alert's 10 s close the panel.
            panel.ShowPanel();
            // The code already sent is used again for the second change.
            Fill(CHANGE, "old_password_input", "newpass2", "new_password_input", "abc123", "re_password_input", "abc123", "phone_number_input", "13800000001", "verfication_code_input", code);
            Click(CHANGE + "confirm_btn");
            // The test waits for the alert and clicks nothing.
            World.RunUntil(() => On(BY_AlertPanel.GetInstance()), "the alert");
            Assert.Equal("abc123", World.Server.Accounts.FindByAccount("player02").pwd);
            World.Run(9.5f, 0.25f);
            Assert.True(On(panel));
            World.Run(1f, 0.25f);
            // The alert's own 10 s close the panel: still open at 9.5 s, closed by 10.5 s, with
            // the alert gone too.
            Assert.False(On(panel));
            Assert.False(On(BY_AlertPanel.GetInstance()));

            // Cancel closes and clears.
            panel.ShowPanel();
            Type(CHANGE + "old_password_input", "abc123");
            // Cancel closes the panel and clears what was typed.
            Click(CHANGE + "alert_cancel_btn");
            Assert.False(On(panel));
            Assert.Equal("", panel.old_password_input.value);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Reset_FromForgotPasswordResetsForgetsTheRememberedPasswordAndTheAccountLogsInWithTheNewOne()
        {
            Open();
            // The remembered entry and flag make the account panel fill in abc123.
            MyPlayerPrefs.SetString("RememberInfo", "player03,abc123|");
            MyPlayerPrefs.SetString("abc123", DateTime.Now.Ticks.ToString());
            MyPlayerPrefs.SetInt("RememberPwd", 1);
            // The instance is released so the next GetInstance makes a panel that reads these
            // prefs.
            BY_AccountLoginPanel.ReleaseInstance();
            BY_AccountLoginPanel account = BY_AccountLoginPanel.GetInstance();
            account.ShowPanel();
            Assert.Equal("abc123", account.pwd_input.value);

            // "Forgot password" opens the panel; cancel goes back to account login, only once.
            Click("fogetPwd");
            BY_LbResetPassWordPanel panel = BY_LbResetPassWordPanel.GetInstance();
            Assert.True(On(panel));
            Assert.False(On(account));
            // Cancel returns to account login when the reset panel was opened from it.
            Click(RESET + "alert_cancel_btn");
            Assert.False(On(panel));
            Assert.True(On(account));
            account.HidePanel();
            panel.ShowPanel();
            // When the panel was shown directly, cancel leaves account login closed.
            Click(RESET + "alert_cancel_btn");
            Assert.False(On(account));
            account.ShowPanel();
            Click("fogetPwd");
            World.Run(0.05f);
            Type(RESET + "account_input", "player03");
            World.Do("key Tab");
            World.Run(0.05f);
            // Tab from the account input moves the focus to the real-name input.
            Assert.Same(panel.realName_input, UIInput.selection);

            // The code button needs a number, then shows the countdown on the grey sprite, deaf to clicks.
            Click(RESET + "alert_code_btn");
            // With no number typed, the code button only shows an alert.
            Assert.Equal("请输入手机号!", TakeAlert());
            Type(RESET + "phone_number_input", "13800000002");
            Click(RESET + "alert_code_btn");
            Assert.Equal("btn_hui_xiao", panel.alert_code_btn.spriteName);
            Assert.True(On(panel.cutDownLab) && !On(panel.codeLab));
            World.Run(0.25f, 0.25f);
            Assert.Equal("剩余59s", panel.cutDownLab.text);
            // A click during the countdown sends nothing, so only one code reaches the phone.
            Click(RESET + "alert_code_btn");
            World.Run(59f, 0.25f);
            string code = SmsCode("13800000002");
            Assert.Equal(1, Sent("13800000002"));
            Assert.Equal("btn_lan_xiao", panel.alert_code_btn.spriteName);
            Assert.True(!On(panel.cutDownLab) && On(panel.codeLab));

            // The reset changes the password and clears the remembered one; the panel closes alone.
            Fill(RESET, "account_input", "player03", "realName_input", "王五", "idCard_input", "110105199003070037",
                "new_password_input", "newpass3", "re_password_input", "newpass3", "verfication_code_input", code);
            Click(RESET + "confirm_btn");
            Assert.Equal("成功重置登录密码", TakeAlert());
            Assert.Equal("newpass3", World.Server.Accounts.FindByAccount("player03").pwd);
            // The remembered entry keeps the account and drops the password.
            Assert.Equal("player03,|", MyPlayerPrefs.GetString("RememberInfo", ""));
            Assert.False(On(panel));
            Assert.False(On(account));

            // The account logs in with the new password.
            account.ShowPanel();
            // The reopened account panel shows the account with an empty password.
            Assert.Equal(("player03", ""), (account.account_input.value, account.pwd_input.value));
            Type(ACCOUNT + "pwd_input", "newpass3");
            Click(ACCOUNT + "loginBtn");
            World.RunUntil(() => !BY_LbHttpMsgReq.MsgTypeWhetherSendReq(117), "the login");
            Assert.Equal((100003, "player03"), (Global.m_iUserId, Global.m_agentName));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BothFormsCheckTheirFieldsInOrderBeforeAnythingIsPosted()
        {
            Open();
            // Each triple holds the input to type (empty for none), its text, and the alert
            // confirm shows next. The order follows the form's checks, so each step passes one
            // check and meets the next.
            string[] change =
            {
                "", "", "请输入旧密码",
                "old_password_input", "abc123", "请输入密码",
                "new_password_input", "abc", "密码为6-16位字母或数字",
                "new_password_input", "newpass2", "两次设置的密码不一致",
                "re_password_input", "newpass2", "请输入手机号",
                "phone_number_input", "23800000001", "手机号格式错误",
                "phone_number_input", "13800000001", "请输入验证码",
                "verfication_code_input", "12a", "验证码为4-6位数字",
            };
            string[] reset =
            {
                "", "", "请输入账号",
                "account_input", "player03", "请输入姓名",
                "realName_input", "Wang", "姓名为2-10个汉字",
                "realName_input", "王五", "请输入身份证号",
                "idCard_input", "11010519900307003", "身份证号格式错误",
                "idCard_input", "110105199003070037", "请输入密码",
                "new_password_input", "newpass3", "两次设置的密码不一致",
                "re_password_input", "newpass3", "请输入手机号",
                "phone_number_input", "13800000002", "请输入验证码",
                "verfication_code_input", "1234567", "验证码为4-6位数字",
            };
            BY_LbChangePassWordPanel.GetInstance().ShowPanel();
            Walk(CHANGE, change);
            // Closing clears the change panel before the reset form is walked.
            BY_LbChangePassWordPanel.GetInstance().ClosePanel();
            BY_LbResetPassWordPanel.GetInstance().ShowPanel();
            Walk(RESET, reset);
            World.Run(0.5f);
            Assert.False(On(BY_AlertPanel.GetInstance()), "nothing was posted");
            // No alert is left after the walks, and no "content:" line appears in the log.
            Assert.DoesNotContain("content:", Log);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>Triples of input, text and the message confirm shows after it is typed.</summary>
        static void Walk(string panel, string[] steps)
        {
            // Each step types into at most one input and keeps the earlier text, then clicks
            // confirm and takes the alert.
            for (int i = 0; i < steps.Length; i += 3)
            {
                if (steps[i] != "") Type(panel + steps[i], steps[i + 1]);
                Click(panel + "confirm_btn");
                Assert.Equal(steps[i + 2], TakeAlert());
            }
        }

        [Fact]
        public void TheServerRefusesWrongFieldsAndThePanelsShowItsMessage()
        {
            Open();
            // Codes are issued directly for each phone. Each wrong code is chosen to differ from
            // the real one.
            string code2 = World.Server.Accounts.IssueSmsCode("13800000001");
            string code3 = World.Server.Accounts.IssueSmsCode("13800000002");
            string wrong2 = code2 == "000000" ? "111111" : "000000";
            string wrong3 = code3 == "000000" ? "111111" : "000000";

            // Change: the account logged in, its old password, its phone, the code sent to it.
            BY_LbChangePassWordPanel change = BY_LbChangePassWordPanel.GetInstance();
            change.ShowPanel();
            string[][] changes =
            {
                new[] { "", "abc123", "13800000001", code2, "账号不存在" },
                new[] { "player02", "abc999", "13800000001", code2, "原密码错误" },
                new[] { "player02", "abc123", "13800000002", code3, "手机号不是该账号绑定的手机号" },
                new[] { "player02", "abc123", "13800000001", wrong2, "验证码错误" },
            };
            foreach (string[] c in changes)
            {
                // The logged-in account name is set directly; an empty name stands for no account.
                Global.m_agentName = c[0];
                Fill(CHANGE, "old_password_input", c[1], "new_password_input", "newpass2", "re_password_input", "newpass2", "phone_number_input", c[2], "verfication_code_input", c[3]);
                Click(CHANGE + "confirm_btn");
                Assert.Equal(c[4], TakeAlert());
                // After a refusal the panel stays open with its fields, ready for the next case.
                Assert.True(On(change));
            }
            change.ClosePanel();

            // Reset: the account, its real name and ID number, its phone, the code sent to it.
            BY_LbResetPassWordPanel reset = BY_LbResetPassWordPanel.GetInstance();
            reset.ShowPanel();
            string[][] resets =
            {
                new[] { "nobody01", "王五", "110105199003070037", code3, "账号不存在" },
                new[] { "player03", "王五", "110105199003070045", code3, "姓名或身份证号与账号不符" },
                new[] { "player03", "赵六", "110105199003070037", code3, "姓名或身份证号与账号不符" },
                new[] { "player03", "王五", "110105199003070037", wrong3, "验证码错误" },
            };
            foreach (string[] r in resets)
            {
                Fill(RESET, "account_input", r[0], "realName_input", r[1], "idCard_input", r[2], "new_password_input", "newpass3",
                    "re_password_input", "newpass3", "phone_number_input", "13800000002", "verfication_code_input", r[3]);
                Click(RESET + "confirm_btn");
                Assert.Equal(r[4], TakeAlert());
                Assert.True(On(reset));
            }
            // No refused attempt changed either password.
            Assert.Equal("abc123", World.Server.Accounts.FindByAccount("player02").pwd);
            Assert.Equal("abc123", World.Server.Accounts.FindByAccount("player03").pwd);

            // The reset's code button sends any number; the server's refusal is shown, the countdown runs.
            Type(RESET + "phone_number_input", "12345");
            // The reset's code button does not check the number itself. The server's refusal is
            // shown, and the countdown still starts.
            Click(RESET + "alert_code_btn");
            Assert.Equal("请输入正确的手机号", TakeAlert());
            Assert.True(On(reset.cutDownLab));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
