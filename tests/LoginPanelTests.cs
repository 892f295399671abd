// Tests of the login panels: the panel framework, the first login, account login,
// account creation, privacy, alert, rule, tip and load panels, driven through the login scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Happy_BuYu;
using Happy_BuYu.Common;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.Lobby;
using Happy_BuYu.Login;
using Happy_BuYu.UITool;
using UnityEngine;
using Xunit;
using static Tests.World;

namespace Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards. Dispose puts the phone
    /// and weixin flags back to the config values, because Open and several tests change these
    /// statics.
    /// </summary>
    public class LoginPanelTests : IDisposable
    {
        /// <summary>
        /// Path prefixes for World.Find and Click. The panels' buttons are found under their
        /// panel's root.
        /// </summary>
        const string ALERT = "BY_AlertPanel/";
        const string OK = ALERT + "alert_confirm_btn";
        const string ACCOUNT = "BY_AccountLoginPanel/root/info/";
        const string CREATE = "BY_CreateAccountPanel/root/";

        /// <summary>The login scene with the first login panel shown, consent and channel flags as given.</summary>
        static void Open(bool consent, int phone = 0, int weixin = 0)
        {
            // The scene is loaded before Global.Init and before the prefs are wiped, so what the
            // test sets afterwards is not overwritten by the load.
            World.Load("BY_Login_QQGame");
            Global.Init();
            PlayerPrefs.DeleteAll();
            // The prefs file named by Global is deleted too, so values stored through
            // MyPlayerPrefs in earlier tests are gone.
            string prefs = Path.Combine(Global.g_PlayerPrefsFolderPath, Global.g_PlayerPrefsFilePath);
            if (File.Exists(prefs)) File.Delete(prefs);
            // The account-less consent key that the first login panel checks. Per-account keys use
            // the account name, for example BY_NewProtocol_player01.
            if (consent) PlayerPrefs.SetInt("BY_NewProtocol_0", 1);
            ChannelUntil.iIsPhoneLogin = phone;
            ChannelUntil.iIsWeiXinLogin = weixin;
            // Clears pending requests and sets the last send time in whole seconds: 10,000,000
            // ticks make one second. A fresh picture code object drops the last test's session.
            BY_LbHttpMsgReq.ClearReqMsg();
            BY_LbHttpMsgReq.m_sendMsgTime = DateTime.UtcNow.Ticks / 10000000;
            BY_CreateAccountPanel.serverPicVerificationCode = new PicVerificationCode();
            Application.OpenedURLs.Clear();
            // One frame lets the first login panel appear.
            World.Run(0.1f);
            Assert.True(BY_FirstLoginPanel.CheckIsActive(), "the first login panel shows");
        }

        public void Dispose()
        {
            ChannelUntil.iIsPhoneLogin = BY_CenterConfig.GetInt("channel", "phone_login", 0);
            ChannelUntil.iIsWeiXinLogin = BY_CenterConfig.GetInt("channel", "weixin_login", 0);
        }

        /// <summary>
        /// True while a request of this type waits for its reply. Tests wait for it to turn false
        /// to know the reply was handled: 117 is a login, 119 a picture code, 121 a registration.
        /// </summary>
        static bool Sent(int type) { return BY_LbHttpMsgReq.MsgTypeWhetherSendReq(type); }

        static int Depth(BY_BasePanelNew panel) { return panel.GetComponent<UIPanel>().depth; }

        [Fact]
        public void PanelFramework_LoadsBindsAnchorsAndKeepsDepths()
        {
            Open(consent: false);
            BY_FirstLoginPanel first = BY_FirstLoginPanel.GetInstance();
            Assert.Equal("CenterAnchor/BY_FirstLoginPanel", first.transform.parent.name + "/" + first.name);
            Assert.Same(first.transform.Find("root/startBtn").GetComponent<UIButton>(), first.startBtn);
            Assert.NotNull(first.startBtn.GetComponent<UIEventListener>().onClick);
            // Buttons get a click listener when the panel binds them, but the agent label gets
            // none.
            Assert.Null(first.agent_name_lab.GetComponent<UIEventListener>());

            // The last shown is on top; a Top panel stays above panels shown after it.
            Click("alert_check_Btn");
            // Consent is given first, because without it the start button only shows the tip.
            Click("startBtn");
            BY_AccountLoginPanel account = BY_AccountLoginPanel.GetInstance();
            Assert.True(On(account));
            Assert.True(Depth(account) > Depth(first));
            BY_AlertPanel.GetInstance().Display("提示");
            BY_RulePanel.GetInstance().ShowRulePanelByStr("规则");
            Assert.True(Depth(BY_RulePanel.GetInstance()) > Depth(account));
            Assert.True(Depth(BY_AlertPanel.GetInstance()) > Depth(BY_RulePanel.GetInstance()));
            // Showing a hidden panel again raises it above the rule panel, but the alert, a Top
            // panel, stays above it.
            account.HidePanel();
            account.ShowPanel();
            Assert.True(Depth(account) > Depth(BY_RulePanel.GetInstance()));
            Assert.True(Depth(BY_AlertPanel.GetInstance()) > Depth(account));

            // ReleaseInstance destroys the panel; the next GetInstance loads a new one.
            BY_RulePanel rule = BY_RulePanel.GetInstance();
            // ReleaseInstance drops the instance at once. Unity destroys the object at the end of
            // the frame, and after that the overloaded == reports it as null.
            BY_RulePanel.ReleaseInstance();
            Assert.False(BY_RulePanel.CheckHaveInstance());
            World.Run(0.05f);
            Assert.True(rule == null);
            Assert.NotSame(rule, BY_RulePanel.GetInstance());
            BY_AccountLoginPanel.GetInstance().ShowPanel();
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PanelStates_ClicksCountOnlyWhenFullyOnScreen()
        {
            Open(consent: false);
            BY_AlertPanel alert = BY_AlertPanel.GetInstance();
            int confirmed = 0;
            // The click is ignored while the panel fades in. After 0.2 s the panel is fully shown
            // and a click would count.
            alert.Display("进入中", "", () => confirmed++);
            Click(OK);
            Assert.Equal(0, confirmed);
            World.Run(0.2f);

            // Leaving: the alpha goes back down, clicks are ignored, and the panel hides at the end.
            alert.LeaveScene();
            Click(OK);
            Assert.Equal(0, confirmed);
            World.Run(0.05f);
            Assert.True(alert.GetComponent<UIPanel>().alpha < 1f);
            World.Run(0.1f);
            Assert.False(On(alert));
            alert.EnterScene();
            World.Run(0.2f);
            Click(OK);
            Assert.Equal(1, confirmed);
        }

        [Fact]
        public void FirstLogin_ConsentButtonsLinksAgeTipsAndQuit()
        {
            Open(consent: false);
            BY_FirstLoginPanel first = BY_FirstLoginPanel.GetInstance();
            // The agent label shows the channel number followed by its name. The consent tick and
            // the account login button are hidden at first.
            Assert.Equal("10001测试", first.agent_name_lab.text);
            Assert.False(On(first.alert_check_spr) || On(first.accountLogin_btn));

            // Without consent a login shows the tip, which fades after 3 s.
            Click("startBtn");
            Assert.False(BY_AccountLoginPanel.CheckIsActive());
            Assert.Equal(1f, first.private_tips.alpha);
            World.Run(3.5f);
            Assert.InRange(first.private_tips.alpha, 0.01f, 0.99f);
            World.Run(1f);
            Assert.Equal(0f, first.private_tips.alpha);

            Click("alert_check_Btn");
            // The tick stores consent under the account-less key, and the start button then opens
            // account login.
            Assert.Equal(1, PlayerPrefs.GetInt("BY_NewProtocol_0"));
            Click("startBtn");
            Assert.True(BY_AccountLoginPanel.CheckIsActive());
            BY_AccountLoginPanel.GetInstance().HidePanel();

            // One to four buttons by the phone and WeChat flags, once consent is stored.
            int[,] flags = { { 1, 1 }, { 0, 1 }, { 1, 0 }, { 0, 0 } };
            string[] shown = { "accountLogin_btn weixinBtn phoneBtn", "startBtn weixinBtn", "accountLogin_btn phoneBtn", "startBtn" };
            for (int i = 0; i < 4; i++)
            {
                ChannelUntil.iIsPhoneLogin = flags[i, 0];
                ChannelUntil.iIsWeiXinLogin = flags[i, 1];
                BY_FirstLoginPanel.ReleaseInstance();
                first = BY_FirstLoginPanel.GetInstance();
                List<string> active = new List<string>();
                foreach (UIButton b in new[] { first.accountLogin_btn, first.startBtn, first.weixinBtn, first.phoneBtn })
                {
                    if (On(b)) active.Add(b.name);
                }
                Assert.Equal(shown[i], string.Join(" ", active));
            }
            World.Run(0.05f);
            // With consent stored, showing the first login panel opens the last login type's panel
            // straight away.
            first.ShowPanel(null);
            Assert.True(BY_AccountLoginPanel.CheckIsActive(), "with consent the last login type's panel opens at once");
            BY_AccountLoginPanel.GetInstance().HidePanel();

            // The age tip reuses the rule panel with its own title sprite and text.
            Click("shi_ling_ti_shi");
            BY_RulePanel rule = BY_RulePanel.GetInstance();
            Assert.True(On(rule));
            Assert.Equal("tf_shilingtishi", rule.titleSpr.spriteName);
            Assert.Equal("适龄提示", rule.ruleLab.text);

            Click("alert_service_btn");
            Click("yhxyLab");
            Click("yszcLab");
            // Each link opens one page, in the order clicked: support, then terms, then privacy.
            Assert.Equal(3, Application.OpenedURLs.Count);
            Assert.StartsWith("https://support.example/im_client/", Application.OpenedURLs[0]);
            Assert.Equal("https://privacy.example/tos.html", Application.OpenedURLs[1]);
            Assert.Equal("https://privacy.example/privacy1.html", Application.OpenedURLs[2]);

            // Quitting asks first. The question appears after the fade, and only its confirm
            // button quits.
            Click("alert_quit_btn");
            World.Run(0.2f);
            Assert.Equal("确认要退出游戏吗?", BY_AlertPanel.GetInstance().messageContent.text);
            Assert.False(Engine.QuitRequested);
            Click(OK);
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FirstLogin_RepairEmptiesTheResourceRootThenTheInstallerRefillsItAndTheGameStarts()
        {
            Open(consent: true);
            // A remembered account whose password key holds the current time, so after the repair
            // the account panel fills it in.
            MyPlayerPrefs.SetString("RememberInfo", "player01,abc123|");
            MyPlayerPrefs.SetString("abc123", DateTime.Now.Ticks.ToString());
            MyPlayerPrefs.SetInt("RememberPwd", 1);
            // The server's version reply as built: modules by CRC lists, then the login scene.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data", "version.json"), Path.Combine(World.Server.DataPath, "version.json"), true);
            string root = Global.GetReourceRoot();
            string keep = Path.Combine(World.Temp, "GameRes-kept");
            if (Directory.Exists(keep)) Directory.Delete(keep, true);
            // The resource root is copied aside and copied back in finally, because the repair
            // deletes everything under it.
            CopyTree(root, keep);
            try
            {
                // 120 files in three folders, enough for the deletion to take more than one frame.
                for (int i = 0; i < 120; i++)
                {
                    string file = Path.Combine(root, "repair", "m" + (i % 3), i + ".bundle");
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, "x");
                }
                Click("btn_reqRepair");
                World.Run(0.2f);
                Assert.StartsWith("修复过程中将要删除资源", BY_AlertPanel.GetInstance().messageContent.text);
                Click(OK);

                // The first 50 files go at once, the rest in the next frames, with the progress shown.
                BY_LoadPanel load = BY_LoadPanel.GetInstance();
                Assert.True(On(load));
                Assert.Matches("^正在删除资源中    [1-9][0-9]%$", load.transform.Find("loadingPart/percent").GetComponent<UILabel>().text);
                World.RunUntil(() => Engine.ActiveSceneName == "InstallerScene", "the installer scene");
                // The root is completely empty, and the flag that a full deletion ran is stored
                // before the installer scene loads.
                Assert.Empty(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
                Assert.Equal(1, PlayerPrefs.GetInt("Is_Delete_All_Resing"));

                // The installer fetches the game program and the modules again; the remembered account logs in.
                World.RunUntil(() => Engine.ActiveSceneName == "BY_Login_QQGame", "the login scene");
                World.Run(0.1f);
                Assert.Equal("player01", BY_AccountLoginPanel.GetInstance().account_input.value);
                Click(ACCOUNT + "loginBtn");
                GameStarts();
            }
            finally
            {
                // CopyTree overwrites files but never deletes any, so files the installer fetched
                // stay alongside the restored ones.
                CopyTree(keep, root);
            }
        }

        /// <summary>
        /// Copies every file under from to the same relative path under to, creating folders and
        /// overwriting existing files. Files that exist only in to are left alone, and empty
        /// folders are not copied.
        /// </summary>
        static void CopyTree(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        [Fact]
        public void FirstLogin_PhoneCacheKeepsFiveMostRecent()
        {
            Open(consent: false);
            BY_FirstLoginPanel first = BY_FirstLoginPanel.GetInstance();
            // Six numbers are added. The list keeps the five newest, newest first, so the first
            // one drops off.
            foreach (string tel in new[] { "13800000001", "13800000002", "13800000003", "13800000004", "13800000005", "13800000006" })
            {
                first.AddCachePhone(tel);
            }
            Assert.Equal("13800000006|13800000005|13800000004|13800000003|13800000002", PlayerPrefs.GetString("BY_PcAllTelPhone"));
            // Adding a number already in the list moves it to the front without duplicating it.
            // Deleting a number that is not listed changes nothing.
            first.AddCachePhone("13800000003");
            Assert.Equal("13800000003|13800000006|13800000005|13800000004|13800000002", PlayerPrefs.GetString("BY_PcAllTelPhone"));
            first.DelCachePhone("13800000005");
            first.DelCachePhone("13900000000");
            Assert.Equal("13800000003|13800000006|13800000004|13800000002", PlayerPrefs.GetString("BY_PcAllTelPhone"));
            // A zero ID or an empty phone stores nothing. A valid pair stores the ID under the
            // phone's key and moves that phone to the front of the list.
            first.UpdateUserIdByPhone("13800000002", 0);
            first.UpdateUserIdByPhone("", 7);
            Assert.False(PlayerPrefs.HasKey("BY_PcIdByTelPhone_13800000002"));
            first.UpdateUserIdByPhone("13800000002", 7);
            Assert.Equal(7, PlayerPrefs.GetInt("BY_PcIdByTelPhone_13800000002"));
            Assert.StartsWith("13800000002|", PlayerPrefs.GetString("BY_PcAllTelPhone"));
        }

        [Fact]
        public void AccountLogin_ChecksAsksConsentLogsInAndIsRemembered()
        {
            Open(consent: true);
            BY_AccountLoginPanel account = BY_AccountLoginPanel.GetInstance();
            Assert.True(On(account));
            // The ID mark starts ticked and the password mark unticked.
            Assert.True(On(account.ID_mark_spr));
            Assert.False(On(account.pwd_mark_spr));

            // The marks: remembering the password needs remembering the ID.
            Click("pwd_mark_frame");
            Assert.True(On(account.pwd_mark_spr));
            Click("ID_mark_frame");
            Assert.False(On(account.ID_mark_spr) || On(account.pwd_mark_spr));
            Click("pwd_mark_frame");
            Assert.True(On(account.ID_mark_spr) && On(account.pwd_mark_spr));

            Click(ACCOUNT + "loginBtn");
            // The account is checked first, then the password. "abc" is too short for the 6 to 16
            // character rule.
            Assert.Equal("请输入账号", TakeAlert());
            Type(ACCOUNT + "account_input", "player01");
            Type(ACCOUNT + "pwd_input", "abc");
            Click(ACCOUNT + "loginBtn");
            Assert.Equal("密码为6-16位字母或数字", TakeAlert());

            // Return logs in; an account that has not agreed is asked first.
            Type(ACCOUNT + "pwd_input", "wrong123");
            // Return logs in like the button does. player01 has no consent of its own, only the
            // account-less key, so the privacy panel opens and no login request is sent.
            World.Do("key Return");
            World.Run(0.05f);
            Assert.True(BY_PrivacyPanel.CheckIsActive());
            Assert.False(Sent(117));
            Click("cancel_btn");
            Assert.False(Sent(117));
            Click(ACCOUNT + "loginBtn");
            // Confirming consent sends the login (type 117), sets the login type to 1, hides the
            // panel and stores player01's consent.
            Click("confirm_btn_privacy");
            Assert.True(Sent(117));
            Assert.Equal(1, Global.m_loginType);
            Assert.False(On(account));
            Assert.Equal(1, PlayerPrefs.GetInt("BY_NewProtocol_player01"));

            // The server's message for a wrong password, then the panel again; the right one starts the game.
            World.RunUntil(() => !Sent(117), "the login reply");
            Assert.Equal("账号或密码错误", TakeAlert());
            Assert.True(On(account));
            Assert.Equal("", account.account_input.value);
            Assert.False(On(account.pwd_mark_spr));
            Click("pwd_mark_frame");
            Type(ACCOUNT + "account_input", "player01");
            Type(ACCOUNT + "pwd_input", "abc123");
            Click(ACCOUNT + "loginBtn");
            // Consent for player01 is already stored, so the correct password logs in without
            // asking again.
            Assert.False(BY_PrivacyPanel.CheckIsActive());
            GameStarts();

            // The next start fills the remembered account in; forgot password comes back; switch goes to phone login.
            ChannelUntil.iIsPhoneLogin = 1;
            // Both marks were ticked at login, so the reload fills in the account and the
            // password.
            World.Load("BY_Login_QQGame");
            World.Run(0.1f);
            Assert.Equal("player01", BY_AccountLoginPanel.GetInstance().account_input.value);
            Assert.Equal("abc123", BY_AccountLoginPanel.GetInstance().pwd_input.value);
            Click("fogetPwd");
            Assert.False(BY_AccountLoginPanel.CheckIsActive());
            Click("BY_LbResetPassWordPanel/alert_cancel_btn");
            Assert.True(BY_AccountLoginPanel.CheckIsActive());
            Click("BY_AccountLoginPanel/root/switchBtn");
            Assert.False(BY_AccountLoginPanel.CheckIsActive());
            Assert.True(BY_PhoneLoginPanel.CheckIsActive());
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>Waits for the login reply; the first login panel closes and the game program starts.</summary>
        static void GameStarts()
        {
            // Lines already in the log are counted first, so only a line written by this login
            // ends the wait.
            string log = Path.Combine(Global.GetReourceRoot(), "Catchfish.log");
            int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            World.RunUntil(() => File.Exists(log) && File.ReadAllLines(log).Length > before, "the game program");
            Assert.False(BY_FirstLoginPanel.CheckIsActive());
        }

        [Fact]
        public void AccountMemory_OrderExpiryDropdownAndDelete()
        {
            Open(consent: false);
            // RememberInfo holds account,password entries, each ending in a bar, oldest first.
            // Each password key holds the time it was saved, as ticks: one is 8 days old and one 6
            // days old. mid0001 has no password.
            MyPlayerPrefs.SetString("RememberInfo", "old0001,oldpass1|mid0001,|new0001,newpass1|");
            MyPlayerPrefs.SetString("oldpass1", DateTime.Now.AddDays(-8).Ticks.ToString());
            MyPlayerPrefs.SetString("newpass1", DateTime.Now.AddDays(-6).Ticks.ToString());
            MyPlayerPrefs.SetInt("RememberPwd", 1);
            BY_AccountLoginPanel.ReleaseInstance();
            BY_AccountLoginPanel account = BY_AccountLoginPanel.GetInstance();
            account.ShowPanel();

            // The last remembered is filled in; its password is under 7 days old.
            Assert.Equal("new0001", account.account_input.value);
            Assert.Equal("newpass1", account.pwd_input.value);
            Assert.True(On(account.pwd_mark_spr));
            // The dropdown lists entries newest first, the reverse of the stored order, and its
            // sprite changes to show it is open.
            Click(ACCOUNT + "dropdown");
            List<string> ids = new List<string>();
            foreach (UILabel l in account.account_container.GetComponentsInChildren<UILabel>())
            {
                ids.Add(l.text);
            }
            Assert.Equal(new[] { "new0001", "mid0001", "old0001" }, ids);
            Assert.Equal("sp_shang", account.dropdown_spr.spriteName);

            // Hover lights a row, a click selects it: the 8-day-old password is gone.
            World.Do("hover account_item(Clone)#3");
            Assert.Equal(0.65f, World.Find("account_item(Clone)/selected_spr#3").GetComponent<UISprite>().alpha);
            Assert.Equal(0.01f, World.Find("account_item(Clone)/selected_spr#2").GetComponent<UISprite>().alpha);
            // old0001's password is 8 days old, so selecting the row fills in the account with an
            // empty password and closes the list.
            Click("account_item(Clone)#3");
            Assert.Equal("old0001", account.account_input.value);
            Assert.Equal("", account.pwd_input.value);
            Assert.False(On(account.accountScrollView));

            Click(ACCOUNT + "dropdown");
            // Deleting row 2 removes mid0001. Once the panel hides, old0001 is stored without its
            // expired password.
            Click("account_item(Clone)/delete_btn#2");
            account.HidePanel();
            Assert.Equal("old0001,|new0001,newpass1|", MyPlayerPrefs.GetString("RememberInfo", ""));

            // The account logged in with goes last; a login without the ID mark forgets it.
            account.ShowPanel();
            Assert.Equal("new0001", account.account_input.value);
            account.account_input.value = "old0001";
            account.pwd_input.value = "oldpass2";
            // The logged-in account moves to the end of the stored list with its new password, so
            // it comes first in the dropdown.
            account.RecordMemoryState();
            Assert.Equal("new0001,newpass1|old0001,oldpass2|", MyPlayerPrefs.GetString("RememberInfo", ""));
            Assert.True(account.CheckPwdValid("oldpass2"));
            account.ID_mark_spr.gameObject.SetActive(false);
            account.account_input.value = "new0001";
            // With the ID mark off, a login removes the current account from the list.
            account.RecordMemoryState();
            Assert.Equal("old0001,oldpass2|", MyPlayerPrefs.GetString("RememberInfo", ""));

            // The dropdown follows the list: a new account is listed first and chosen, also after every row is deleted.
            for (int i = 0; i < 2; i++)
            {
                if (i == 1) account.RecordNewCreateAccount("old0001");
                account.RecordNewCreateAccount("made000" + i);
                account.ShowPanel();
                Assert.Equal("made000" + i, account.account_input.value);
                if (i == 0) Click(ACCOUNT + "dropdown"); // still open from before the hide
                Click(ACCOUNT + "dropdown");
                Assert.Equal(new[] { "made000" + i, "old0001" }, account.account_container.GetComponentsInChildren<UILabel>().Select(l => l.text));
                Click("account_item(Clone)/delete_btn#1");
                Click("account_item(Clone)/delete_btn#1");
            }
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CreateAccount_PictureCodeChecksSubmitAndTheNewAccountLogsIn()
        {
            Open(consent: true);
            // ConsoleLog captures console output, which is where the server prints the picture
            // code for each session.
            using (ConsoleLog log = new ConsoleLog())
            {
                // The link opens the panel, which fetches a picture code; cancel goes back.
                Click("account_Create_Btn");
                Assert.False(BY_AccountLoginPanel.CheckIsActive());
                // Opening the panel requests a picture code (119). Cancel goes back to account
                // login while the request is still pending.
                Assert.True(Sent(119));
                Click(CREATE + "alert_cancel_btn");
                Assert.True(BY_AccountLoginPanel.CheckIsActive());
                World.RunUntil(() => !Sent(119), "the picture code");
                Click("account_Create_Btn");
                World.RunUntil(() => !Sent(119), "the picture code");
                BY_CreateAccountPanel create = BY_CreateAccountPanel.GetInstance();
                Assert.NotNull(create.verification_code.mainTexture);
                // The picture code arrives as a texture that is 120 wide.
                Assert.Equal(120, create.verification_code.width);
                string session = BY_CreateAccountPanel.serverPicVerificationCode.sessionId;
                Click(CREATE + "verification_code");
                World.RunUntil(() => !Sent(119), "another picture code");
                // Becomes null when clicking the image brought back the same session, so the
                // assert only passes when a new code was fetched.
                session = BY_CreateAccountPanel.serverPicVerificationCode.sessionId == session ? null : BY_CreateAccountPanel.serverPicVerificationCode.sessionId;
                Assert.NotNull(session);

                // Each step: account|password|repeat|name|ID number|code|message.
                string[] steps =
                {
                    "||||||请输入账号",
                    "newuser1|12|||||密码为6-16位字母或数字",
                    "newuser1|newuser1|newuser1||||账号密码不能相同，请重新设置密码！",
                    "newuser1|pass1234|pass4321||||两次设置的密码不一致",
                    "newuser1|pass1234|pass1234|Tom|||姓名为2-10个汉字",
                    "newuser1|pass1234|pass1234|张三|11010519900307005||身份证号格式错误",
                    "newuser1|pass1234|pass1234|张三|110105199003070053||请输入验证码",
                };
                UIInput[] inputs = { create.account_input, create.password1_input, create.password2_input, create.name_input, create.idnumber_input, create.verification_input };
                for (int i = 0; i < steps.Length; i++)
                {
                    string[] step = steps[i].Split('|');
                    for (int j = 0; j < inputs.Length; j++) inputs[j].value = step[j];
                    // Even steps click the confirm button and odd steps press Return, so both ways
                    // submit the form.
                    World.Do(i % 2 == 0 ? "click " + CREATE + "alert_confirm_btn" : "key Return");
                    World.Run(0.05f);
                    Assert.Equal(step[6], TakeAlert());
                    // The typed account stays.
                    Assert.Equal(step[0], create.account_input.value);
                }

                // With the code the server printed, the account is made and account login shows it.
                string name = "new" + Environment.TickCount % 100000;
                create.account_input.value = name;
                create.password1_input.value = "pass1234";
                create.password2_input.value = "pass1234";
                // The digits the server printed for the current session.
                create.verification_input.value = System.Text.RegularExpressions.Regex.Match(log.Text, "picture code of session " + session + ": (\\d+)").Groups[1].Value;
                Click(CREATE + "alert_confirm_btn");
                Assert.True(Sent(121));
                World.RunUntil(() => !Sent(121), "the registration reply");
                // After registering, the panel closes and account login shows the new account,
                // ready for its password.
                Assert.False(BY_CreateAccountPanel.CheckIsActive());
                Assert.Equal(name, BY_AccountLoginPanel.GetInstance().account_input.value);
                Type(ACCOUNT + "pwd_input", "pass1234");
                Click(ACCOUNT + "loginBtn");
                GameStarts();
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void RegexHelper_Rules()
        {
            // Each check: the valid inputs, then the invalid ones; "" means valid.
            var rules = new (Func<string, string> check, string good, string bad)[]
            {
                (BY_RegexHelper.CheckJalberoAccount, "abc123 ABCdef1234567890", "abc12 abcdef12345678901 abc_123"),
                (BY_RegexHelper.CheckH5SwitchAccount, "abc123", "abc12 abc-123"),
                (BY_RegexHelper.CheckJalberoPassword, "123456 pass1234", "12345 pass_123"),
                (BY_RegexHelper.CheckPhoneNumber, "13912345678 19912345678", "12912345678 1391234567 139123456789"),
                (BY_RegexHelper.CheckName, "张三 欧阳修", "张 张三a 一二三四五六七八九十一"),
                (BY_RegexHelper.CheckIDNumber, "110101199003071234 11010119900307123X", "11010119900307123 1101011990030712345 11010119900307123Y"),
                (BY_RegexHelper.CheckSmsCode, "1234 123456", "123 1234567 12a4"),
                (BY_RegexHelper.CheckAccountID, "10086", "10o86"),
            };
            foreach (var rule in rules)
            {
                foreach (string good in rule.good.Split(' ')) Assert.Equal("", rule.check(good));
                foreach (string bad in rule.bad.Split(' ')) Assert.NotEqual("", rule.check(bad));
                Assert.NotEqual("", rule.check(""));
                Assert.NotEqual(rule.check(""), rule.check(rule.bad.Split(' ')[0]));
            }
        }

        [Fact]
        public void Privacy_ConsentPerAccountCallbackOnceAndLinks()
        {
            Open(consent: false);
            BY_PrivacyPanel privacy = BY_PrivacyPanel.GetInstance();
            int confirmed = 0;
            // Consent is kept per account. The callback runs once on confirm, and the links open
            // the two policy pages.
            privacy.ShowPanel("player01", () => confirmed++);
            Click("yhxy_lab");
            Click("yszc_lab");
            Assert.Equal(new[] { "https://privacy.gameportal.example/user-agreement.html", "https://privacy.gameportal.example/privacy-policy.html" }, Application.OpenedURLs);
            Click("confirm_btn_privacy");
            Assert.Equal(1, confirmed);
            Assert.False(On(privacy));
            Assert.Equal(1, PlayerPrefs.GetInt("BY_NewProtocol_player01"));
            Assert.Equal(0, PlayerPrefs.GetInt("BY_NewProtocol_player02"));
            // Opening the panel again without a callback and confirming does not run the earlier
            // callback a second time.
            privacy.OpenPanel();
            Click("confirm_btn_privacy");
            Assert.Equal(1, confirmed);
        }

        [Fact]
        public void Alert_Overloads()
        {
            Open(consent: false);
            BY_AlertPanel alert = BY_AlertPanel.GetInstance();
            UILabel confirmLab = alert.alert_confirm_btn.transform.Find("Background/Label").GetComponent<UILabel>();
            UILabel cancelLab = alert.alert_cancel2_btn.transform.Find("Background/Label").GetComponent<UILabel>();

            // The alpha tween brings it in.
            alert.Display("jalbero提示");
            Assert.Equal(0f, alert.GetComponent<UIPanel>().alpha);
            World.Run(0.2f);
            Assert.Equal((1f, "提示", "确认"), (alert.GetComponent<UIPanel>().alpha, alert.messageContent.text, confirmLab.text));
            Assert.False(On(alert.alert_cancel_btn));
            Click(OK);

            // The no-tip checkbox: no countdown, its callback runs only while ticked.
            List<string> calls = new List<string>();
            // With the no-tip checkbox shown, the countdown label stays empty. Ticking the box
            // does not close the alert.
            alert.Display("不提示", "好", () => calls.Add("ok"), true, () => calls.Add("cancel"), 5, null, true, () => calls.Add("notip"));
            World.Run(0.2f);
            Assert.Equal(("", "不再提示"), (alert.timeDelay.text, alert.noTipAgain_lab.text));
            Click("noTipAgain_click_spr");
            Assert.True(On(alert));
            // Cancel runs the cancel callback and then the no-tip callback, because the box is
            // ticked. The next alert's box is not ticked, so confirming runs only ok. This gives
            // cancel, notip, ok.
            Click(ALERT + "alert_cancel_btn");
            alert.Display("今日", "", () => calls.Add("ok"), false, null, 0, null, true, () => calls.Add("notip"), false, true, true);
            World.Run(0.2f);
            Assert.Equal("今日不再提示", alert.noTipAgain_lab.text);
            Click(OK);
            Assert.Equal(new[] { "cancel", "notip", "ok" }, calls);

            // Cancel down: confirm and cancel either side of the centre.
            alert.Display("下方", "", null, false, () => calls.Add("down"), 0, null, true, "算了");
            World.Run(0.2f);
            Assert.False(On(alert.alert_cancel_btn));
            Assert.Equal(-alert.alert_cancel2_btn.transform.localPosition.x, alert.alert_confirm_btn.transform.localPosition.x);
            Assert.Equal("算了", cancelLab.text);
            Click("alert_cancel2_btn");
            Assert.Equal("down", calls[^1]);
            // This alert has no cancel2 button and shows a 10-second countdown.
            alert.AddicitonDisplay("防沉迷");
            World.Run(0.2f);
            Assert.False(On(alert.alert_cancel2_btn));
            Assert.Equal("(10秒后自动关闭)", alert.timeDelay.text);
            Click(OK);

            // ClickCloseBtn goes the cancel way.
            alert.Display("关闭", "", null, true, () => calls.Add("closed"));
            World.Run(0.2f);
            // ClickCloseBtn runs the cancel callback when there is one and hides the alert. With
            // none, it only hides.
            alert.ClickCloseBtn();
            Assert.Equal("closed", calls[^1]);
            Assert.False(On(alert));
            int n = calls.Count;
            alert.Display("无取消");
            World.Run(0.2f);
            alert.ClickCloseBtn();
            Assert.Equal(n, calls.Count);
            Assert.False(On(alert));

            // The forced exits.
            alert.exceptionExitFun = () => calls.Add("exception");
            alert.exitGameFun = () => calls.Add("exit");
            alert.closeSocketFun = () => calls.Add("socket");
            alert.Display("普通");
            World.Run(0.2f);
            alert.DisplayExceptionExit("异常退出", "退出");
            World.Run(0.2f);
            Assert.Equal("异常退出", alert.messageContent.text);
            Assert.Equal("退出", confirmLab.text);
            World.Run(5f);
            Assert.Equal("exception", calls[^1]);
            Assert.False(On(alert));
            // The kick-out closes the socket at once. Confirming exits the game and opens the
            // real-name page.
            alert.AddictionCaseExitGame("您未实名认证,无法进入游戏", true);
            Assert.Equal("socket", calls[^1]);
            World.Run(0.2f);
            Click(OK);
            Assert.Equal("exit", calls[^1]);
            Assert.Equal("http://jkyx.qq.com/web2010/authoriz.htm", Application.OpenedURLs[^1]);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Alert_ForceAndCountdownRules()
        {
            Open(consent: false);
            BY_AlertPanel alert = BY_AlertPanel.GetInstance();
            int timedOut = 0;
            // Display returns whether the alert was shown. A non-forced alert is refused while
            // another is shown. The countdown label goes 3, then 2, and at the end runs the
            // timeout callback and hides.
            Assert.True(alert.Display("第一", "", null, false, null, 3, () => timedOut++));
            World.Run(0.2f);
            Assert.Equal("(3秒后自动关闭)", alert.timeDelay.text);
            Assert.False(alert.Display("第二"));
            Assert.Equal("第一", alert.messageContent.text);
            World.Run(1f);
            Assert.Equal("(2秒后自动关闭)", alert.timeDelay.text);
            World.Run(2f);
            Assert.Equal(1, timedOut);
            Assert.False(On(alert));

            // A forced one replaces a shown non-forced one, drops its countdown and stays shown.
            alert.Display("普通", "", null, false, null, 2, () => timedOut++);
            World.Run(0.2f);
            Assert.True(alert.Display("强制", "", null, false, null, 0, null, 1));
            World.Run(3f);
            Assert.True(On(alert));
            Assert.Equal("强制", alert.messageContent.text);
            Assert.Equal(1, timedOut);
            Assert.False(alert.Display("再强制", "", null, false, null, 0, null, 1));

            // A button stops the countdown.
            Click(OK);
            alert.Display("按钮", "", null, false, null, 2, () => timedOut++);
            World.Run(0.2f);
            Click(OK);
            World.Run(3f);
            Assert.Equal(1, timedOut);

            // Ignored calls leave the shown message as it is.
            alert.DisplayChangeTextColor("白", "", null, false, null, 0, null);
            World.Run(0.2f);
            alert.Display("第二");
            alert.Display("第二", "", null, false, null, 0, null, true, () => timedOut++);
            alert.DisplayWithColor("第三", "", null, false, null, 0, null, true, () => timedOut++, Vector3.zero);
            Assert.Equal(("白", new Vector3(0, 42, 0), Color.white, false), (alert.messageContent.text, alert.messageContent.transform.localPosition, alert.messageContent.color, On(alert.noTipAgain_box_spr)));
            Click(OK);
            Assert.Equal(1, timedOut);

            // A timeout callback may open the next alert, which keeps its own countdown.
            alert.Display("超时", "", null, false, null, 1, () => alert.Display("下一个", "", null, false, null, 2, () => timedOut++));
            World.Run(1.2f);
            Assert.Equal((true, "下一个"), (On(alert), alert.messageContent.text));
            World.Run(2f);
            Assert.Equal((2, false), (timedOut, On(alert)));

            // Forced ones still replace a normal one after a forced one was shown; a kick-out replaces a forced one.
            alert.Display("普通");
            Assert.True(alert.Display("强制", "", null, false, null, 0, null, 1));
            alert.closeSocketFun = () => timedOut = -1;
            alert.exitGameFun = () => timedOut = 9;
            alert.AddictionCaseExitGame("防沉迷踢出", true);
            Assert.Equal((-1, "防沉迷踢出"), (timedOut, alert.messageContent.text));
            World.Run(0.2f);
            Click(OK);
            Assert.Equal(9, timedOut);
        }

        [Fact]
        public void RuleTipAndLoadPanels()
        {
            Open(consent: false);
            BY_RulePanel rule = BY_RulePanel.GetInstance();
            rule.ShowRulePanelByStr("规则内容");
            Assert.Equal("tf_rule", rule.titleSpr.spriteName);
            Assert.Equal("规则内容", rule.ruleLab.text);
            BoxCollider box = rule.ruleLab.GetComponent<BoxCollider>();
            // The label's collider is sized to the label, so the whole rule text takes input.
            Assert.Equal(new Vector3(rule.ruleLab.width, rule.ruleLab.height, 0), box.size);
            // Close plays the hide animation. The panel is still shown at 0.3 s and hidden by 0.5
            // s.
            Click("BY_RulePanel/root/btnClose");
            Assert.Equal("eff_ui_xs", rule.GetComponent<Animation>().playing);
            World.Run(0.3f);
            Assert.True(On(rule));
            World.Run(0.2f);
            Assert.False(On(rule));

            BY_LoginTipPanel tip = BY_LoginTipPanel.GetInstance();
            int confirmed = 0;
            tip.ShowPanel("提示内容", () => confirmed++);
            Assert.Equal("提示内容", tip.txtDesc.text);
            // Confirm runs the callback and hides the tip. Close only hides it.
            Click("BY_LoginTipPanel/btnConfirm");
            Assert.Equal(1, confirmed);
            Assert.False(On(tip));
            tip.ShowPanel("再次", () => confirmed++);
            Click("BY_LoginTipPanel/btnClose");
            Assert.Equal(1, confirmed);
            Assert.False(On(tip));

            Global.LaunchVersion = "1.2.3";
            BY_LoadPanel.ReleaseInstance();
            BY_LoadPanel load = BY_LoadPanel.GetInstance();
            load.OpenPanel();
            Transform t = load.transform;
            Assert.Equal("版本号：1.2.3", t.Find("versionLabel").GetComponent<UILabel>().text);
            // The bar's width is the progress times the full width: 0.5 gives half.
            load.LoadUpdateProgress(0.5f, "下载中");
            int full = t.Find("loadingPart/progress_bg").GetComponent<UISprite>().width;
            Assert.Equal(full / 2, t.Find("loadingPart/progress_bg/progress").GetComponent<UISprite>().width);
            Assert.Equal("下载中    50%", t.Find("loadingPart/percent").GetComponent<UILabel>().text);
            Transform light = t.Find("loadingPart/progress_bg/progress_light");
            // The light is at x = 0 for 0.5 and at -full/4 for 0.25, which fits x = (progress -
            // 0.5) × full width. At 1 it is hidden.
            Assert.Equal(0f, light.localPosition.x);
            load.LoadUpdateProgress(0.25f, "下载中");
            Assert.Equal(-full / 4f, light.localPosition.x);
            load.LoadUpdateProgress(1f, "完成");
            Assert.False(On(light));

            // The backgrounds slide in turn: after 2 s, then every 5 s.
            World.Run(2.8f);
            Assert.Equal(-1440f, t.Find("bg0").localPosition.x);
            Assert.Equal(0f, t.Find("bg1").localPosition.x);
            World.Run(5f);
            Assert.Equal(0f, t.Find("bg0").localPosition.x);
            Assert.Equal(-1440f, t.Find("bg1").localPosition.x);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
