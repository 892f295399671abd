// Tests of the login panels: phone login, account choice, binding, WeChat scan login,
// real name and identity award, phone history and test login, driven through the login scene
// against the server stand-in's pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using BaseLogic;
using GameServer;
using Happy_BuYu;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.Lobby;
using Happy_BuYu.Login;
using Happy_BuYu.Common;
using UnityEngine;
using Xunit;
using static Tests.World;

namespace Tests
{
    /// <summary>
    /// Runs the login scene's panels end to end against World.Server by clicking and typing through
    /// them by path. Results are read in three ways: whether panels are active, the alerts taken
    /// with TakeAlert, and the server's console output caught by ConsoleLog, from which SMS codes
    /// and QR uuids are parsed. WaitReply blocks on a message type until BY_LbHttpMsgReq has no
    /// request of that type pending, and StartsTheGame checks a finished login. Some tests carry
    /// stored preferences into a second phase with Open(fresh: false). Dispose wipes the
    /// preferences and resets Global.agentId so the next test does not inherit them.
    /// </summary>
    public class PhoneAndWeChatLoginTests : IDisposable
    {
        /// <summary>
        /// Path prefixes for Click, so that button names several panels share, such as loginBtn and
        /// btnClose, reach the intended panel.
        /// </summary>
        const string PHONE = "BY_PhoneLoginPanel/";
        const string SELECT = "BY_AccountSelectPanel/";

        /// <summary>The last SMS code printed for the phone, waiting for the n-th.</summary>
        static string Sms(ConsoleLog log, string tel, int n = 1)
        {
            // The count is taken from this log only, which starts empty when the ConsoleLog is
            // made, so n counts codes sent since then.
            World.RunUntil(() => log.Count("SMS to " + tel + ": ") >= n, "the SMS code");
            // The last match is taken, so after a resend the newest code is returned and not the
            // first one.
            return Regex.Matches(log.Text, "SMS to " + tel + ": (\\d+)").Last().Groups[1].Value;
        }

        /// <summary>The uuid of the n-th WeChat QR code the server gave out while the log lived.</summary>
        static string Qr(ConsoleLog log, int n)
        {
            // Unlike Sms, this takes the n-th match (index n - 1), so an earlier uuid can still be
            // read after the panel has fetched a newer code.
            World.RunUntil(() => log.Count("WeChat QR ") >= n, "the QR code");
            return Regex.Matches(log.Text, "WeChat QR (\\w+)")[n - 1].Groups[1].Value;
        }

        /// <summary>The login scene with consent given and phone and WeChat login on; fresh: no stored preferences.</summary>
        static void Open(bool fresh = true)
        {
            // Read only for the getter's side effect; the value is discarded, but World.Server
            // exists before Global.Init and the scene load.
            _ = World.Server;
            Global.Init();
            if (fresh)
            {
                // Both stores are wiped because MyPlayerPrefs also reads its own file (see
                // UtilityTests). A leftover in either store would pre-fill fields or pick a login
                // type.
                PlayerPrefs.DeleteAll();
                string prefs = Path.Combine(Global.g_PlayerPrefsFolderPath, Global.g_PlayerPrefsFilePath);
                if (File.Exists(prefs)) File.Delete(prefs);
                PlayerPrefs.SetInt("BY_NewProtocol_0", 1);
            }
            // These flags are static and turn on the phone and WeChat buttons, so they are set
            // again on every Open and do not rely on an earlier test.
            ChannelUntil.iIsPhoneLogin = 1;
            ChannelUntil.iIsWeiXinLogin = 1;
            // Drops requests still pending from an earlier test; otherwise WaitReply could wait on
            // a stale one.
            BY_LbHttpMsgReq.ClearReqMsg();
            // Zeroed so that StartsTheGame's equality check and the tests' 0-means-no-login
            // assertions cannot pass on an earlier login.
            Global.m_iUserId = 0;
            World.Load("BY_Login_QQGame");
            // One tenth of a second lets the scene start, and the first login panel must then be
            // showing.
            World.Run(0.1f);
            Assert.True(BY_FirstLoginPanel.CheckIsActive());
        }

        /// <summary>Leaves no stored login type or consent and the agent of the settings for the other tests.</summary>
        public void Dispose()
        {
            PlayerPrefs.DeleteAll();
            // TestLogin leaves agentId at "11", so the value from the center config's channel
            // section is put back here.
            Global.agentId = BY_CenterConfig.GetString("channel", "agent_id", "");
        }

        /// <summary>
        /// activeInHierarchy makes a widget count as hidden when any of its parents is hidden, so
        /// On(panel.someLabel) is false once the panel closes.
        /// </summary>
        static bool On(Component c) { return c.gameObject.activeInHierarchy; }

        /// <summary>
        /// MsgTypeWhetherSendReq is true while a request of that type is outstanding; RunUntil
        /// advances the world until it clears and names the wait "reply &lt;type&gt;" if it times
        /// out.
        /// </summary>
        static void WaitReply(int type) { World.RunUntil(() => !BY_LbHttpMsgReq.MsgTypeWhetherSendReq(type), "reply " + type); }

        static void StartsTheGame(int userId)
        {
            // The first login panel going away marks the start. The extra 0.1 s lets start-up run
            // before the user id and the God object are checked.
            World.RunUntil(() => !BY_FirstLoginPanel.CheckIsActive(), "the game's start");
            World.Run(0.1f);
            Assert.Equal(userId, Global.m_iUserId);
            Assert.Null(World.Find("God").GetComponent<BY_SimpleMsgDispatchCenter>());
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>Opens phone login, asks a code for the phone (unless the last one is still counting down) and logs in with it.</summary>
        static void PhoneLogin(ConsoleLog log, string tel)
        {
            Click("phoneBtn");
            Type("phoneNum_input", tel);
            // While the countdown label shows, the last code sent is still valid, so no new code
            // is asked for and Sms below returns that code.
            if (!On(BY_PhoneLoginPanel.GetInstance().cutDownLab))
            {
                // The count is read before the click, so Sms waits for this new code and not one
                // already in the log.
                int n = log.Count("SMS to " + tel + ": ") + 1;
                Click(PHONE + "verificationCodeBtn");
                Sms(log, tel, n);
            }
            Type("verificationCode_input", Sms(log, tel));
            Click(PHONE + "loginBtn");
            // 117 is the message type the login button sends; every phone login here ends by
            // waiting for its reply.
            WaitReply(117);
        }

        /// <summary>
        /// Gives a six-digit code that is never the real one, for a wrong-code attempt: "000000"
        /// gives "111111", anything else gives "000000".
        /// </summary>
        static string Other(string code) { return code == "000000" ? "111111" : "000000"; }

        /// <summary>
        /// A blocking GET. The tests use it to act as the phone that scans a QR code and to read
        /// the WeChat poll page directly.
        /// </summary>
        static string Get(string url) { return new HttpClient().GetStringAsync(url).GetAwaiter().GetResult(); }

        static Account NewAccount(string realName)
        {
            // The name is "p" plus the tick count modulo 10,000,000, e.g. tick 123456789012 gives
            // "p6789012". An empty realName also gives an empty idCard, which is how RealName gets
            // an account with no real name.
            Account a = new Account { account = "p" + Environment.TickCount64 % 10000000, pwd = "abc123", nickName = "新_渔夫", realName = realName, idCard = realName == "" ? "" : "110105199003070053" };
            World.Server.Accounts.Add(a);
            return a;
        }

        [Fact]
        public void PhoneLogin_PrefillsAsksACodeAndLogsInWithIt()
        {
            Open();
            // Stored through MyPlayerPrefs, so opening the phone panel pre-fills this number.
            MyPlayerPrefs.SetString("BY_LastLoginPhoneNum", "13800000001");
            BY_PhoneLoginPanel phone = BY_PhoneLoginPanel.GetInstance();
            Click("phoneBtn");
            Assert.Equal("13800000001", phone.phoneNum_input.value);
            Click(PHONE + "switchBtn");
            Assert.False(On(phone));
            Assert.True(BY_AccountLoginPanel.CheckIsActive());
            // Hides the account panel the switch opened, so the phone button works again below.
            BY_AccountLoginPanel.GetInstance().HidePanel();

            using (ConsoleLog log = new ConsoleLog())
            {
                Click("phoneBtn");
                // A number starting with 12 is refused on the client: there is an alert, no SMS
                // and no countdown.
                Type("phoneNum_input", "12800000001");
                Click(PHONE + "verificationCodeBtn");
                Assert.Equal("手机号格式错误", TakeAlert());
                Assert.False(On(phone.cutDownLab));
                Type("phoneNum_input", "13800000001");
                Click(PHONE + "verificationCodeBtn");
                string code = Sms(log, "13800000001");
                // Checked right after the code arrives, while the countdown runs.
                Assert.Equal("剩余179s", phone.cutDownLab.text);

                // Two digits are refused by the panel before any request goes out, so there is no
                // WaitReply here.
                Type("verificationCode_input", "12");
                Click(PHONE + "loginBtn");
                Assert.Equal("验证码为4-6位数字", TakeAlert());
                // A six-digit code that is well formed but wrong does reach the server. Its
                // refusal comes back as an alert and the panel stays open.
                Type("verificationCode_input", Other(code));
                Click(PHONE + "loginBtn");
                WaitReply(117);
                Assert.Equal("验证码错误", TakeAlert());
                Assert.True(On(phone));

                Click(PHONE + "btnClose");
                Assert.False(On(phone));
                // Closing clears both inputs, so stale text cannot be sent on the next showing.
                Assert.Equal(("", ""), (phone.phoneNum_input.value, phone.verificationCode_input.value));
                // Reopening pre-fills the stored number again and the countdown still runs, so
                // typing the first code is enough to log in.
                Click("phoneBtn");
                Type("verificationCode_input", code);
                Click(PHONE + "loginBtn");
                WaitReply(117);
            }
            // 100002 is the server's only account for 13800000001, so no account choice comes up.
            StartsTheGame(100002);
            // Phone login records login type 2.
            Assert.Equal(2, PlayerPrefs.GetInt("BY_LastLoginType"));
        }

        [Fact]
        public void AccountChoice_SortsMarksTheLastAndLogsInTheChosen()
        {
            const string tel = "13800000002";
            Open();
            // 13800000002 has two accounts, 100003 and 100004, so the account choice opens instead
            // of the game.
            using (ConsoleLog first = new ConsoleLog()) PhoneLogin(first, tel);
            BY_AccountSelectPanel select = BY_AccountSelectPanel.GetInstance();
            Assert.True(On(select));
            // With no stored history, 100003 comes first; 100004 carries the "(转移)" prefix in its
            // id label.
            Assert.Equal(new[] { "100003", "(转移)100004" }, Rows().Select(r => Text(r, "id_lab")).ToArray());
            Assert.Equal("渔夫三号 player03", Text(Rows()[0], "nickName_lab") + " " + Text(Rows()[0], "account_lab"));
            Assert.Equal(new[] { true, false }, Rows().Select(r => Active(r, "selected_spr")).ToArray());
            Assert.DoesNotContain(true, Rows().Select(r => Active(r, "flag")));
            // The "#2" suffix picks the second object of that name, here the second row.
            Click("account_item(Clone)#2");
            Assert.Equal(new[] { false, true }, Rows().Select(r => Active(r, "selected_spr")).ToArray());
            // Confirm hides the choice first and then sends the login for the chosen row.
            Click(SELECT + "btnConfirm");
            Assert.False(On(select));
            WaitReply(117);
            StartsTheGame(100004);

            // the last one used comes first, marked and chosen; close and cancel only hide
            Open(fresh: false);
            using ConsoleLog log = new ConsoleLog();
            // Each pass logs in again while the countdown from the first pass still runs, so the
            // same code is reused.
            foreach (string button in new[] { "btnClose", "btnCancel" })
            {
                PhoneLogin(log, tel);
                select = BY_AccountSelectPanel.GetInstance();
                Assert.Equal(new[] { "(转移)100004", "100003" }, Rows().Select(r => Text(r, "id_lab")).ToArray());
                Assert.Equal(new[] { true, false }, Rows().Select(r => Active(r, "flag")).ToArray());
                Assert.Equal(new[] { true, false }, Rows().Select(r => Active(r, "selected_spr")).ToArray());
                Click(SELECT + button);
                Assert.False(On(select));
                // Hidden rows stay in the grid but are inactive, so Rows() sees none.
                Assert.Empty(Rows());
            }
            Assert.True(BY_FirstLoginPanel.CheckIsActive());
            // Neither button logs in: the first panel stays and the user id is still 0.
            Assert.Equal(0, Global.m_iUserId);
        }

        /// <summary>
        /// Only active children count, because rows hidden after a close stay in the grid to be
        /// used again.
        /// </summary>
        static List<GameObject> Rows()
        {
            Transform grid = BY_AccountSelectPanel.GetInstance().account_container.transform;
            List<GameObject> rows = new List<GameObject>();
            for (int i = 0; i < grid.childCount; i++)
            {
                if (grid.GetChild(i).gameObject.activeInHierarchy) rows.Add(grid.GetChild(i).gameObject);
            }
            return rows;
        }

        static string Text(GameObject row, string child) { return row.transform.Find(child).GetComponent<UILabel>().text; }

        /// <summary>
        /// activeSelf is the row child's own flag, which the panel sets to mark or select a row.
        /// </summary>
        static bool Active(GameObject row, string child) { return row.transform.Find(child).gameObject.activeSelf; }

        [Fact]
        public void AccountChoice_ClosesAfter300sOfEachShowingAndReopensPhoneLogin()
        {
            Open();
            using (ConsoleLog log = new ConsoleLog())
            {
                PhoneLogin(log, "13800000002");
                World.Run(100f, 0.5f);
                // Cancel ends the first showing 100 s into its 300 s.
                Click(SELECT + "btnCancel");
                PhoneLogin(log, "13800000002");
            }
            BY_AccountSelectPanel select = BY_AccountSelectPanel.GetInstance();
            // Had the timer kept running from the first showing, 100 + 298 s would already be past
            // 300 s.
            World.Run(298f, 0.5f);
            Assert.True(On(select), "a new showing has its own 300 s");
            // Another 2.5 s takes the new showing past 300 s: the choice closes, phone login comes
            // back with the timeout alert, and no one is logged in.
            World.Run(2.5f, 0.5f);
            Assert.False(On(select));
            Assert.True(BY_PhoneLoginPanel.CheckIsActive());
            Assert.Equal("请求超时", TakeAlert());
            Assert.Equal(0, Global.m_iUserId);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BindAccount_BindsTheNewPhoneToAnAccountAndLogsItIn()
        {
            const string tel = "13700000007";
            Account account = NewAccount("张三");
            Open();
            BY_LoginBindAccountPanel bind = BY_LoginBindAccountPanel.GetInstance();
            using (ConsoleLog log = new ConsoleLog())
            {
                // 13700000007 has no account, so the bind panel opens instead of the game.
                PhoneLogin(log, tel);
                Assert.True(On(bind));
                Type("accountId_input", "abc");
                Type("password_input", "abc123");
                Click("BY_LoginBindAccountPanel/loginBtn");
                // A non-numeric id is refused on the client, and the panel stays for a retry.
                Assert.Equal("账号ID只能是数字", TakeAlert());
                Type("accountId_input", account.userId.ToString());
                Type("password_input", "abc999");
                Click("BY_LoginBindAccountPanel/loginBtn");
                Assert.Equal("密码错误", TakeAlert());
                // A wrong password comes from the server, and that refusal closes the panel.
                Assert.False(On(bind));

                PhoneLogin(log, tel);
                // Reopening starts with an empty id field.
                Assert.Equal("", bind.accountId_input.value);
                Type("accountId_input", account.userId.ToString());
                Type("password_input", "abc123");
                Click("BY_LoginBindAccountPanel/loginBtn");
                StartsTheGame(account.userId);
            }
            Assert.False(On(bind));
            // The server now stores the phone on the account, and the client remembers which id
            // the phone logged in as.
            Assert.Equal(tel, World.Server.Accounts.FindById(account.userId).phone);
            Assert.Equal(account.userId, PlayerPrefs.GetInt("BY_PcIdByTelPhone_" + tel));
        }

        [Fact]
        public void WeiXinLogin_ShowsTheImageWaitsAndLogsInOnceTheScanIsConfirmed()
        {
            Open();
            BY_WeiXinLoginPanel wx = BY_WeiXinLoginPanel.GetInstance();
            using (ConsoleLog log = new ConsoleLog())
            {
                Click("weixinBtn");
                string uuid = Qr(log, 1);
                // The image is loaded after the uuid is logged, so the test waits for the texture
                // separately.
                World.RunUntil(() => wx.image.mainTexture != null, "the QR image");
                Assert.Equal((128, 128), (wx.image.mainTexture.width, wx.image.mainTexture.height));
                World.Run(3f);
                Assert.True(On(wx));
                // Three seconds of polling with no scan send no login request.
                Assert.False(BY_LbHttpMsgReq.MsgTypeWhetherSendReq(117));

                // closed: no poll goes on
                Click("BY_WeiXinLoginPanel/root/btnClose");
                Assert.False(On(wx));
                // A scan after closing: if polling had continued, a login would follow within
                // these 3 s.
                Get(World.Server.Url + "/weixin/scan.do?uuid=" + uuid + "&tel=13800000001");
                World.Run(3f);
                Assert.False(BY_LbHttpMsgReq.MsgTypeWhetherSendReq(117));
                Assert.Equal(0, Global.m_iUserId);

                Click("weixinBtn");
                // Reopening fetches a second code; the scan is made on that one.
                Get(World.Server.Url + "/weixin/scan.do?uuid=" + Qr(log, 2) + "&tel=13800000001");
                World.RunUntil(() => !On(wx), "the login");
                // WeChat login records login type 5.
                Assert.Equal(5, Global.m_loginType);
                WaitReply(117);
            }
            StartsTheGame(100002);
        }

        [Fact]
        public void BindAndWeiXinPageReplies()
        {
            // bind: every refusal of the page is shown and closes the panel; "ok_…" logs in as its user
            const string tel = "13700000008";
            Account account = NewAccount("张三");
            Open();
            BY_LoginBindAccountPanel bind = BY_LoginBindAccountPanel.GetInstance();
            using (ConsoleLog log = new ConsoleLog())
            {
                // The ids pair with the replies below: an unknown id, an id that already has a
                // phone, this account with a code that is no longer current, and finally this
                // account with success (null means no alert is expected).
                string[] ids = { "999999", "100002", account.userId.ToString(), account.userId.ToString() };
                string[] replies = { "账号不存在", "该账号已绑定手机", "验证码错误", null };
                for (int i = 0; i < ids.Length; i++)
                {
                    // Each refusal closes the bind panel, so every pass logs in by phone again to
                    // bring it back.
                    PhoneLogin(log, tel);
                    Assert.True(On(bind));
                    // Issues a new code on the server after this pass's login, so the code the
                    // bind sends no longer matches.
                    if (replies[i] == "验证码错误") World.Server.Accounts.IssueSmsCode(tel);
                    Type("accountId_input", ids[i]);
                    Type("password_input", "abc123");
                    Click("BY_LoginBindAccountPanel/loginBtn");
                    if (replies[i] != null) Assert.Equal(replies[i], TakeAlert());
                }
                StartsTheGame(account.userId);
            }
            Assert.Equal(tel, World.Server.Accounts.FindById(account.userId).phone);

            // WeChat: 408 and 403 poll on; 405's code goes in two parts; a user of several accounts chooses (type 6)
            Open();
            BY_WeiXinLoginPanel wx = BY_WeiXinLoginPanel.GetInstance();
            using (ConsoleLog log = new ConsoleLog())
            {
                Click("weixinBtn");
                string uuid = Qr(log, 1);
                // Before any scan the poll page answers 408 with an empty code.
                Assert.Equal("window.wx_errcode=408;window.wx_code='';", Get(World.Server.Url + "/weixin/poll.do?uuid=" + uuid));
                // A scan with no tel leaves the login waiting; the panel keeps polling.
                Get(World.Server.Url + "/weixin/scan.do?uuid=" + uuid);
                World.Run(3f);
                Assert.True(On(wx));
                // A phone with no account gets the no-bound-account alert after the login attempt.
                Get(World.Server.Url + "/weixin/scan.do?uuid=" + uuid + "&tel=13900000001");
                Assert.Equal("该微信没有绑定账号", TakeAlert());
                // The agentName sent in that login message is 18 word characters long.
                Assert.Equal(18, Regex.Match(log.Text, "message 117 from user 0: .*\"agentName\":\"(\\w*)\"").Groups[1].Value.Length);
                Assert.True(On(wx), "the panel is shown again");

                // 13800000002 has two accounts, so the scan leads to the account choice with login
                // type 6.
                Get(World.Server.Url + "/weixin/scan.do?uuid=" + Qr(log, 2) + "&tel=13800000002");
                World.RunUntil(() => BY_AccountSelectPanel.CheckIsActive(), "the account choice");
                Assert.Equal(6, Global.m_loginType);
                Click("account_item(Clone)#2");
                Click(SELECT + "btnConfirm");
                WaitReply(117);
            }
            StartsTheGame(100004);
        }

        [Fact]
        public void RealName_RefusesABadIdNumberAcceptsAGoodOneAndAsksBeforeQuitting()
        {
            Account account = NewAccount("");
            Open();
            BY_LoginRealNameRegistPanel real = BY_LoginRealNameRegistPanel.GetInstance();
            // Logs in straight by the account name, bypassing the panels; an account with no real
            // name gets the real-name panel.
            BY_LbHttpMsgReq.SendPcLogin(1, 0, "", "abc123", "", account.account);
            WaitReply(117);
            Assert.True(On(real));
            Click("BY_LoginRealNameRegistPanel/btnClose");
            Assert.False(On(real));
            // A second login brings the closed panel back.
            BY_LbHttpMsgReq.SendPcLogin(1, 0, "", "abc123", "", account.account);
            WaitReply(117);
            Type("BY_LoginRealNameRegistPanel/name_input", "王小明");
            // The 17-digit number is refused on the client before anything is sent.
            Type("BY_LoginRealNameRegistPanel/IDCard_input", "11010519900307005");
            Click("btnRegist");
            Assert.Equal("身份证号格式错误", TakeAlert());
            Type("BY_LoginRealNameRegistPanel/IDCard_input", "110105199003070053");
            Click("btnRegist");
            // 514 is the request the register button sends; its reply closes the panel.
            WaitReply(514);
            Assert.False(On(real));
            Assert.Equal("王小明", World.Server.Accounts.FindById(account.userId).realName);

            // the identity award panel: the mask swallows clicks; type 2
            BY_LoginIdentityAwardPanel award = BY_LoginIdentityAwardPanel.GetInstance();
            // Shown by hand, then given 0.1 s to come up before the mask is clicked.
            award.Show();
            World.Run(0.1f);
            Click("BY_LoginIdentityAwardPanel/mask");
            Assert.True(On(award));
            Type("BY_LoginIdentityAwardPanel/root/name_input", "王");
            Type("BY_LoginIdentityAwardPanel/root/IDCard_input", "110105199003070061");
            Click("BY_LoginIdentityAwardPanel/root/btn");
            // A single character is refused on the client with this alert, before any request.
            Assert.Equal("姓名为2-10个汉字", TakeAlert());
            Type("BY_LoginIdentityAwardPanel/root/name_input", "王小红");
            Click("BY_LoginIdentityAwardPanel/root/btn");
            WaitReply(514);
            // bshowAward is private, so it is read by reflection; it is true after the reply.
            Assert.True((bool)typeof(BY_LoginIdentityAwardPanel).GetField("bshowAward", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(award));
            Assert.Equal("王小红", World.Server.Accounts.FindById(account.userId).realName);

            // Shown again to test the exit button's confirm.
            real.ShowPanel();
            Click("btnExit");
            World.Run(0.2f);
            Assert.Equal("确认要关闭游戏吗?", BY_AlertPanel.GetInstance().messageContent.text);
            // Cancel closes the alert without asking to quit.
            Click("BY_AlertPanel/alert_cancel2_btn");
            Assert.False(Engine.QuitRequested);
            Click("btnExit");
            // TakeAlert closes the alert through its confirm button, which is what asks to quit.
            Assert.Equal("确认要关闭游戏吗?", TakeAlert());
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PhoneHistory_SelectsDeletesFromTheCacheAndConfirms()
        {
            Open();
            BY_FirstLoginPanel first = BY_FirstLoginPanel.GetInstance();
            // Added oldest first; the stored list puts the newest first, so 13800000001 heads it.
            foreach (string tel in new[] { "13800000003", "13800000002", "13800000001" }) first.AddCachePhone(tel);
            BY_PhoneSelectPanel history = BY_PhoneSelectPanel.GetInstance();
            // Reads the stored "|"-separated list as PhoneInfo entries, the form ShowPanel takes.
            Func<List<PhoneInfo>> cached = () => PlayerPrefs.GetString("BY_PcAllTelPhone", "").Split('|').Select(t => new PhoneInfo(t)).ToList();
            // Returns the numbers of all rows whose bg_spr highlight is visible, joined by spaces,
            // so "" means nothing is selected.
            Func<string> selected = () => string.Join(" ", Engine.AllObjects().Where(g => g.name == "bg_spr" && g.activeInHierarchy).Select(g => g.transform.parent.Find("tel_lab").GetComponent<UILabel>().text));
            history.ShowPanel(cached());
            // The first row is selected by default.
            Assert.Equal("13800000001", selected());
            Click("phone_item(Clone)#2");
            Assert.Equal("13800000002", selected());

            Click("phone_item(Clone)/delete_btn#2");
            // Deleting removes the number from the stored list at once and clears the selection.
            Assert.Equal("13800000001|13800000003", PlayerPrefs.GetString("BY_PcAllTelPhone", ""));
            Assert.Equal("", selected());
            Click("confirmBtn");
            Assert.Equal("请选择一个手机号!", TakeAlert());
            Assert.True(On(history));
            // After the delete, the second row holds 13800000003.
            Click("phone_item(Clone)#2");
            Click("confirmBtn");
            Assert.False(On(history));
            // Confirming puts the chosen number into the phone login input.
            Assert.Equal("13800000003", BY_PhoneLoginPanel.GetInstance().phoneNum_input.value);

            // the rows are used again
            int rows = Engine.AllObjects().Count(g => g.name == "phone_item(Clone)");
            // Showing again with a shorter list keeps the same number of row objects, and the
            // selection goes back to the first row.
            history.ShowPanel(cached());
            Assert.Equal(rows, Engine.AllObjects().Count(g => g.name == "phone_item(Clone)"));
            Assert.Equal("13800000001", selected());
            Click("BY_PhoneSelectPanel/btnClose");
            Assert.False(On(history));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TestLogin_RegistersKeepsTheIdAndStartsTheGame()
        {
            Open();
            TestLoginPanel test = TestLoginPanel.GetInstance();
            test.ShowPanel();
            Click("testCloseBtn");
            Assert.False(On(test));
            test.ShowPanel();
            // Registering stores the new id under BY_Test_User_ID, which is the sign the wait
            // watches for.
            Click("registerButton");
            World.RunUntil(() => PlayerPrefs.HasKey("BY_Test_User_ID"), "the registration");
            int id = PlayerPrefs.GetInt("BY_Test_User_ID");
            Assert.NotNull(World.Server.Accounts.FindById(id));
            StartsTheGame(id);

            // Stored preferences are kept, so the panel shows the id registered above.
            Open(fresh: false);
            test = TestLoginPanel.GetInstance();
            test.ShowPanel();
            Assert.Equal(id.ToString(), World.Find("TestLoginPanel/userId").GetComponent<UILabel>().text);
            Click("starButton");
            Assert.False(On(test));
            StartsTheGame(id);
            // The test login sets agentId to "11"; Dispose puts it back.
            Assert.Equal("11", Global.agentId);
        }

        [Fact]
        public void Countdowns_OneCodeRequestPer180sAndANewQrCodeEvery300s()
        {
            Open();
            BY_PhoneLoginPanel phone = BY_PhoneLoginPanel.GetInstance();
            using (ConsoleLog log = new ConsoleLog())
            {
                // a number the panel lets through and the page refuses: its answer is shown, the count goes on
                Click("phoneBtn");
                // Arabic-Indic digits after 138: the panel lets the number through and the server
                // refuses it, and the countdown still starts.
                Type("phoneNum_input", "138٠٠٠٠٠٠٠١");
                Click(PHONE + "verificationCodeBtn");
                Assert.Equal("请输入正确的手机号", TakeAlert());
                Type("phoneNum_input", "13800000001");
                // 170 s into the 180 s countdown.
                World.Run(170f, 0.5f);
                // The button does nothing while counting: no SMS follows even after the extra half
                // second.
                Click(PHONE + "verificationCodeBtn");
                World.Run(0.5f);
                Assert.True(On(phone.cutDownLab));
                Assert.Equal(0, log.Count("SMS to 13800000001"));
                // Past 180 s the countdown label goes and the code label comes back, so the next
                // click sends a code.
                World.Run(9f, 0.5f);
                Assert.False(On(phone.cutDownLab));
                Assert.True(On(phone.codeLab));
                Click(PHONE + "verificationCodeBtn");
                Sms(log, "13800000001");
                // The button takes this sprite while its countdown runs.
                Assert.Equal("btn_hui_xiao", phone.verificationCodeBtn.spriteName);
                Click(PHONE + "btnClose");

                // the QR code is fetched again after 300 s; only the new one is polled; close ends it
                Click("weixinBtn");
                string first = Qr(log, 1);
                World.Run(299f, 0.5f);
                // At 299 s only the first code has been fetched.
                Assert.Equal(1, log.Count("WeChat QR "));
                World.Run(1.5f, 0.5f);
                string second = Qr(log, 2);
                // A scan on the replaced code; only the newest uuid is polled, so no login
                // follows.
                Get(World.Server.Url + "/weixin/scan.do?uuid=" + first + "&tel=13800000001");
                World.Run(3f);
                Assert.False(BY_LbHttpMsgReq.MsgTypeWhetherSendReq(117));
                // The page itself recorded that scan and now answers 405 for the old uuid.
                Assert.Equal("window.wx_errcode=405", Get(World.Server.Url + "/weixin/poll.do?uuid=" + first).Substring(0, 21));
                Click("BY_WeiXinLoginPanel/root/btnClose");
                // After the close no timer is left: 301 s later no third code has been fetched.
                World.Run(301f, 0.5f);
                Assert.Equal(2, log.Count("WeChat QR "));
                Assert.Equal(0, Global.m_iUserId);
                Assert.NotEqual(first, second);
            }
            Assert.Empty(Engine.Exceptions);
        }
    }
}
