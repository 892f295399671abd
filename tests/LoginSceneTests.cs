// The login scene's start, the HTTP message protocol, BY_LbHttpMsgReq's pending slots,
// BY_LoginCommand's replies and the server's message endpoint.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using BaseLogic;
using Happy_BuYu;
using Happy_BuYu.Common;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.Lobby;
using Happy_BuYu.Login;
using Lobby.Net;
using New.PokerCommon.Net.HttpImpl;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the login scene through the test World and Engine harness and the test server behind
    /// it. Each test loads the scene, then sends lobby requests through BY_LbHttpMsgReq. That class
    /// holds one pending slot per message type until the reply for that type clears it. Load resets
    /// the slots and the user id first, Pending and WaitReply read the slots, and AddDispatcher
    /// puts another BY_SimpleMsgDispatchCenter on God with its own addresses, so failover, dead
    /// hosts and tampered replies can be tried. Other tests build the HTTP protocol by hand with
    /// the same AES/MD5 and pack classes, read the alerts shown for refused logins, and check what
    /// a successful login stores in prefs.
    /// </summary>
    public class LoginSceneTests
    {
        /// <summary>
        /// Clears the slots and the user id before loading, so state left by an earlier test cannot
        /// make a send be refused as a duplicate or make a login look already done. The 0.1 s of
        /// frames lets the scene's start-up run before the test acts.
        /// </summary>
        private static void Load()
        {
            BY_LbHttpMsgReq.ClearReqMsg();
            Global.m_iUserId = 0;
            World.Load("BY_Login_QQGame");
            World.Run(0.1f);
        }

        /// <summary>
        /// Probes types 0 to 999 and returns those whose slot is still marked as sent; a type
        /// outside that range is never counted.
        /// </summary>
        private static int[] Pending() { return Enumerable.Range(0, 1000).Where(BY_LbHttpMsgReq.MsgTypeWhetherSendReq).ToArray(); }

        /// <summary>
        /// Runs frames until the type's slot is cleared, which happens when its reply is handled;
        /// the string labels the wait.
        /// </summary>
        private static void WaitReply(int type) { World.RunUntil(() => !BY_LbHttpMsgReq.MsgTypeWhetherSendReq(type), "reply " + type); }

        /// <summary>
        /// GameObject.Find only returns active objects, so a hidden panel under CenterAnchor reads
        /// as not shown.
        /// </summary>
        private static bool Shown(string panel) { GameObject go = GameObject.Find("CenterAnchor/" + panel); return go != null; }

        /// <summary>A second dispatcher (the default one from now on) with its own addresses.</summary>
        private static void AddDispatcher(string key, string url, string bakUrl)
        {
            GameObject god = World.Find("God");
            // Added beside the center the scene already put on God; later sends that carry no
            // dispatcher key go to these addresses.
            BY_SimpleMsgDispatchCenter center = god.AddComponent<BY_SimpleMsgDispatchCenter>();
            center.Init(new DispatcherInitInfo
            {
                m_dispatcherKey = key, m_strURL = url, m_strBakURL = bakUrl, m_aesDec = new BY_HttpAesDecMd5(),
                m_logicDataPack = new HttpLogicDataPackDefault(0, ""), m_httpDataPack = new HttpDataPackDefault(),
            });
            // The login command is bound to the scene's BY_LoginMain, so replies arriving through
            // this center reach the same login handling as the scene's own center.
            center.AddCommand(new BY_LoginCommand(god.GetComponent<BY_LoginMain>()));
            center.StartAction(true, false);
        }

        /// <summary>
        /// A loopback address on port 1 that nothing in the tests serves, so every request to it
        /// fails.
        /// </summary>
        private const string Dead = "http://127.0.0.1:1/data/handleMsg.do?hex=";

        [Fact]
        public void EnteringTheSceneShowsTheFirstLoginPanelWhoseCallbackStartsTheGame()
        {
            BY_LbHttpMsgReq.ClearReqMsg();
            World.Load("BY_Login_QQGame");
            // Steps of 0.01 s let the checks see the loading cover while it is still on; the next
            // run of 0.03 s turns it off.
            World.Run(0.01f, 0.01f);
            Assert.True(GameManager.Instance.Behaviour is BY_LoginMain);
            // Single also asserts that exactly one AudioSource exists in the scene, the background
            // music.
            AudioSource bgm = UnityEngine.Object.FindObjectsOfType<AudioSource>().Single();
            Assert.True(bgm.isPlaying && bgm.clip.name == "bgm_47");
            Assert.True(World.Find("LobbyRoot").activeSelf);
            // The lobby's UI camera must be the only camera stacked on the main URP camera.
            Assert.Same(World.Find("LobbyRoot/UICamera").GetComponent<Camera>(), World.Find("MainCamera").GetComponent<UniversalAdditionalCameraData>().cameraStack.Single());
            Assert.Equal("10001测试", World.Find("BY_FirstLoginPanel/root/agent_name_lab").GetComponent<UILabel>().text);
            Assert.True(World.Find("Loading").activeSelf);
            World.Run(0.03f, 0.01f);
            Assert.False(World.Find("Loading").activeSelf);
            Assert.Empty(Engine.Exceptions);

            string log = Path.Combine(Global.GetReourceRoot(), "Catchfish.log");
            // The line count is taken before closing the panel, so the later wait can tell that
            // something new was written to the log.
            int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            // Verify is set before the close, so the check below can see the close move the launch
            // state on to ResUpdate.
            Global.CurrLaunchState = LaunchState.Verify;
            BY_FirstLoginPanel.GetInstance().ClosePanel();
            World.Run(0.1f);
            // Closing the first login panel removes the dispatcher from God.
            Assert.Null(World.Find("God").GetComponent<BY_SimpleMsgDispatchCenter>());
            Assert.Equal(LaunchState.ResUpdate, Global.CurrLaunchState);
            // Catchfish.log growing is taken as the sign that the game program has started.
            World.RunUntil(() => File.Exists(log) && File.ReadAllLines(log).Length > before, "the game program");
        }

        [Fact]
        public void OtherChannelsStayAndTheDebugRunKeepsOnePoco()
        {
            // The finally block puts the self-support flag and run type 2 back, because the other
            // tests load the scene with those values.
            Global.Init();
            try
            {
                ChannelUntil.bIsSelfSupport = false;
                using (ConsoleLog log = new ConsoleLog())
                {
                    // With self-support off, loading logs the channel error once and shows neither
                    // the first login panel nor the loading cover.
                    Load();
                    Assert.Equal(1, log.Count("渠道错误"));
                }
                Assert.False(Shown("BY_FirstLoginPanel"));
                Assert.False(World.Find("Loading").activeSelf);

                ChannelUntil.bIsSelfSupport = true;
                BY_CenterServerManage.m_iRunType = (int)RunEnum.DEBUG_WRITE;
                // Load followed by Engine.LoadScene loads the scene twice under DEBUG_WRITE, yet
                // only one object named poco may exist afterwards.
                Load();
                Engine.LoadScene("BY_Login_QQGame");
                World.Run(0.1f);
                Assert.Single(Engine.AllObjects().Where(g => g.name == "poco"));
                Assert.True(Shown("BY_FirstLoginPanel"));
            }
            finally
            {
                ChannelUntil.bIsSelfSupport = true;
                BY_CenterServerManage.m_iRunType = 2;
            }
        }

        [Fact]
        public void WebMainUrlOfNoWebAddressAndOfOneWithoutDataPath()
        {
            try
            {
                BY_CenterServerManage.m_iRunType = 0;
                // Run type 0 yields an empty main URL.
                Assert.Equal("", BY_CenterServerManage.GetWebMainUrl());
                BY_CenterServerManage.m_iRunType = 3;
                BY_CenterServerManage.iUrl = "http://127.0.0.1:9/msg.do?hex=";
                Assert.Equal("http://127.0.0.1:9", BY_CenterServerManage.GetWebMainUrl());
            }
            finally
            {
                BY_CenterServerManage.m_iRunType = 2;
                BY_CenterServerManage.iUrl = "";
            }
        }

        [Fact]
        public void EveryLobbyMessageGoesToTheServerAndItsReplyClearsItsSlot()
        {
            Load();
            // command lists senders that other tests cover and not lists members that are not
            // senders; every other public static method declared on BY_LbHttpMsgReq is called
            // once.
            string[] command = { "SendPcLogin", "SendGetPictureVerificationCodeReq", "SendResWithDetail", "SendLoginRealNameRegist", "SendFillAccountMsg" };
            string[] not = { "ClearReqMsg", "GetMsgRes", "Update", "GetReqMsgLongTime", "MsgTypeWhetherSendReq" };
            using (ConsoleLog log = new ConsoleLog())
            {
                foreach (MethodInfo m in typeof(BY_LbHttpMsgReq).GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    if (not.Contains(m.Name) || command.Contains(m.Name)) continue;
                    // Arguments are built from the parameter types: an empty string for a string,
                    // a three-element int array for any array, and Activator.CreateInstance for
                    // anything else, so each other parameter type must be creatable without
                    // arguments.
                    m.Invoke(null, m.GetParameters().Select(p => p.ParameterType == typeof(string) ? "" : p.ParameterType.IsArray ? new int[3] : Activator.CreateInstance(p.ParameterType)).ToArray());
                }
                BY_LbHttpMsgReq.SendCommentRewardReq();
                // The counts are what the called senders leave: 106 slots taken and 18 log lines
                // for deprecated messages.
                Assert.Equal(106, Pending().Length);
                Assert.Equal(18, log.Count("已废弃消息"));
                // Waits until all slots are clear and message 832 has been logged twice; the
                // trailing space in the pattern keeps, for example, 8320 from matching.
                World.RunUntil(() => Pending().Length == 0 && log.Count("message 832 ") == 2, "every reply");
                Assert.Equal(1, log.Count("message 21 "));
                Assert.Equal(0, log.Count("message 772 "));
            }
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PendingSlotsFailOverAndExpiry()
        {
            Load();
            using (ConsoleLog log = new ConsoleLog())
            {
                // one request per type until its reply
                BY_LbHttpMsgReq.SendGetServerNoticeInfo(1);
                // The second notice request is sent while the first still holds slot 120, so it is
                // dropped. Only the first and the third reach the server.
                BY_LbHttpMsgReq.SendGetServerNoticeInfo(2);
                WaitReply(120);
                BY_LbHttpMsgReq.SendGetServerNoticeInfo(3);
                WaitReply(120);
                // The extra 0.2 s gives a late duplicate time to be logged before the count is
                // taken.
                World.Run(0.2f);
                Assert.Equal(2, log.Count("message 120 "));

                // the main address fails: the back-up address answers
                AddDispatcher("bak", Dead, BY_CenterServerManage.GetWebBackUrl());
                // The default dispatcher's main address is dead, so the reply for slot 58 can only
                // come through the back-up URL.
                BY_LbHttpMsgReq.SendGetHpInfoReq();
                WaitReply(58);
                Assert.Equal(1, log.Count("message 58 "));

                // both fail: the slot stays 20 s; the keyed message still goes to the login dispatcher
                AddDispatcher("dead", Dead, Dead);
                BY_LbHttpMsgReq.SendGetHpInfoReq();
                BY_LbHttpMsgReq.SendCheckInfullReq(1);
                // The repeated send finds slot 21 still taken and is refused with one log line.
                BY_LbHttpMsgReq.SendCheckInfullReq(1);
                Assert.Equal(1, log.Count("上一个请求没有回应"));
                WaitReply(21);
                // The failure is logged once both addresses of the dead dispatcher have failed.
                World.RunUntil(() => log.Count("http消息 58 失败:") == 1, "the failure");
                Assert.False(BY_LbHttpMsgReq.GetReqMsgLongTime());
                World.Run(1.5f);
                // GetReqMsgLongTime turns true after the extra 1.5 s, while the slot is still
                // taken.
                Assert.True(BY_LbHttpMsgReq.GetReqMsgLongTime());
                World.Run(18f, 0.5f);
                Assert.True(BY_LbHttpMsgReq.MsgTypeWhetherSendReq(58));
                World.Run(1f, 0.5f);
                // The slot outlives the failure. It is still set after the further 18 s and gone
                // one second later, about 20 s after the send.
                Assert.False(BY_LbHttpMsgReq.MsgTypeWhetherSendReq(58));
            }
            BY_LbHttpMsgReq.SendGetHpInfoReq();
            // ClearReqMsg empties every slot at once, including one taken just before.
            BY_LbHttpMsgReq.ClearReqMsg();
            Assert.Empty(Pending());

            // 30 minutes without a send, while the window is shown
            int exits = 0;
            BY_AlertPanel.GetInstance().exitGameFun = () => exits++;
            // m_sendMsgTime is in seconds, UTC ticks divided by 10^7. 1790 s back is ten seconds
            // short of 30 minutes, so no exit follows.
            BY_LbHttpMsgReq.m_sendMsgTime = DateTime.UtcNow.Ticks / 10000000 - 1790;
            World.Run(0.1f);
            Assert.Equal(0, exits);
            // Another 20 s puts it past 1800 s, but while hadShow is false the timeout still does
            // not call the exit.
            BY_LbHttpMsgReq.m_sendMsgTime -= 20;
            UserFobidden.PlatformAPI_WIN32.hadShow = false;
            World.Run(0.1f);
            Assert.Equal(0, exits);
            UserFobidden.PlatformAPI_WIN32.hadShow = true;
            World.Run(0.1f);
            // With hadShow true the exit callback runs, twice across the 0.1 s of frames.
            Assert.Equal(2, exits);
            BY_LbHttpMsgReq.SendGetHpInfoReq();
            World.Run(0.1f);
            // After a new send, no further exit is counted.
            Assert.Equal(2, exits);
        }

        [Fact]
        public void ProtocolBothWaysDropsAReplyWithAWrongMd5()
        {
            Load();
            BY_HttpAesDecMd5 aes = new BY_HttpAesDecMd5();
            HttpLogicDataPackDefault logic = new HttpLogicDataPackDefault(7, "tk");
            // Builds a request as the client does: the notice body is packed, wrapped with type
            // 120, user id 7 and a token, then encrypted.
            string request = aes.Encrypt(logic.Pack(120, new HttpDataPackDefault().Pack(new New.PokerCommon.NetMsgDef.PcServerNoticeMsgDef { noticeType = 3 })));
            HttpClient http = new HttpClient();
            string reply = http.GetStringAsync(BY_CenterServerManage.GetWebUrl(false) + request).Result;
            // The reply is decrypted and unpacked with the same objects, giving type 120 and an
            // empty JSON body.
            string body = logic.UnPack(aes.Decrypt(reply), out int type, out int userId, out string token);
            Assert.Equal((120, "{}"), (type, body));
            // Dropping the first two characters of the request makes the server answer 400.
            Assert.Equal(HttpStatusCode.BadRequest, http.GetAsync(BY_CenterServerManage.GetWebUrl(false) + request.Substring(2)).Result.StatusCode);

            // a changed first block changes the MD5 the reply carries
            string tampered = (reply[0] == '0' ? "1" : "0") + reply.Substring(1);
            // Decrypt returns null when the MD5 no longer matches; two extra leading characters
            // also give null.
            Assert.Null(aes.Decrypt(tampered));
            Assert.Null(aes.Decrypt("00" + reply));

            HttpListener listener = new HttpListener();
            // The listener takes a free port from FreePort and serves the tampered reply.
            int port = FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task serve = Task.Run(() =>
            {
                // GetContext blocks until one request arrives; only that one is answered.
                HttpListenerContext ctx = listener.GetContext();
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(tampered);
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            });
            using (ConsoleLog log = new ConsoleLog())
            {
                AddDispatcher("tampered", "http://127.0.0.1:" + port + "/?hex=", "");
                BY_LbHttpMsgReq.SendGetServerNoticeInfo(3);
                // The client's decryption rejects the tampered reply and logs the check failure
                // once.
                World.RunUntil(() => log.Count("校验失败") == 1, "the dropped reply");
            }
            listener.Stop();
            // The dropped reply never clears slot 120, so it stays taken after the listener stops.
            Assert.True(BY_LbHttpMsgReq.MsgTypeWhetherSendReq(120));
        }

        /// <summary>
        /// Returns null when the alert is hidden. Otherwise it waits 0.5 s, clicks confirm, checks
        /// that the alert closed and returns the text it showed.
        /// </summary>
        private static string AlertText()
        {
            BY_AlertPanel alert = BY_AlertPanel.GetInstance();
            if (!alert.gameObject.activeSelf) return null;
            World.Run(0.5f);
            World.Do("click BY_AlertPanel/alert_confirm_btn");
            Assert.False(alert.gameObject.activeSelf);
            return alert.messageContent.text;
        }

        /// <summary>
        /// After a successful login, the first login panel is hidden, the dispatcher is gone from
        /// God and no exception was raised.
        /// </summary>
        private static void StartsTheGame()
        {
            World.Run(0.1f);
            Assert.False(Shown("BY_FirstLoginPanel"));
            Assert.Null(World.Find("God").GetComponent<BY_SimpleMsgDispatchCenter>());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LoginByAccountAndByAChosenPhoneAccountStoresWhatThePanelsReadBack()
        {
            // An empty remembered entry means the account panel starts with nothing stored.
            MyPlayerPrefs.SetString("RememberInfo", "");
            Load();
            bool called = false;
            BY_FirstLoginPanel.GetInstance().SetLoginCallBack(() => called = true);
            BY_AccountLoginPanel.GetInstance().ShowPanel();
            World.Do("type account_input player01");
            World.Do("type pwd_input abc123");
            // The login itself is sent directly with type 1; the typed inputs only fill the panel.
            BY_LbHttpMsgReq.SendPcLogin(1, 0, "", "abc123", "", "player01");
            WaitReply(117);
            // The stored token is expected to be 32 characters long.
            Assert.Equal((100001, "player01", 32), (Global.m_iUserId, Global.m_agentName, Global.m_szUserToken.Length));
            Assert.Equal(1, PlayerPrefs.GetInt("BY_LastLoginType"));
            Assert.StartsWith("player01,", MyPlayerPrefs.GetString("RememberInfo", ""));
            Assert.True(called);
            StartsTheGame();

            Load();
            string tel = "13800000002";
            Global.loginPhoneNumber = tel;
            // The test server issues the SMS code for this number, and the same code is sent with
            // login type 3.
            Global.smscode = World.Server.Accounts.IssueSmsCode(tel);
            Global.m_loginType = 3;
            BY_LbHttpMsgReq.SendPcLogin(3, 0, tel, "", Global.smscode, "");
            WaitReply(117);
            // This number has two accounts, so the select panel opens with two rows.
            Assert.True(Shown("BY_AccountSelectPanel"));
            GameObject[] rows = Engine.AllObjects().Where(g => g.name == "account_item(Clone)" && g.activeInHierarchy).ToArray();
            Assert.Equal(2, rows.Length);
            // The row ending in 100004 is renamed so World.Do can click it by name.
            rows.Single(r => r.transform.Find("id_lab").GetComponent<UILabel>().text.EndsWith("100004")).name = "row100004";
            World.Do("click row100004");
            World.Do("click btnConfirm");
            WaitReply(117);
            Assert.Equal(100004, Global.m_iUserId);
            // A phone login stores type 2, the number, and the chosen id under keys suffixed with
            // the number.
            Assert.Equal(2, PlayerPrefs.GetInt("BY_LastLoginType"));
            Assert.Equal(tel, MyPlayerPrefs.GetString("BY_LastLoginPhoneNum", ""));
            Assert.Equal(100004, PlayerPrefs.GetInt("BY_PcIdByTelPhone_" + tel));
            Assert.Equal("100004", MyPlayerPrefs.GetString(BY_AccountSelectPanel.LAST_PHONELOGIN_ACCOUNTID + tel, ""));
            StartsTheGame();
        }

        [Fact]
        public void FailedPhoneWithoutAccountAndRealNameLogins()
        {
            Load();
            BY_LbHttpMsgReq.SendPcLogin(1, 0, "", "wrong1", "", "player01");
            WaitReply(117);
            Assert.Equal("账号或密码错误", AlertText());
            Assert.True(Shown("BY_AccountLoginPanel"));

            string tel = "13900000009";
            Global.loginPhoneNumber = tel;
            Global.smscode = World.Server.Accounts.IssueSmsCode(tel);
            // Picks a code that differs from the issued one: 000000, or 111111 if 000000 was
            // issued.
            BY_LbHttpMsgReq.SendPcLogin(3, 0, tel, "", "000000" == Global.smscode ? "111111" : "000000", "");
            WaitReply(117);
            Assert.Equal("验证码错误", AlertText());
            Assert.True(Shown("BY_PhoneLoginPanel"));
            BY_LbHttpMsgReq.SendPcLogin(3, 0, tel, "", Global.smscode, "");
            WaitReply(117);
            // The right code for a number with no account opens the bind-account panel.
            Assert.True(Shown("BY_LoginBindAccountPanel"));

            BY_LbHttpMsgReq.SendPcLogin(1, 0, "", "abc123", "", "player05");
            WaitReply(117);
            // player05 logs in but still needs real-name registration. The registration panel
            // opens over the first login panel, and the user id is already set.
            Assert.True(Shown("BY_LoginRealNameRegistPanel"));
            Assert.Equal(100005, Global.m_iUserId);
            Assert.True(Shown("BY_FirstLoginPanel"));
            // A five-digit ID number is refused.
            BY_LbHttpMsgReq.SendLoginRealNameRegist("王小明", "12345", 0);
            WaitReply(514);
            Assert.Equal("身份证号码错误", AlertText());
            Assert.True(Shown("BY_LoginRealNameRegistPanel"));
            BY_LbHttpMsgReq.SendLoginRealNameRegist("王小明", "110105199003070053", 0);
            WaitReply(514);
            Assert.False(Shown("BY_LoginRealNameRegistPanel"));
            // After registration, the same login goes on to start the game.
            BY_LbHttpMsgReq.SendPcLogin(1, 0, "", "abc123", "", "player05");
            WaitReply(117);
            Assert.Equal(100005, Global.m_iUserId);
            StartsTheGame();
        }

        [Fact]
        public void PictureCodeRegistrationAndIdentityReplies()
        {
            Load();
            PicVerificationCode pic = BY_CreateAccountPanel.serverPicVerificationCode;
            // Resetting the flag lets showing the panel fetch a fresh picture code; the wait ends
            // when the flag falls again.
            pic.bGettingServerCode = false;
            string code;
            using (ConsoleLog log = new ConsoleLog())
            {
                BY_CreateAccountPanel.GetInstance().ShowPanel();
                World.RunUntil(() => !pic.bGettingServerCode, "the picture code");
                // The code is read from the server's log line for this session id.
                code = System.Text.RegularExpressions.Regex.Match(log.Text, "picture code of session " + pic.sessionId + ": (\\d+)").Groups[1].Value;
            }
            // Checks the image's size and first byte, and that the code has four digits.
            Assert.Equal((100, 40, 0x89, 4), (pic.iImgWidth, pic.iImgHeight, (int)pic.bytes[0], code.Length));
            // The tick count makes the name vary between runs, so it differs from accounts made by
            // earlier runs.
            string name = "new" + Environment.TickCount % 100000;
            // A wrong code first, chosen to differ from the real one.
            BY_LbHttpMsgReq.SendResWithDetail(name, "abc123", "王小明", "110105199003070053", "", pic.sessionId, code == "0000" ? "1111" : "0000");
            WaitReply(121);
            Assert.Equal("验证码错误", AlertText());
            BY_LbHttpMsgReq.SendResWithDetail(name, "abc123", "王小明", "110105199003070053", "", pic.sessionId, code);
            WaitReply(121);
            Assert.False(Shown("BY_CreateAccountPanel"));
            Assert.True(Shown("BY_AccountLoginPanel"));
            Assert.Equal(name, BY_AccountLoginPanel.GetInstance().account_input.value);
            // Registering the same name again is refused.
            BY_LbHttpMsgReq.SendResWithDetail(name, "abc123", "王小明", "110105199003070053", "", pic.sessionId, code);
            WaitReply(121);
            Assert.Equal("账号已存在", AlertText());

            // identity award (type 2): the player must be logged in
            BY_LoginIdentityAwardPanel award = BY_LoginIdentityAwardPanel.GetInstance();
            // bshowAward is private, so it is read through reflection.
            FieldInfo shownAward = typeof(BY_LoginIdentityAwardPanel).GetField("bshowAward", BindingFlags.NonPublic | BindingFlags.Instance);
            Global.m_szUserToken = "";
            // With an empty token, a type 2 registration is refused with the login prompt.
            BY_LbHttpMsgReq.SendLoginRealNameRegist("王小明", "110105199003070053", 2);
            WaitReply(514);
            Assert.Equal("请先登录", AlertText());
            Global.m_iUserId = 100001;
            Global.m_szUserToken = World.Server.Accounts.IssueToken(100001);
            BY_LbHttpMsgReq.SendLoginRealNameRegist("王小明", "110105199003070053", 2);
            WaitReply(514);
            // Null means no alert was open after the successful registration.
            Assert.Null(AlertText());
            Assert.True((bool)shownAward.GetValue(award));
            // The server stores the real name on account 100001.
            Assert.Equal("王小明", World.Server.Accounts.FindById(100001).realName);
            Assert.Empty(Engine.Exceptions);
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port, which is read back and released for
            // the listener.
            System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
