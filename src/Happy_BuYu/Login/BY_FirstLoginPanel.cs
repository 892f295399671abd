/*
 * Runs the first login screen. InitBase picks which login buttons to show from the channel's phone
 * and weixin flags and the saved consent flag, and registers the full-download and repair buttons.
 * ShowPanel keeps a close callback, labels the channel and may open the last-used login panel
 * straight away. Each login button first checks consent, which is held both in alert_check_spr's
 * active state and in the PlayerPrefs key BY_NewProtocol_0; without it a fading tip is shown
 * instead. The panel also keeps a most-recent-first list of up to five phone numbers in
 * PlayerPrefs, and its repair path deletes the resource folder file by file in coroutines before
 * reloading the installer scene.
 */
using Common.Util;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Happy_BuYu.Common;
using Happy_BuYu.UITool;
using HappyBuyu.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UniFramework.Event;
using UniFramework.Module;
using UnityEngine;
using UnityEngine.SceneManagement;
using YooAsset;

namespace Happy_BuYu.Login
{
    public class BY_FirstLoginPanel : BY_SingletonPanel<BY_FirstLoginPanel>
    {
        private const string PATH_SOUND_BGM = "bgm_47";

        /// <summary>
        /// Its alpha is set to 0 in InitBase, set to 1 by ShowPrivateTips, and faded back to 0 by
        /// HidePrivateTips.
        /// </summary>
        public UISprite private_tips;       //隐私协议勾选相关提示
        /// <summary>
        /// Every login click reads the active state of this sprite's GameObject as the consent
        /// flag; clicking alert_check_Btn toggles it.
        /// </summary>
        public UISprite alert_check_spr;        //隐私协议的状态,true表示是勾选了协议,false为没有勾选
        public UILabel yhxyLab;         //打开链接的文本
        public UILabel yszcLab;         //打开隐私策略链接的文本

        public UIButton alert_service_btn;      //客服按钮
        public UIButton alert_quit_btn;     //退出按钮
        public UISprite alert_check_Btn;        //勾选协议

        public static void InitPanelInfo()
        {
            // Gives the singleton base the anchor name and prefab path it uses to build this
            // panel.
            s_panelInfo = new BY_SingletonPanelInfo("CenterAnchor", "Login/prefab/BY_FirstLoginPanel");
        }

        public UISprite shi_ling_ti_shi;        //是否实名的提示

        public UILabel agent_name_lab;      //显示代理号 channelNum

        public UIButton phoneBtn;       //手机号登录
        public UIButton startBtn;       //开始游戏
        public UIButton weixinBtn;      //微信登录功能
        public UIButton accountLogin_btn;       //账号登录,开始游戏


        /// <summary>
        /// Run once by ClosePanel and then cleared; mLoginCB is handled the same way by
        /// ExecuteLoginCallBack.
        /// </summary>
        private System.Action mCallBack;
        private System.Action mLoginCB;

        /// <summary>
        /// Assigned only when no consent has been saved, and read when startBtn is clicked.
        /// </summary>
        private bool isPhoneLogin;      //这个是把手机号登录和开始游戏绑在一套里, false表示账号登录, true表示手机登录

        private GameObject btnAllUpdate;
        private GameObject btnReqRepair;        // 请求修复按钮
        /// <summary>
        /// totalFiles, completeCount and currDelCount are shared by the StartDelete and DeleteFile
        /// coroutines to track repair progress.
        /// </summary>
        private int totalFiles;
        private int completeCount;
        private int currDelCount;       // 当前进行删除操作的数量
        /// <summary>
        /// Upper bound of the per-frame loop in StartDelete, so at most this many DeleteFile
        /// coroutines start in one frame.
        /// </summary>
        private int maxDelCount = 50;       // 最大删除操作数量
        public override void InitBase()
        {
            base.InitBase();
            private_tips.alpha = 0.0f;
            gameObject.SetActive(false);

            // The layout depends on the channel flags only once consent has been saved. For
            // example, iIsPhoneLogin 1 with iIsWeiXinLogin 0 selects layout 2, which shows the
            // account and phone buttons. Flag values other than 0 or 1 leave the prefab's layout
            // unchanged. In this branch isPhoneLogin keeps its default of false.
            if (PlayerPrefs.GetInt("BY_NewProtocol_0", 0) == 1)
            {
                if (GlobalVO.ChannelUntil.iIsPhoneLogin == 1 && GlobalVO.ChannelUntil.iIsWeiXinLogin == 1)
                {      //手机号登录打开, 微信登录打开 : 四个按钮
                    SetButtonShowState(4);
                }
                else if (GlobalVO.ChannelUntil.iIsPhoneLogin == 0 && GlobalVO.ChannelUntil.iIsWeiXinLogin == 1)
                {      //手机号登录关闭, 微信登录打开 : 三个按钮
                    SetButtonShowState(3);
                }
                else if (GlobalVO.ChannelUntil.iIsPhoneLogin == 1 && GlobalVO.ChannelUntil.iIsWeiXinLogin == 0)
                {      //手机号登录打开, 微信登录关闭 : 两个按钮
                    SetButtonShowState(2);
                }
                else if (GlobalVO.ChannelUntil.iIsPhoneLogin == 0 && GlobalVO.ChannelUntil.iIsWeiXinLogin == 0)
                {      //手机号登录关闭, 微信登录关闭 : 一个按钮
                    SetButtonShowState(1);
                }
            }
            else {
                //手机登录:1 账号登录:0
                isPhoneLogin = GlobalVO.ChannelUntil.iIsPhoneLogin == 1;
                // Without saved consent only the start button is shown, and isPhoneLogin decides
                // which login panel it opens.
                SetButtonShowState(1);
            }


            // Both children must exist in the prefab, because reading .gameObject on a null Find
            // result throws.
            btnAllUpdate = transform.Find("root/btn_allUpdate").gameObject;
            // Registered so that OnClick can match clicks against btnAllUpdate and btnReqRepair.
            AddClick(btnAllUpdate);
            btnReqRepair = transform.Find("root/btn_reqRepair").gameObject;
            AddClick(btnReqRepair);
        }

        public void ShowPanel(System.Action callBack)
        {
            mCallBack = callBack;
            UpdatePanel();

            SetAgentName();
            // Set to true while this panel is open and back to false in ClosePanel.
            Global.m_bCallAuthenRes = true;

            // Runs before the panel is activated, so a remembered login panel can be opened in the
            // same call.
            CheckLaunchVersion();

            alert_check_spr.gameObject.SetActive(PlayerPrefs.GetInt("BY_NewProtocol_0", 0) == 1);  //根据是否第一次激活来决定是否选中

            gameObject.SetActive(true);
            SoundManager.Instance.PlaySound(PATH_SOUND_BGM);
        }

        #region  按上次登录方式打开登录界面
        /// <summary>
        /// When consent is already saved, reopens the login panel used last time. The stored type
        /// defaults to 1, which means account login.
        /// </summary>
        void CheckLaunchVersion()
        {
            alert_check_spr.gameObject.SetActive(PlayerPrefs.GetInt("BY_NewProtocol_0", 0) == 1);  //根据是否第一次激活来决定是否选中

            if (alert_check_spr.gameObject.activeSelf)
            { // 已勾选隐私协议时，直接打开上次使用的登录界面

                int lastLoginType = PlayerPrefs.GetInt("BY_LastLoginType", 1);
                // The phone panel opens only when the stored type is 2 and phone login is enabled.
                // Stored type 2 with iIsPhoneLogin 0 falls back to the account panel.
                if (GlobalVO.ChannelUntil.iIsPhoneLogin == 1 && lastLoginType == 2)
                {     //手机号登录
                    BY_PhoneLoginPanel.GetInstance().ShowPanel();
                }
                else {        //默认是账号登录
                    BY_AccountLoginPanel.GetInstance().ShowPanel();
                }
            }
        }
        #endregion

        #region 代理号显示
        /// <summary>
        /// 显示代理号及运行环境
        /// </summary>
        private void SetAgentName()
        {
            // A suffix is added by run type: 3 only when agentId equals g_iDirectChannel, 2
            // always, and 1 always. Any other case leaves the bare channel number.
            agent_name_lab.text = GlobalVO.ChannelUntil.GetChannelNum();        //显示代理号
            if (GlobalVO.BY_CenterServerManage.m_iRunType == 3 && Global.agentId == Global.g_iDirectChannel)      //定向
            {
                agent_name_lab.text += "定向";
            }
            else if (GlobalVO.BY_CenterServerManage.m_iRunType == 2)      //测试
            {
                agent_name_lab.text += "测试";
            }
            else if (GlobalVO.BY_CenterServerManage.m_iRunType == 1)      //本地
            {
                agent_name_lab.text += "本地";
            }
        }
        #endregion

        //设置按钮显示
        private void SetButtonShowState(int showBtnNum)
        {
            // Each layout puts its buttons on the row y = -204. Layout 1 centres the start button,
            // layouts 2 and 3 use x -203.5 and 224, and layout 4 spreads three buttons at -260, 0
            // and 260. Values outside 1 to 4 change nothing.
            if (showBtnNum == 1)
            {//一个按钮
                accountLogin_btn.gameObject.SetActive(false);
                startBtn.gameObject.SetActive(true);
                startBtn.gameObject.transform.localPosition = new Vector3(0, -204, 0);
                phoneBtn.gameObject.SetActive(false);
                weixinBtn.gameObject.SetActive(false);
            }
            else if (showBtnNum == 2)
            {//两个按钮
                accountLogin_btn.gameObject.SetActive(true);
                accountLogin_btn.gameObject.transform.localPosition = new Vector3(-203.5f, -204, 0);
                startBtn.gameObject.SetActive(false);
                phoneBtn.gameObject.SetActive(true);
                phoneBtn.gameObject.transform.localPosition = new Vector3(224, -204, 0);
                weixinBtn.gameObject.SetActive(false);
            }
            else if (showBtnNum == 3)
            {//三个按钮
                accountLogin_btn.gameObject.SetActive(false);
                startBtn.gameObject.SetActive(true);
                startBtn.gameObject.transform.localPosition = new Vector3(-203.5f, -204, 0);
                phoneBtn.gameObject.SetActive(false);
                weixinBtn.gameObject.SetActive(true);
                weixinBtn.gameObject.transform.localPosition = new Vector3(224, -204, 0);
            }
            else if (showBtnNum == 4)
            {//四个按钮 微信登录, 手机号登录, 账号登录, 
                accountLogin_btn.gameObject.SetActive(true);
                accountLogin_btn.gameObject.transform.localPosition = new Vector3(-260, -204, 0);
                startBtn.gameObject.SetActive(false);
                weixinBtn.gameObject.SetActive(true);
                weixinBtn.gameObject.transform.localPosition = new Vector3(0, -204, 0);
                phoneBtn.gameObject.SetActive(true);
                phoneBtn.gameObject.transform.localPosition = new Vector3(260, -204, 0);
            }
        }

        #region 创建按钮
        /// <summary>
        /// 账号登录按钮
        /// </summary>
        private void CreateButtonAccountLogin()
        {
            // Builds an account login button in code, parented beside accountLogin_btn, with a
            // sprite, a label, a collider and the same consent check as OnClick.
            GameObject obj = new GameObject();
            obj.name = "account_Login_Btn";
            obj.transform.SetParent(accountLogin_btn.transform.parent);
            obj.AddComponent(typeof(UISprite));

            // Has to come after AddComponent(typeof(UISprite)), because SetBtnSpr configures that
            // component.
            SetBtnSpr(obj, "btn_lv_da");        //按钮的背景,大绿色
            //SetBtnLbl结尾几个参数,一个是文字的颜色,第二个是文字的渐变,第三个字体的阴影
            GameObject objLabel = new GameObject();
            objLabel.name = "account_Login_lbl";
            objLabel.transform.SetParent(obj.transform);

            // The arguments are the text, then gradientTop, gradientBottom and shadowColor.
            SetBtnLbl(objLabel, "账号登录", new Color(0.01f, 0.34f, 0.26f), new Color(0.0f, 0.5f, 0.31f), new Color(0.26f, 1.0f, 0.0f));
            SetBtnClick(obj);
            UIEventListener.Get(obj).onClick += (go) =>
            {
                if (!alert_check_spr.gameObject.activeSelf)
                {
                    ShowPrivateTips();
                    return;
                }
                BY_AccountLoginPanel.GetInstance().ShowPanel();
            };

            //设置按钮的位置和和显示状态
            obj.transform.localPosition = new Vector3(204, -204, 0);
            obj.SetActive(true);
        }

        /// <summary>
        /// 手机登录按钮
        /// </summary>
        private void CreateButtonPhoneLogin()
        {
            // Same construction as CreateButtonAccountLogin, but with the yellow sprite, the phone
            // label and the phone login panel.
            GameObject obj = new GameObject();
            obj.name = "phone_Login_Btn";
            obj.transform.SetParent(accountLogin_btn.transform.parent);
            obj.AddComponent(typeof(UISprite));
            SetBtnSpr(obj, "btn_huang_da");     //按钮的背景,大黄色

            //SetBtnLbl,字体颜色,渐变,文字阴影
            GameObject objLabel = new GameObject();
            objLabel.name = "phone_Login_lbl";
            objLabel.transform.SetParent(obj.transform);
            SetBtnLbl(objLabel, "手机号登录", new Color(0.76f, 0.26f, 0.06f), new Color(0.87f, 0.34f, 0.11f), new Color(1f, 0.98f, 0f));

            SetBtnClick(obj);
            UIEventListener.Get(obj).onClick += (go) =>
            {
                if (!alert_check_spr.gameObject.activeSelf)
                {
                    ShowPrivateTips();
                    return;
                }
                BY_PhoneLoginPanel.GetInstance().ShowPanel();
            };

            //设置按钮的位置和和显示状态
            obj.transform.localPosition = new Vector3(-204, -204, 0);
            obj.SetActive(true);
        }

        /// <summary>
        /// 开始游戏按钮
        /// </summary>
        private void CreateButtonStartPlay(bool isPhoneLogin)
        {
            // The isPhoneLogin parameter hides the field of the same name; the click lambda
            // captures the value passed in.
            GameObject btn = new GameObject();
            btn.name = "start_game_Btn";
            btn.transform.SetParent(accountLogin_btn.transform.parent);
            btn.AddComponent(typeof(UISprite));
            SetBtnSpr(btn, "btn_huang_da");     //按钮的背景,大黄色

            //SetBtnLbl,字体颜色,渐变,文字阴影
            GameObject startGameLbl = new GameObject();
            startGameLbl.name = "start_game_lbl";
            startGameLbl.transform.SetParent(btn.transform);
            SetBtnLbl(startGameLbl, "开始游戏", new Color(0.76f, 0.26f, 0.06f), new Color(0.87f, 0.34f, 0.11f), new Color(1f, 0.98f, 0f));

            SetBtnClick(btn);
            UIEventListener.Get(btn).onClick += (go) =>
            {
                if (!alert_check_spr.gameObject.activeSelf)
                {
                    ShowPrivateTips();
                    return;
                }
                if (isPhoneLogin)
                {   //手机号登录开关打开的为true
                    BY_PhoneLoginPanel.GetInstance().ShowPanel();
                }
                else {
                    BY_AccountLoginPanel.GetInstance().ShowPanel();
                }
            };

            //设置按钮的位置和和显示状态
            btn.transform.localPosition = new Vector3(0, -204, 0);
            btn.SetActive(true);
        }

        private void SetBtnClick(GameObject obj)        //设置按钮的点击区域
        {
            // The 210 x 80 hit area is slightly smaller than the 220 x 88 sprite set in SetBtnSpr.
            obj.AddComponent<BoxCollider>();
            obj.GetComponent<BoxCollider>().size = new Vector3(210, 80, 1);     //点击区域
            obj.AddComponent<UIButtonScale>();      //按钮的缩放动画啥的
        }

        private void SetBtnLbl(GameObject obj, String lbl, Color gradientTop, Color gradientBottom, Color shadowColor)        //设置按钮的文字
        {
            obj.transform.localScale = Vector3.one;     //局部缩放
            obj.transform.localPosition = new Vector3(0, 2, 0);
            obj.AddComponent(typeof(UILabel));
            obj.GetComponent<UILabel>().depth = 30;
            obj.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            // Borrows the font of the desLab child under alert_check_Btn, so that child must
            // exist.
            obj.GetComponent<UILabel>().trueTypeFont = alert_check_Btn.transform.Find("desLab").gameObject.GetComponent<UILabel>().trueTypeFont;
            obj.GetComponent<UILabel>().text = lbl;
            obj.GetComponent<UILabel>().fontSize = 33;
            obj.GetComponent<UILabel>().applyGradient = true;       //是否需要渐变效果
            obj.GetComponent<UILabel>().gradientTop = gradientTop;
            obj.GetComponent<UILabel>().gradientBottom = gradientBottom;
            obj.GetComponent<UILabel>().effectStyle = UILabel.Effect.Shadow;
            obj.GetComponent<UILabel>().effectColor = shadowColor;
            obj.GetComponent<UILabel>().effectDistance = new Vector2(2, 2);
        }

        private void SetBtnSpr(GameObject obj, string sprName)      //设置按钮的图片资源
        {
            // Borrows its atlas from the loading screen's bg_black sprite, found through the
            // object named "God" and its BY_LoginMain component; that path must resolve.
            GameObject loadingSpriteGo = GameObject.Find("God").GetComponent<BY_LoginMain>().m_loadingGo.transform.Find("LoadCamera/Anchor_Center/LoadPanel/bg_black").gameObject;     //获取资源包里的升级图片
            obj.GetComponent<UISprite>().atlas = loadingSpriteGo.GetComponent<UISprite>().atlas;    //load_logo图片
            obj.GetComponent<UISprite>().spriteName = sprName;  //图片名字 "btn_huang"最大黄色, "btn_lv"最大绿色    
            obj.GetComponent<UISprite>().depth = 25;
            // MakePixelPerfect runs first, and the fixed 220 x 88 size then overrides its result.
            obj.GetComponent<UISprite>().MakePixelPerfect();
            obj.GetComponent<UISprite>().height = 88;       // 小88, 中120, 大130
            obj.GetComponent<UISprite>().width = 220;       //小 172, 中180, 大220
        }



        #endregion


        /// <summary>
        /// Compares the clicked object with each known control in turn, and the first match is
        /// handled.
        /// </summary>
        protected override void OnClick(GameObject go)
        {
            if (go == accountLogin_btn.gameObject)
            {
                if (!alert_check_spr.gameObject.activeSelf)
                {
                    ShowPrivateTips();
                    return;
                }
                BY_AccountLoginPanel.GetInstance().ShowPanel();
            }
            else if (go == phoneBtn.gameObject)
            {
                //手机号登录
                if (!alert_check_spr.gameObject.activeSelf)
                {
                    ShowPrivateTips();
                    return;
                }
                BY_PhoneLoginPanel.GetInstance().ShowPanel();
            }
            else if (go == startBtn.gameObject)
            {
                if (!alert_check_spr.gameObject.activeSelf)
                {
                    ShowPrivateTips();
                    return;
                }
                if (isPhoneLogin)
                {   //手机号登录开关打开的为true
                    BY_PhoneLoginPanel.GetInstance().ShowPanel();
                }
                else {
                    BY_AccountLoginPanel.GetInstance().ShowPanel();
                }
            }
            else if (go == weixinBtn.gameObject)
            { //微信登录按钮
                if (!alert_check_spr.gameObject.activeSelf)
                {
                    //未勾选隐私协议的处理
                    ShowPrivateTips();
                    return;
                }
                BY_WeiXinLoginPanel.GetInstance().ShowPanel();
            }
            else if (go == shi_ling_ti_shi.gameObject)
            {//实名制
                BY_RulePanel.GetInstance().ShowAgeTips();
            }
            else if (go == alert_service_btn.gameObject)
            {//客服按钮
                // Adds a random userId from 100000 to 999998 to the support URL, since
                // Random.Range with int arguments excludes the upper bound.
                Application.OpenURL("https://support.example/im_client/?web_plugin_id=YOUR_WEB_PLUGIN_ID&userId=" + UnityEngine.Random.Range(100000, 999999).ToString());
            }
            else if (go == alert_quit_btn.gameObject)
            {//退出按钮
                // Application.Quit runs only from the confirm callback of the alert.
                BY_AlertPanel.GetInstance().Display("确认要退出游戏吗?", "", () =>
                {
                    Application.Quit();
                }, false, null, 10, null, true);
            }
            else if (go == yhxyLab.gameObject)
            {//打开隐私协议页面, 打开链接
                Application.OpenURL("https://privacy.example/tos.html");
            }
            else if (go == yszcLab.gameObject)
            {//打开隐私策略页面, 打开链接
                Application.OpenURL("https://privacy.example/privacy1.html");
            }
            else if (go == alert_check_Btn.gameObject)
            {//隐私协议框的状态
                // Toggles the flag and saves it right away, so the next InitBase and ShowPanel
                // read the new state.
                alert_check_spr.gameObject.SetActive(!alert_check_spr.gameObject.activeSelf);
                PlayerPrefs.SetInt("BY_NewProtocol_0", alert_check_spr.gameObject.activeSelf ? 1 : 0);
            }
            else if (go == btnAllUpdate)
            {
                OnBtnAllUpdateClick();
            }
            else if (go == btnReqRepair)
            {
                OnBtnReqRepairClick();
            }

        }

        /// <summary>
        /// Shows the tip fully, then after 3 s HidePrivateTips takes 0.1 off the alpha every 0.1 s,
        /// about 1 s in total. CancelInvoke first means a repeated click restarts the 3 s wait
        /// instead of starting a second fade.
        /// </summary>
        private void ShowPrivateTips()
        {
            private_tips.alpha = 1.0f;
            CancelInvoke("HidePrivateTips");
            InvokeRepeating("HidePrivateTips", 3.0f, 0.1f);
        }

        private void HidePrivateTips()
        {
            private_tips.alpha -= 0.1f;
            if (private_tips.alpha <= 0.0f)
            {
                private_tips.alpha = 0.0f;
                CancelInvoke("HidePrivateTips");
            }
        }

        public void ClosePanel()
        {
            // Hides the panel and clears the m_bCallAuthenRes flag that ShowPanel set, then runs
            // the ShowPanel callback at most once.
            gameObject.SetActive(false);
            Global.m_bCallAuthenRes = false;
            if (mCallBack != null)
            {
                mCallBack();
                mCallBack = null;
            }
        }

        public void SetLoginCallBack(System.Action cb)
        {
            mLoginCB = cb;
        }

        public void ExecuteLoginCallBack()
        {
            if (mLoginCB != null)
            {
                mLoginCB();
                mLoginCB = null;
            }
        }

        public void UpdatePanel()
        {
        }

        #region 顶部History登录账号

        /// <summary>
        /// Numbers are stored joined by '|'. An empty stored string returns an empty list, because
        /// Split would otherwise give a single empty entry.
        /// </summary>
        private List<string> GetAllCachePhone()
        {
            string telPhoneStr = PlayerPrefs.GetString("BY_PcAllTelPhone", "");
            if (telPhoneStr == "")
            {
                return new List<string>();
            }
            else {
                return new List<string>(telPhoneStr.Split('|'));
            }
        }

        /// <summary>
        /// Keeps the list most recent first with at most five entries. For "a|b|c|d|e", adding "f"
        /// gives "f|a|b|c|d", adding "c" gives "c|a|b|d|e", and adding "a" writes nothing.
        /// </summary>
        public void AddCachePhone(string tel)
        {
            List<string> tempTel = GetAllCachePhone();
            int index = tempTel.IndexOf(tel);       //存储了指定元素的索引,如果元素不存在,则为-1;
            if (index >= 0)
            {
                if (index == 0)         //存储过并且是第0的话,就可以不刷新历史界面了.
                {
                    return;
                }
                else {          //存储过的某一个元素
                    tempTel.RemoveAt(index);
                }
            }
            else if (tempTel.Count >= 5)
            {
                tempTel.RemoveAt(tempTel.Count - 1);        //删除最后一个
            }
            tempTel.Insert(0, tel);         //在第0个位置插入一个元素
            PlayerPrefs.SetString("BY_PcAllTelPhone", string.Join("|", tempTel));       //以|分隔保存所有登录历史
        }

        public void DelCachePhone(string tel)
        {
            var tempTel = GetAllCachePhone();
            int index = tempTel.IndexOf(tel);
            if (index >= 0)
            {
                tempTel.RemoveAt(index);
                PlayerPrefs.SetString("BY_PcAllTelPhone", string.Join("|", tempTel));
            }
        }

        private int GetUserIdByPhone(string tel)
        {
            // Returns 0 when no user id has been stored for this number.
            return PlayerPrefs.GetInt("BY_PcIdByTelPhone_" + tel, 0);
        }

        public void UpdateUserIdByPhone(string tel, int userId)
        {
            // An empty number or a zero id is ignored; otherwise the id is saved and the number
            // moves to the front of the history.
            if (tel == "" || userId == 0)
            {
                return;
            }
            PlayerPrefs.SetInt("BY_PcIdByTelPhone_" + tel, userId);
            AddCachePhone(tel);
        }

        #endregion


        /// <summary>
        /// 下载完整包
        /// </summary>
        private void OnBtnAllUpdateClick()
        {
            // After confirmation, IsDownloadAll stays true while the download runs. The progress
            // callback drives BY_LoadPanel, and completion clears the flag and hides the load
            // panel.
            BY_AlertPanel.GetInstance().Display("下载完整资源包预估花费5-15分钟,下载过程中将无法进入游戏,请您确认是否需要下载完整资源包?", "", () =>
            {
                Global.IsDownloadAll = true;
                BY_LoadPanel.GetInstance().OpenPanel();
                BY_LoadPanel.GetInstance().LoadUpdateProgress(0f, "正在下载资源中...");

                YooAssetInit.Instance.StartDownloadInGame(
                (float percent, string tips) =>
                {
                    BY_LoadPanel.GetInstance().LoadUpdateProgress(percent, tips);
                },
                () =>
                {
                    Global.IsDownloadAll = false;
                    BY_LoadPanel.GetInstance().HidePanel();
                });

            }, false, null, 10, null, true);
        }

        /// <summary>
        /// 请求修复按钮
        /// </summary>
        private void OnBtnReqRepairClick()
        {
            BY_AlertPanel.GetInstance().Display("修复过程中将要删除资源,修复完成后会重新下载缺失资源，请您确认是否进行修复?", "", () =>
            {
                // The deletion runs as a coroutine so the load panel can show progress between
                // frames.
                StartCoroutine(StartDelete());
            }, false, null, 10, null, true);
        }

        /// <summary>
        /// 删除资源
        /// </summary>

        private void DeleteAllRes()
        {
            // Deletes everything in one call and then follows the same teardown and scene load
            // that StartDelete ends with.
            IOHelper.DeleteDirectoryKeepRoot(Global.GetReourceRoot());
            Global.isQuitApp = false;
            UniFramework.Event.UniEvent.Destroy();
            YooAsset.YooAssets.Destroy();
            SceneManager.LoadScene("InstallerScene");
        }

        private IEnumerator StartDelete()
        {
            BY_LoadPanel.GetInstance().OpenPanel();
            BY_LoadPanel.GetInstance().LoadUpdateProgress(0f, "正在删除资源中");

            //资源文件被删除之后，依旧需要执行原生包的安装
            PlayerPrefs.SetInt("Is_Delete_All_Resing", 1);

            string path = Global.GetReourceRoot();
            // A missing root folder is made empty, so the repair still ends in the installer scene.
            if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);

            // 获取所有文件
            string[] files = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
            List<string> filesList = files.ToList();

            // 文件总数
            totalFiles = files.Length;

            // 循环直到全部删除完成
            while (completeCount < totalFiles)
            {
                // 根据分组大小，执行删除操作
                for (int j = currDelCount; j < maxDelCount; j++)
                {
                    if (filesList.Count == 0) break;

                    string file = filesList[0];
                    filesList.RemoveAt(0);
                    StartCoroutine(DeleteFile(file));
                }

                BY_LoadPanel.GetInstance().LoadUpdateProgress(completeCount * 1.00f / totalFiles, "正在删除资源中");
                yield return null;
            }

            // 删除文件夹
            IOHelper.DeleteDirectoryKeepRoot(Global.GetReourceRoot());
            BY_LoadPanel.GetInstance().HidePanel();
            Global.isQuitApp = false;
            UniFramework.Event.UniEvent.Destroy();
            // Event and asset systems are destroyed before the installer scene loads.
            YooAsset.YooAssets.Destroy();
            SceneManager.LoadScene("InstallerScene");
        }

        /// <summary>
        /// A failed delete is only logged and still counted as complete, so StartDelete's loop
        /// always reaches totalFiles.
        /// </summary>
        private IEnumerator DeleteFile(string filePath)
        {
            // 累积删除数量
            currDelCount++;

            // 删除文件
            try
            {
                File.Delete(filePath);
            }
            catch (Exception ex)
            {
                Debug.Log("删除文件失败：" + filePath + "  " + ex.Message);
            }

            // 累积完成数量，并减少当前删除数量
            completeCount++; currDelCount--;

            // Reports the fraction done after each file, e.g. 30 of 120 gives 0.25.
            BY_LoadPanel.GetInstance().LoadUpdateProgress(completeCount * 1.00f / totalFiles, "正在删除资源中");
            yield return null;
        }
    }
}
