/*
 * Limits the client to one unanswered HTTP request per message type, and builds the request
 * objects for the lobby's features and passes them to the dispatcher. All state is static and
 * shared. A dictionary maps each pending message type to the Time.time at which it was sent.
 * HttpSendMsg and HttpSendMsgInGame fill it, and GetMsgRes clears one entry when a reply arrives;
 * Update also clears entries after 20 seconds, and ClearReqMsg wipes them all. Update must run
 * every frame, because both the expiry and the 30-minute idle check against m_sendMsgTime (stamped
 * by both send helpers) live there. Most Send* methods fill a request definition and hand it to
 * one of the helpers with a message number, so they inherit the one-pending-per-type rule.
 */
using System.Collections.Generic;
using Happy_BuYu.Common;
using New.PokerCommon.NetMsgDef;
using UnityEngine;
using New.PokerCommon.Util;
using Happy_BuYu.UITool;
using DispatcherCenter;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.Login;


namespace Happy_BuYu.Lobby
{
    /// <summary>
    /// Has no instance members, so the pending map and the timestamps are shared by every caller in
    /// the process, lobby and in-game alike.
    /// </summary>
    public class BY_LbHttpMsgReq
    {
        /// <summary>
        /// The key is the message type number and the value is Time.time in seconds at dispatch.
        /// While a key is present, both send helpers refuse another request of that type. The key
        /// is removed by GetMsgRes (a reply), by Update (20 seconds old) or by ClearReqMsg. The key
        /// is the type alone, so two different requests that share a number compete for one slot.
        /// </summary>
        static Dictionary<int, float> m_dicSendReqMsg = new Dictionary<int, float>();//http msg 请求map
        public static int m_iCSendHeartTestCount = 0;
        public static int m_iCReciveHeartTestCount = 0;
        public static int m_iSReciveHeartTestCount = 0;
        public static int m_iHeartTestOutTime = 0;

        /// <summary>
        /// 清理信息
        /// </summary>
        public static void ClearReqMsg()
        {
            // Emptying the map unblocks every message type at once. Replies to requests sent
            // before the clear still arrive later, and GetMsgRes finds no entry for them and does
            // nothing.
            m_dicSendReqMsg.Clear();
            m_iCSendHeartTestCount = 0;
            m_iCReciveHeartTestCount = 0;
            m_iSReciveHeartTestCount = 0;
            m_iHeartTestOutTime = 0;
        }

        /// <summary>
        /// 收到回应
        /// </summary>
        /// <param name="byMsgType"></param>
        public static void GetMsgRes(int byMsgType)
        {
            // An unknown or already-removed type does nothing here. A reply whose entry has
            // expired or been cleared therefore leaves the map unchanged and does not affect a
            // newer request of another type.
            if (m_dicSendReqMsg.ContainsKey(byMsgType))
            {
                m_dicSendReqMsg.Remove(byMsgType);
            }
        }

        /// <summary>
        /// Holds the wall-clock time of the most recent send, in whole seconds (UtcNow.Ticks /
        /// TicksPerSecond). It starts at 0 and is set only by the two send helpers.
        /// </summary>
        public static long m_sendMsgTime = 0;
        /// <summary>
        /// 每帧调用
        /// </summary>
        public static void Update()
        {
            // While hadShow is false this logs on every frame and carries on. The idle-exit test
            // below also requires hadShow, so in that state only the expiry pass has any effect.
            if (!UserFobidden.PlatformAPI_WIN32.hadShow)
            {
                Debug.Log("backup");
            }

            // Uses the same unit as m_sendMsgTime: whole seconds counted from DateTime's year-1
            // origin. The integer division drops the fraction, so the idle check works at
            // one-second resolution.
            var curUtcSeconds = System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond;
            // 30*60*1 is 1800 seconds of no sends through the two helpers. If the last stamp is S,
            // the test is false at S+1800 and true from S+1801. Before any send, m_sendMsgTime is
            // 0, so the difference is the full count of seconds since year 1 and the test passes
            // as soon as hadShow is true. Nothing in this method updates m_sendMsgTime, so the
            // callback is invoked on every frame while the condition holds.
            if (curUtcSeconds - m_sendMsgTime > 30*60*1 && UserFobidden.PlatformAPI_WIN32.hadShow)//相差太大 需要显示退出界面
            {
                // The ?. operator makes this a no-op when the alert panel has no exit callback
                // assigned.
                BY_SingletonPanel<BY_AlertPanel>.GetInstance().exitGameFun?.Invoke();
            }
            
            // Skips allocating the key list on frames when nothing is pending, which is the usual
            // state between requests.
            if (m_dicSendReqMsg.Count > 0)
            {
                // Time.time is read once, so every entry in this pass is compared against the same
                // frame time.
                float curTime = Time.time;
                // Expired keys are collected first and removed after the loop. Removing from a
                // Dictionary while a foreach enumerates it throws InvalidOperationException.
                List<int> noSendMsgList = new List<int>();
                foreach (KeyValuePair<int, float> pair in m_dicSendReqMsg)
                {
                    // The comparison is strict. An entry sent at 100.0 survives a frame at exactly
                    // 120.0 and is dropped on the first later frame, for example 120.02. After
                    // that the type can be sent again, even though the old reply may still arrive.
                    if (curTime > pair.Value + 20.0f)
                    {
                        //这个消息已经20秒 没有返回了 强制空出来//20s
                        noSendMsgList.Add(pair.Key);
                    }
                }
                for (int i = 0; i < noSendMsgList.Count; i++)
                {
                    // Expiry goes through GetMsgRes, the same path a real reply uses, so both ways
                    // of clearing an entry behave identically.
                    GetMsgRes(noSendMsgList[i]);
                }
            }
        }

        /// <summary>
        /// 是否有未回应的消息超过1.5秒
        /// </summary>
        public static bool GetReqMsgLongTime()
        {
            // This is the same game-time clock the send helpers store, so the subtraction below is
            // in seconds of Time.time.
            float curTime = Time.time;
            foreach (KeyValuePair<int, float> pair in m_dicSendReqMsg)
            {
                // A request counts as slow at 1.5 seconds or more. An entry sent at 10.0 makes
                // this true from 11.5 onward. The method returns at the first slow entry, and
                // which entry is logged depends on dictionary enumeration order rather than send
                // order.
                if (curTime - pair.Value >= 1.50f)
                {
                    // The x6 format prints the type as at least six lowercase hex digits,
                    // zero-padded; type 117 prints as 000075.
                    Debug.Log("==============>ReqMsgLongTime:"+pair.Key.ToString("x6"));
                    return true;
                }
            }
            
            // Also returned when the map is empty, so callers get false when no requests are
            // outstanding.
            return false;
        }
        /// <summary>
        /// 游戏内http发送消息
        /// </summary>
        static void HttpSendMsgInGame(int byMsgType, object msg)
        {
            // The stamp is set before the duplicate check. A call that is blocked because its type
            // is still pending therefore still restarts the 30-minute idle timer in Update.
            m_sendMsgTime = System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond;
            if (!m_dicSendReqMsg.ContainsKey(byMsgType))
            {
                // The difference from HttpSendMsg is the third argument: the target comes from
                // BY_CenterServerManage.GetWebUrl(false) instead of the dispatcher's default.
                DispatcherUtil.SendMsg(byMsgType, msg, BY_CenterServerManage.GetWebUrl(false));
                // The entry is recorded right after dispatch. It stays until a reply calls
                // GetMsgRes, Update expires it after 20 seconds, or ClearReqMsg runs.
                m_dicSendReqMsg[byMsgType] = Time.time;
            }
            else
            {
                // A blocked attempt is dropped, not queued. This helper reports it as an error,
                // whereas HttpSendMsg drops it with no log.
                Debug.LogError("HttpMsgReq 上一个请求没有回应，不能再请求了 byMsgType = " + byMsgType);
            }
        }
        /// <summary>
        /// The default send path for these requests. It applies the same stamping and
        /// one-pending-per-type rule as HttpSendMsgInGame, but uses the dispatcher's default target
        /// and discards a duplicate silently.
        /// </summary>
        static void HttpSendMsg(int byMsgType, object msg)
        {
            // As in the in-game helper, the stamp comes before the check, so blocked calls still
            // count as activity for the idle check.
            m_sendMsgTime = System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond;
            if (!m_dicSendReqMsg.ContainsKey(byMsgType))
            {
                // The dispatcher receives the type number and the request object; the pending
                // entry below records only the type.
                DispatcherUtil.SendMsg(byMsgType, msg);
                // A request of the same type made before this entry is cleared never reaches
                // DispatcherUtil, and the caller gets no sign that it was dropped.
                m_dicSendReqMsg[byMsgType] = Time.time;
            }
        }
        /// <summary>
        /// 此消息号是否发送过
        /// </summary>
        /// <param name="byMsgType"></param>
        /// <returns></returns>
        public static bool MsgTypeWhetherSendReq(int byMsgType)
        {
            // True from dispatch until the entry is cleared. After the 20-second expiry in Update
            // it returns false even when no reply has come.
            if (m_dicSendReqMsg.ContainsKey(byMsgType))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 发送用户验证消息
        /// </summary>
        /// <param name="needGetTopFriend">是否需要拉取前几个朋友，0为不需要，其他同开始前4的数量</param>
        public static void SendUserAuthenReq(int needGetTopFriend)
        {
            Debug.Log("SendUserAuthenReq");
            // The parameter is copied unchanged into needSendTopFriend; this method does not check
            // its range.
            UserAuthenInsideReqDef mm = new UserAuthenInsideReqDef();
            mm.needSendTopFriend = needGetTopFriend;

            // Type 2 is also used by SendVersionCheckReq, so while either request is pending, a
            // call to the other is dropped without sending.
            HttpSendMsg(2, mm);
        }
        /// <summary>
        /// 购买物品
        /// </summary>
        /// <param name="iBuyGoodsId"></param>
        /// <param name="iShopType"></param>
        /// <param name="iCurrentPropNum"></param>
        /// <param name="iMoneyType"></param>
        /// <param name="iCurrentNum"></param>
        public static void SendBuyGoodsReq(int iShopType, int iBuyGoodsId, int iCurrentPropNum, int iMoneyType, int iCurrentNum)
        {
            Debug.Log("SendBuyGoodsReq");



            BuyGoodsReqDef mm = new BuyGoodsReqDef();
            mm.iShopType = iShopType;
            mm.iBuyGoodsId = iBuyGoodsId;
            mm.iCurrentPropNum = iCurrentPropNum;
            mm.iMoneyType = iMoneyType;
            mm.iCurrentNum = iCurrentNum;

            Debug.LogError("已废弃消息" + 777);
        }
        /// <summary>
        /// 道具开启
        /// </summary>
        /// <param name="iPropID">开启物品的id</param>
        public static void SendPropOpenReq(int iPropID, int iPropNum)
        {
            Debug.Log("SendPropOpenReq");

            PropOpenReqDef mm = new PropOpenReqDef();
            // The wire fields are named for boxes: iPropID fills iBoxID and iPropNum fills
            // iBoxNum.
            mm.iBoxID = iPropID;
            mm.iBoxNum = iPropNum;

            HttpSendMsg(6, mm);
        }

        /// <summary>
        /// 获取商店信息
        /// </summary>
        public static void SendGetShopInfoReq()
        {
            Debug.Log("SendGetSpeOfferGoodsReq");

            GetShopInfoReqDef mm = new GetShopInfoReqDef();

            Debug.LogError("已废弃消息" + 776);
        }

        /// <summary>
        /// 获取玩家当前拥有的德州积分
        /// </summary>
        public static void SendGetPokerPointReq()
        {
            Debug.Log("SendGetPokerPointReq");

            GetPokerPointReqDef mm = new GetPokerPointReqDef();

            Debug.LogError("已废弃消息" + 782);
        }
        /// <summary>
        /// 闲玩推广平台上报web请求
        /// </summary>
        public static void SendRandRegReq(int iAgentId,int iRegFlag, string szVersion, string szUdid, string szChannelUser)
        {
           
            Debug.Log("SendRandRegReq");
            RandRegReqDef mm = new RandRegReqDef();
            mm.iRegFlag = iRegFlag;
            mm.szUdid = szUdid;
            mm.szChannelUser = szChannelUser;
            Debug.Log("iRegFlag" + mm.iRegFlag);
            Debug.Log("szUdid" + mm.szUdid);
            HttpSendMsg(7, mm);
        }
        /// <summary>
        /// 找回账号请求
        /// </summary>
        public static void SendFindAccountReq(string szPhoneNum, string szPassword)
        {
            Debug.Log("SendFindAccountReq szPhoneNum:" + szPhoneNum);
            FindAccountReqDef mm = new FindAccountReqDef();
            mm.szPassword = szPassword;
            mm.szPhoneNum = szPhoneNum;
            // The phone number is written to the log, but the password is not.
            HttpSendMsg(28, mm);
        }

        /// <summary>
        /// 请求每日领取离线金币
        /// </summary>
        public static void SendDailyGetReq()
        {
            Debug.Log("SendDailyGetReq");

            DailyGetReqDef mm = new DailyGetReqDef();

            HttpSendMsg(17, mm);
        }

        /// <summary>
        /// 请求版本检查
        /// </summary>
        public static void SendVersionCheckReq()
        {
            Debug.Log("SendVersionCheckReq");

            VersionCheckReqDef mm = new VersionCheckReqDef();

            // This shares type 2 with SendUserAuthenReq, so the two requests block each other
            // while one is unanswered.
            HttpSendMsg(2, mm);
        }
        /// <summary>
        /// 请求激活状态
        /// </summary>
        public static void SendActiveReq()
        {
            Debug.Log("SendActiveReq");

            ActivateReqDef mm = new ActivateReqDef();

            // Like most senders here, a second call before the reply or the 20-second expiry sends
            // nothing.
            HttpSendMsg(BY_LbMsgType.HANDLE_ACTIVATE, mm);
        }
        /// <summary>
        /// 玩料理游戏结束信息上报
        /// </summary>
        /// <param name="iLastGunUUID">上一个炮管唯一标识ID</param>
        /// <param name="iCurrentGunUUID">当前炮管唯一标识ID</param>
        /// <param name="iGunID">当前炮ID</param>
        /// <param name="iGunLevel">当前炮等级</param>
        public static void SendGameEndReq(int iLastGunUUID, int iCurrentGunUUID, int iGunID, int iGunLevel)
        {
            Debug.Log("SendGameEndReq");

            GameEndReqDef mm = new GameEndReqDef();
            mm.iLastGunUUID = iLastGunUUID;
            mm.iCurrentGunUUID = iCurrentGunUUID;
            mm.iGunID = iGunID;
            mm.iGunLevel = iGunLevel;

            Debug.LogError("已废弃消息" + 772);
        }
        /// <summary>
        /// 评论奖励
        /// </summary>
        public static void SendCommentRewardReq()
        {
            Debug.Log("SendCommentRewardReq");

            CommentRewardReqDef mm = new CommentRewardReqDef();

            // This call bypasses HttpSendMsg. No pending entry is recorded, repeated calls are all
            // dispatched, and m_sendMsgTime is not updated, so this request does not reset the
            // idle timer.
            DispatcherUtil.SendMsg(BY_LbMsgType.COMMENT_SUCCESS, mm);
        }
        /// <summary>
        /// 领取VIP等级炮
        /// </summary>
        /// <param name="iVipLevel"></param>
        public static void SendReceiveVipGunReq(int iVipLevel)
        {
            Debug.Log("SendReceiveVipGunReq");

            ReceiveVipGunReqDef mm = new ReceiveVipGunReqDef();
            mm.iVipLevel = iVipLevel;
            Debug.LogError("已废弃消息" + 789);
        }
        /// <summary>
        /// 兑换道具
        /// </summary>
        /// <param name="iAwardType"></param>
        public static void SendExchangeAwardReq(int iAwardType, int iPropId, string szQQorPhone)
        {
            Debug.Log("SendExchangeAwardReq");

            ExchangeAwardReqDef mm = new ExchangeAwardReqDef();
            mm.iAwardType = iAwardType;
            mm.iPropId = iPropId;
            mm.szQQorPhone = szQQorPhone;

            Debug.Log("iAwardType" + iAwardType);
            Debug.Log("iPropId" + iPropId);
            Debug.Log("szQQorPhone" + szQQorPhone);

            Debug.LogError("已废弃消息" + 795);
        }

        public static void SendEquipGunSeatReq(int iPropId)
        {
            Debug.Log("SendEquipGunSeatReq");

            EquipGunSeatReqDef mm = new EquipGunSeatReqDef();
            mm.iPropId = iPropId;

            // The prop id is the only field set; HttpSendMsg applies the one-pending rule for
            // HANDLE_EQUIP_GUN_SEAT.
            HttpSendMsg(BY_LbMsgType.HANDLE_EQUIP_GUN_SEAT, mm);
        }

        /// <summary>
        /// 领取首冲奖励
        /// </summary>
        public static void SendReceiveFisrtChargeReq()
        {
            Debug.Log("SendReceiveFisrtChargeReq");

            ReceiveFisrtChargeReqDef mm = new ReceiveFisrtChargeReqDef();
            Debug.LogError("已废弃消息" + 797);
        }
        /// <summary>
        /// 检查是否可以破产领取处理
        /// </summary>
        public static void SendCheckInfullReq(int iTotalInfullNum)
        {
            Debug.Log("SendCheckInfullReq");

            CheckInfullReqDef mm = new CheckInfullReqDef();
            mm.iTotalInfullNum = iTotalInfullNum;

            // Goes through HttpSendMsgInGame rather than HttpSendMsg. The request is sent to the
            // URL from GetWebUrl(false), and a repeat made while one is pending is logged as an
            // error.
            HttpSendMsgInGame(BY_LbMsgType.HANDLE_CHECK_INFULL, mm);
        }
        /// <summary>
        /// 退出游戏需要通知后台
        /// </summary>
        public static void SendQuitReq()
        {
            Debug.Log("SendQuitReq");

            QuitReqDef mm = new QuitReqDef();
            // The quit notice follows the pending rule too. If a quit request of this type is
            // still unanswered, another call sends nothing.
            HttpSendMsg(BY_LbMsgType.HANDLE_QUIT, mm);
        }
        /// <summary>
        /// 兑换码兑换
        /// </summary>
        /// <param name="szExchangeCode"></param>
        public static void SendExchangeCodeReq(string szExchangeCode)
        {
            Debug.Log("SendExchangeCodeReq");

            ExchangeCodeReqDef mm = new ExchangeCodeReqDef();
            mm.szExchangeCode = szExchangeCode;

            // The code string is passed through as given; this method does no trimming or empty
            // check.
            HttpSendMsg(BY_LbMsgType.HANDLE_EXCHANGE_CODE, mm);
        }
        /// <summary>
        /// 炸弹解锁、解封、强化请求
        /// </summary>
        public static void SendForgePetGunReq()
        {
            Debug.Log("SendForgePetGunReq");

            ForgePetGunReqDef mm = new ForgePetGunReqDef();
            
            HttpSendMsg(105, mm);
        }
        /// <summary>
        /// 经验能量兑换
        /// </summary>
        public static void SendEnergyExchangeReq(int id,int num)
        {
            Debug.Log("SendEnergyExchangeReq");

          

            // Reuses the general GeneralInfoReq shape: id goes into operateType and num into
            // operateParam.
            GeneralInfoReq mm = new GeneralInfoReq();
            mm.operateType = id;
            mm.operateParam = num;
            HttpSendMsg(BY_LbMsgType.HANDLE_EXCHANGE_ENERGY, mm);
        }
        /// <summary>
        /// 分解材料请求
        /// </summary>
        /// <param name="iPropId">道具id</param>
        /// <param name="iPropNum">道具数目</param>
        public static void SendDecomposeMaterialReq(int iPropId, int iPropNum)
        {
            Debug.Log("SendDecomposeMaterialReq");

            DecomposeMaterialReqDef mm = new DecomposeMaterialReqDef();
            mm.iPropId = iPropId;
            mm.iPropNum = iPropNum;

            HttpSendMsg(BY_LbMsgType.HANDLE_DECOMPOSE_MATERIAL, mm);
        }
        /// <summary>
        /// 获取昵称
        /// </summary>
        /// <param name="iUserID"></param>
        public static void SendGetNickNameReq(int iUserID)
        {
            Debug.Log("SendGetNickNameReq");

            GetNickNameReqDef mm = new GetNickNameReqDef();
            mm.iUserID = iUserID;
            Debug.Log("iUserID" + iUserID);

            HttpSendMsg(BY_LbMsgType.HANDLE_GET_SZ_NICKNAME, mm);
        }
        /// <summary>
        /// 绑定码兑换
        /// </summary>
        public static void SendBindCodeReq()
        {
            Debug.Log("SendBindCodeReq");

            BindCodeReqDef mm = new BindCodeReqDef();
            
            HttpSendMsg(BY_LbMsgType.HANDLE_BIND_CODE, mm);
        }
        
        /// <summary>
        /// phoneNumber and code default to empty strings, so callers whose request type needs
        /// neither can pass only reqType.
        /// </summary>
        public static void SendLoginBindPhoneReq(int reqType ,string phoneNumber = "", string code = "")
        {
            BindLoginReqDef mm = new BindLoginReqDef();
            mm.reqType = reqType;
            mm.phoneNum = phoneNumber;
            mm.code = code;

            HttpSendMsg(BY_LbMsgType.HANDLE_BIND_LOGIN_PHONE, mm);
        }
        /// <summary>
        /// 装扮相关
        /// </summary>
        public static void SendEquipDressReq(int reqType,int operateParam)
        {
            EquipDressReqDef mm = new EquipDressReqDef();
            mm.reqType = reqType;
            mm.operateParam = operateParam;

            // SendBuyDressReq sends the same request class under the same type, so a pending call
            // from either method blocks the other.
            HttpSendMsg(BY_LbMsgType.HANDLE_EQUIP_DRESS, mm);
        }
        /// <summary>
        /// 称号相关
        /// </summary>
        public static void SendDressUpTitleReq(int reqType,int operateParam = 0)
        {
            // The object initializer sets the same two fields as a sequence of assignments would;
            // operateParam defaults to 0 when the caller passes only reqType.
            DressUpTitleReqDef mm = new DressUpTitleReqDef(){reqType = reqType,operateParam = operateParam};

            HttpSendMsg(BY_LbMsgType.HANDLE_DRESSUP_REQ, mm);
        }

        /// <summary>
        /// 验证支付口令
        /// </summary>
        /// <param name="szPresentPwd"></param>
        public static void SendVerifyPresentPwdReq(string szPresentPwd)
        {
            Debug.Log("SendVerifyPresentPwdReq");

            VerifyPresentPwdReqDef mm = new VerifyPresentPwdReqDef();
            mm.szPresentPwd = szPresentPwd;

            // The password string is copied unchanged into the request; it is not logged here.
            HttpSendMsg(BY_LbMsgType.HANDLE_VERIFY_PRESENT_PWD, mm);
        }
        /// <summary>
        /// 请求用户金币奖池投资信息
        /// </summary>
        public static void SendInvestInfoReq()
        {
            Debug.Log("SendInvestInfoReq");

            InvestInfoReqDef mm = new InvestInfoReqDef();
            HttpSendMsg(BY_LbMsgType.HANDLE_INVEST_INFO, mm);
        }
        /// <summary>
        /// 投资
        /// </summary>
        /// <param name="iInvestType">投资类型99或999</param>
        public static void SendInvestReq(int iInvestType)
        {
            Debug.Log("SendInvestReq");

            InvestReqDef mm = new InvestReqDef();
            // The parameter note lists 99 or 999, but the value is passed through as given with no
            // check here.
            mm.iInvestType = iInvestType;

            HttpSendMsg(BY_LbMsgType.HANDLE_INVEST, mm);
        }
        /// <summary>
        /// 领取玩家投资的收益
        /// </summary>
        /// <param name="iInvestType"></param>
        public static void SendReceiveYieldReq(int iInvestType)
        {
            Debug.Log("SendReceiveYieldReq");

            ReceiveYieldReqDef mm = new ReceiveYieldReqDef();
            mm.iInvestType = iInvestType;
            // Uses a different message type from SendInvestReq, so a pending investment does not
            // block a yield claim.
            HttpSendMsg(BY_LbMsgType.HANDLE_RECEIVE_YIELD, mm);
        }
        /// <summary>
        /// 请求快速报名比赛
        /// </summary>
        /// <param name="iMatchType"></param>
        public static void SendSignUpFastMtchReq(int iMatchType)
        {
            Debug.Log("SendSignUpFastMtchReq");

            SignUpFastMtchReqDef mm = new SignUpFastMtchReqDef();
            mm.iMatchType = iMatchType;

            // iMatchType is forwarded as given; the server reply is what settles whether the
            // sign-up succeeded.
            HttpSendMsg(BY_LbMsgType.HANDLE_SIGN_UP_FAST_MATCH, mm);
        }
        /// <summary>
        /// 请求qqpcmgr相关信息
        /// </summary>
        public static void SendQqpcmgrInfoReq()
        {
            Debug.Log("SendQqpcmgrInfoReq");

            QqpcmgrInfoReqDef mm = new QqpcmgrInfoReqDef();
            HttpSendMsg(BY_LbMsgType.HANDLE_QQPCMGR_INFO, mm);
        }
        /// <summary>
        /// 领取通天塔(幸运转盘)奖励
        /// </summary>
        public static void SendReceiveLuckyActivityReq()
        {
            Debug.Log("SendReceiveLuckyActivityReq");
            ReceiveLuckyActivityReqDef mm = new ReceiveLuckyActivityReqDef();

            Debug.LogError("已废弃消息" + 798);
        }
        /// <summary>
        /// 请求月度签到信息
        /// </summary>
        public static void SendQueryMonthDailySignReq()
        {
            Debug.Log("SendQueryMonthDailySignReq");

            QueryMonthDailySignReqDef mm = new QueryMonthDailySignReqDef();

            // The query and the award claim use different message types, so the award can be
            // requested while the query is still pending.
            HttpSendMsg(BY_LbMsgType.HANDLE_QUERY_MONTH_DAILY_SIGN, mm);
        }
        /// <summary>
        /// 领取月度签到奖励
        /// </summary>
        public static void SendGainMonthDailySignAwardReq()
        {
            Debug.Log("SendGainMonthDailySignAwardReq");

            GainMonthDailySignAwardReqDef mm = new GainMonthDailySignAwardReqDef();

            HttpSendMsg(BY_LbMsgType.HANDLE_GAIN_MONTH_DAILY_SIGN_AWARD, mm);
        }
        /// <summary>
        /// 签到补签
        /// </summary>
        public static void SendRetroactiveReq()
        {
            Debug.Log("SendRetroactiveReq");

            RetroactiveReqDef mm = new RetroactiveReqDef();

            // The request carries no fields; only the message type identifies the action.
            HttpSendMsg(BY_LbMsgType.HANDLE_RETROACTIVE, mm);
        }
        /// <summary>
        /// 购买商城物品协议
        /// </summary>
        public static void SendBuyItem(int buyItemId)
        {
            Debug.Log("SendBuyItem");

            BuyItemReqDef mm = new BuyItemReqDef();
            mm.buyItemId = buyItemId;

            // buyItemId is the only field set; a second purchase of any item is blocked until the
            // first reply or the 20-second expiry, because the pending key is the type, not the
            // item.
            HttpSendMsg(BY_LbMsgType.HANDLE_BUY_ITEM, mm);
        }
        /// <summary>
        /// 请求绝技信息
        /// </summary>
        public static void SendQueryFishSkill()
        {
            Debug.Log("SendQueryFishSkill");

            QueryFishSkillReqDef mm = new QueryFishSkillReqDef();

            HttpSendMsg(BY_LbMsgType.HANDLE_GET_FISH_SKILL_INFO, mm);
        }
        /// <summary>
        /// 学习鱼绝技
        /// </summary>
        public static void SendLearnFishSkill(int skillType,int skillLevel)
        {
            Debug.Log("SendLearnFishSkill");

            LearnFishSkillReqDef mm = new LearnFishSkillReqDef();
            mm.skillType = skillType;
            mm.skillLevel = skillLevel;

            // skillType and skillLevel are forwarded as given; a pending learn request blocks any
            // other learn request regardless of skill.
            HttpSendMsg(BY_LbMsgType.HANDLE_LEARN_FISH_SKILL, mm);
        }
        /// <summary>
        /// (解锁)绝技栏
        /// </summary>
        public static void SendEquimentFishSkill(int[] skillTypes)
        {
            Debug.Log("SendEquimentFishSkill");

            EquimentFishSkillReqDef mm = new EquimentFishSkillReqDef();
            // skillTypes needs at least three elements. Indexes 0, 1 and 2 fill skill1, skill2 and
            // skill3, and a shorter array throws IndexOutOfRangeException before anything is sent.
            // Any elements past the third are ignored.
            mm.skill1 = skillTypes[0];
            mm.skill2 = skillTypes[1];
            mm.skill3 = skillTypes[2];


            HttpSendMsg(BY_LbMsgType.HANDLE_EQUIMENT_FISH_SKILL, mm);
        }
        /// <summary>
        /// 请求合成鱼绝技
        /// </summary>
        public static void SendMergeReq(int itemId,int itemNum)
        {
            Debug.Log("SendMergeReq");

            MergeReqDef mm = new MergeReqDef();
            // itemId and itemNum go into fields named targetItem and targetNum.
            mm.targetItem = itemId;
            mm.targetNum = itemNum;

            HttpSendMsg(BY_LbMsgType.HANDLE_MERGE_SKILL_BOOK, mm);
        }

        /// <summary>
        /// 检测是否是pve活动时间
        /// </summary>
        public static void SendCheckIsPveTime(int roomType)
        {
            Debug.Log("SendCheckIsPveTime");

            CheckIsPveTimeReqDef mm = new CheckIsPveTimeReqDef();
            // roomType is the only field set.
            mm.roomType = roomType;

            HttpSendMsg(BY_LbMsgType.HANDLE_IS_PVE_IN_TIME, mm);
        }

        /// <summary>
        /// 请求行动力
        /// </summary>
        public static void SendRecoverHpReq()
        {
            Debug.Log("SendRecoverHpReq");

            RecoverHpReqDef mm = new RecoverHpReqDef();

            // The recovery request and SendGetHpInfoReq use separate types, so either can be sent
            // while the other is pending.
            HttpSendMsg(BY_LbMsgType.HANDLE_BLOOD_RECOVER, mm);
        }
        /// <summary>
        /// 获取行动力信息
        /// </summary>
        public static void SendGetHpInfoReq()
        {
            Debug.Log("SendGetHpInfoReq");

            GetHpInfoReqDef mm = new GetHpInfoReqDef();

            HttpSendMsg(BY_LbMsgType.HANDLE_GET_HP_INFO, mm);
        }
        /// <summary>
        /// 获取活动信息
        /// </summary>
        public static void SendGetActivityInfoReq()
        {
            Debug.Log("SendGetActivityReq");

            GetActivityInfoReqDef mm = new GetActivityInfoReqDef();
            
            Debug.LogError("已废弃消息" + 813);
        }
        /// <summary>
        /// 获取是否有新手任务可领取
        /// </summary>
        public static void SendGetNewerTaskInfoReq()
        {
            Debug.Log("SendGetNewerTaskInfoReq");

            GetNewerTaskInfoReqDef mm = new GetNewerTaskInfoReqDef();
            
            Debug.LogError("已废弃消息" + 814);
        }
        /// <summary>
        /// 领取新手任务奖励
        /// </summary>
        /// <param name="iTaskType">任务类型1、2、3、4</param>
        public static void SendReceiveNewerTaskAwardReq(int iTaskType)
        {
            Debug.Log("SendReceiveNewerTaskAwardReq");

            ReceiveNewerTaskAwardReqDef mm = new ReceiveNewerTaskAwardReqDef();
            
            mm.iTaskType = iTaskType;
            
            Debug.LogError("已废弃消息" + 815);
        }
        /// <summary>
        /// 查询每日任务信息
        /// </summary>
        public static void SendGetDailyTaskInfoReq()
        {
            Debug.Log("SendGetDailyTaskInfoReq");

            GetDailyTaskInfoReqDef mm = new GetDailyTaskInfoReqDef();
            Debug.LogError("已废弃消息" + 816);

        }
        /// <summary>
        /// 领取每日任务奖励
        /// </summary>
        public static void SendReceiveDailyTaskAwardReq(int iTaskId)
        {
            Debug.Log("SendReceiveDailyTaskAwardReq");

            ReceiveDailyTaskAwardReqDef mm = new ReceiveDailyTaskAwardReqDef();
            mm.iTaskId = iTaskId;
            Debug.LogError("已废弃消息" + 817);

        }
        /// <summary>
        /// 点击邀请好友
        /// </summary>
        public static void SendClickInviteFriendReq()
        {
            Debug.Log("SendClickInviteFriendReq");

            ClickInviteFriendReqDef mm = new ClickInviteFriendReqDef();
            
            Debug.LogError("已废弃消息" + 59);
        }

        public static void SendMailReq(int iFriendID,int iPropId,int iPropNum)
        {
        }
        public static void SendMailRecordReq()
        {
        }


        /// <summary>
        /// 请求清空消息数量
        /// </summary>
        public static void SendClearMessageNumReq()
        {
            Debug.Log("SendClearMessageNumReq");

            ClearMessageNumReqDef mm = new ClearMessageNumReqDef();
            Debug.LogError("已废弃消息" + 819);
        }
        /// <summary>
        /// 请求大厅幸运抽奖
        /// </summary>
        public static void SendLoginLotteryReq()
        {
            Debug.Log("SendLoginLotteryReq");

            LoginLotteryReqDef mm = new LoginLotteryReqDef();
            Debug.LogError("已废弃消息" + 820);
        }

        /// <summary>
        /// 请求vip幸运抽奖
        /// </summary>
        public static void SendVipLotteryReq(int reqType, int operateParam = 0)
        {
            Debug.Log("SendVipLotteryReq");

            VipLotteryReqDef mm = new VipLotteryReqDef();
            mm.reqType = reqType;
            mm.operateParam = operateParam;
            // reqType selects the action and operateParam defaults to 0, so an info-style call can
            // pass only reqType.
            HttpSendMsg(BY_LbMsgType.HANDLE_VIP_LOTTERY, mm);
        }
        /// <summary>
        /// 请求vip抽奖界面信息
        /// </summary>
        public static void SendGetVipLotteryInfoReq()
        {
            Debug.Log("SendGetVipLotteryInfoReq");

            GetVipLotteryInfoReqDef mm = new GetVipLotteryInfoReqDef();
            HttpSendMsg(BY_LbMsgType.HANDLE_GET_VIP_LOTTERY_INFO, mm);
        }
        /// <summary>
        /// 请求抽奖记录播报信息
        /// </summary>
        public static void SendGetLotteryAwardInfoReq()
        {
            Debug.Log("SendGetLotteryAwardInfoReq");

            GetLotteryAwardInfoReqDef mm = new GetLotteryAwardInfoReqDef();
            Debug.LogError("已废弃消息" + 821);
        }
        /// <summary>
        /// 请求代理信息
        /// </summary>
        public static void SendGetProxyInfoReq()
        {
            Debug.Log("SendGetProxyInfoReq");

            GetProxyInfoReqDef mm = new GetProxyInfoReqDef();
            Debug.LogError("已废弃消息" + 822);
        }
        /// <summary>
        /// 购买炮
        /// </summary>
        /// <param name="iBuyGunID">购买的炮id</param>
        public static void SendBuyGunReq(int iBuyGunID)
        {
            Debug.Log("SendBuyGunReq");

            BuyGunReqDef mm = new BuyGunReqDef();
            mm.iBuyGunID = iBuyGunID;
            // The gun id is the only field; a second purchase is blocked while the first is
            // pending.
            HttpSendMsg(BY_LbMsgType.HANDLE_BUY_GUN, mm);
        }
        /// <summary>
        /// 购买皮肤
        /// </summary>
        /// <param name="iBuyDressID"></param>
        public static void SendBuyDressReq(int iBuyDressID)
        {
            EquipDressReqDef mm = new EquipDressReqDef();
            // This is the same class and message type as SendEquipDressReq, with reqType fixed at
            // 3 and the dress id carried in operateParam.
            mm.reqType = 3;
            mm.operateParam = iBuyDressID;
            HttpSendMsg(BY_LbMsgType.HANDLE_EQUIP_DRESS, mm);
        }
        /// <summary>
        /// 请求小猪钱罐信息
        /// </summary>
        public static void SendGetPiggyBankInfoReq()
        {
            Debug.Log("SendGetPiggyBankInfoReq");

            GetPiggyBankInfoReqDef mm = new GetPiggyBankInfoReqDef();
            HttpSendMsg(BY_LbMsgType.GET_PIGGY_BANK_INFO_REQ, mm);
        }
        /// <summary>
        /// 小猪钱罐开领取
        /// </summary>
        public static void SendOpenPiggyBankReq()
        {
            Debug.Log("SendOpenPiggyBankReq");

            OpenPiggyBankReqDef mm = new OpenPiggyBankReqDef();
            // Info and open requests use separate types, so opening is not blocked by a pending
            // info request.
            HttpSendMsg(BY_LbMsgType.HANDLE_PIGGY_BANK_OPEN_REQ, mm);
        }
        /// <summary>
        /// 获取新手活动信息
        /// </summary>
        public static void SendGetNewPlayerActivityInfoReq()
        {
            Debug.Log("SendGetNewPlayerActivityInfoReq");

            NewPlayerActivityInfoReqDef mm = new NewPlayerActivityInfoReqDef();
            HttpSendMsg(BY_LbMsgType.GET_NEW_PLAYER_ACTIVTY_INFO_REQ, mm);
        }
        /// <summary>
        /// 领取新手活动奖励
        /// </summary>
        /// <param name="awardType"></param>
        public static void SendGetNewPlayerActivityAwardReq(int awardType)
        {
            Debug.Log("SendGetNewPlayerActivityAwardReq");

            GetNewPlayerActivityAwardReqDef mm = new GetNewPlayerActivityAwardReqDef();
            mm.awardType = awardType;
            // awardType is forwarded as given; claiming another award before the first reply is
            // dropped by the pending rule.
            HttpSendMsg(BY_LbMsgType.GET_NEW_PLAYER_ACTIVTY_AWARD_REQ, mm);
        }
        /// <summary>
        /// 请求每日任务信息
        /// </summary>
        public static void SendGetNewDailyTaskInfoReq()
        {
            Debug.Log("SendGetNewDailyTaskInfoReq");
            GetNewDailyTaskInfoReqDef mm = new GetNewDailyTaskInfoReqDef();

            HttpSendMsg(BY_LbMsgType.GET_NEW_DAILY_TASK_INFO_REQ, mm);
        }
        /// <summary>
        /// 领取每日任务奖励
        /// </summary>
        /// <param name="taskIndex"></param>
        public static void SendGetNewDailyTaskAwardReq(int taskIndex)
        {
            Debug.Log("SendGetNewDailyTaskAwardReq");
            GetNewDailyTaskAwardReqMsg mm = new GetNewDailyTaskAwardReqMsg();
            mm.taskIndex = taskIndex;

            // taskIndex is the only field; the pending key is the type, so a second task claim
            // waits on the first whatever its index.
            HttpSendMsg(BY_LbMsgType.GET_NEW_DAILY_TASK_AWARD_REQ, mm);
        }
        /// <summary>
        /// 领取每日完成度奖励
        /// </summary>
        public static void SendGetNewDailyTaskBoxAwardReq()
        {
            Debug.Log("SendGetNewDailyTaskBoxAwardReq");
            GetNewDailyTaskBoxAwardReqMsg mm = new GetNewDailyTaskBoxAwardReqMsg();

            HttpSendMsg(BY_LbMsgType.GET_NEW_DAILY_TASK_BOX_AWARD_REQ, mm);
        }
        /// <summary>
        /// 请求周任务信息
        /// </summary>
        public static void SendGetNewWeekTaskInfoReq()
        {
            Debug.Log("SendGetNewWeekTaskInfoReq");
            GetNewWeekTaskInfoReqMsg mm = new GetNewWeekTaskInfoReqMsg();

            HttpSendMsg(BY_LbMsgType.GET_NEW_WEEK_TASK_INFO_REQ, mm);
        }
        /// <summary>
        /// 领取周任务奖励
        /// </summary>
        /// <param name="taskIndex"></param>
        public static void SendGetNewWeekTaskAwardReq(int taskIndex)
        {
            Debug.Log("SendGetNewWeekTaskAwardReq");
            GetNewWeekTaskAwardReqMsg mm = new GetNewWeekTaskAwardReqMsg();
            mm.taskIndex = taskIndex;

            // This follows the same per-type blocking as the daily task claim, under its own
            // message type.
            HttpSendMsg(BY_LbMsgType.GET_NEW_WEEK_TASK_AWARD_REQ, mm);
        }
        /// <summary>
        /// 领取周任务完成度奖励
        /// </summary>
        public static void SendGetNewWeekTaskBoxAwardReq()
        {
            Debug.Log("SendGetNewWeekTaskBoxAwardReq");
            GetNewWeekTaskBoxAwardReqMsg mm = new GetNewWeekTaskBoxAwardReqMsg();

            HttpSendMsg(BY_LbMsgType.GET_NEW_WEEK_TASK_BOX_AWARD_REQ, mm);
        }
        /// <summary>
        /// 经验兑换棱晶
        /// </summary>
        public static void SendExchangeQBReq()
        {
            Debug.Log("SendExchangeQBReq");
            ExchangeQBReqMsg mm = new ExchangeQBReqMsg();

            HttpSendMsg(BY_LbMsgType.EXCHANGE_QB_REQ, mm);
        }
        /// <summary>
        /// 方法主动推送消息请求
        /// </summary>
        public static void SendWeixinAlertMsgReq()
        {
            WeixinAlertReqDef mm = new WeixinAlertReqDef();
            // The request carries no fields here; it is sent under type 100.
            HttpSendMsg(100, mm);
        }
        /// <summary>
        /// 方法主动推送消息请求
        /// </summary>
        public static void SendGetLotteryNoticeMsgReq(int iNoticeType)
        {
            GetLotteryNoticeReqDef mm = new GetLotteryNoticeReqDef();
            mm.iNoticeType = iNoticeType;
            // iNoticeType is forwarded as given; all notice types share one pending slot.
            HttpSendMsg(BY_LbMsgType.GET_LOTTERY_NOTICE_REQ, mm);
        }

        /// <summary>
        /// 方法主动推送消息请求
        /// </summary>
        public static void SendGetBigInfullOpenReq()
        {
            Debug.Log("SendGetBigInfullOpenReq");

            GetBigInfullOpenReqDef mm = new GetBigInfullOpenReqDef();
            HttpSendMsg(BY_LbMsgType.GET_IF_BIG_INFULL_OPEN_REQ, mm);
        }
        /// <summary>
        /// sendSmsReq and checkSmsReq use different message types, so a pending send does not block
        /// a code check of the same smsType.
        /// </summary>
        public static void sendSmsReq(int smsType)
        {
            Debug.Log("sendSmsReq");

            SendSmsReqDef mm = new SendSmsReqDef();
            mm.smsType = smsType;
            HttpSendMsg(BY_LbMsgType.SEND_SMS_REQ, mm);
        }

        public static void checkSmsReq(int smsType,string smsCode)
        {
            Debug.Log("checkSmsReq");

            CheckSmsReqDef mm = new CheckSmsReqDef();
            mm.smsType = smsType;
            // The code string is sent as entered, with no length or format check here.
            mm.smsCode = smsCode;

            HttpSendMsg(BY_LbMsgType.CHECK_SMS_REQ, mm);
        }
        public static void SendGetPropBankInfoMsg()
        {
            Debug.Log("SendGetPropBankInfoMsg");

            GetPropBankInfoReqDef mm = new GetPropBankInfoReqDef();
            HttpSendMsg(BY_LbMsgType.HANDLE_USER_PROP_BANK_INFO, mm);
        }

        /// <summary>
        /// 方法主动推送消息请求
        /// </summary>
        public static void SendFanfanleOperateReq(int type, int extraParam)
        {
            Debug.Log("SendFanfanleOperateReq");
            FanfanleOperateReqDef mm = new FanfanleOperateReqDef();
            // type goes into operateType and extraParam into a field of the same name.
            mm.operateType = type;
            mm.extraParam = extraParam;
            HttpSendMsg(BY_LbMsgType.FANFANLE_OPERATE_REQ, mm);
        }
        /// <summary>
        /// 财神到活动
        /// </summary>
        public static void SendWealthGodComeOperateReq(int type, int extraParam)
        {
            Debug.Log("SendWealthGodComeOperateReq");
            WealthGodComeReqDef mm = new WealthGodComeReqDef();
            // The request field is spelled opreateType in this request class, unlike the
            // operateType fields elsewhere, so code that reads it must use that spelling.
            mm.opreateType = type;
            mm.operateParam = extraParam;
            HttpSendMsg(BY_LbMsgType.HANDLE_WEALTHGOD_COME, mm);
        }
        /// <summary>
        /// 朱雀现世活动
        /// </summary>
        public static void SendVermillionBirdOperateReq(int type, int extraParam)
        {
            Debug.Log("SendVermillionBirdOperateReq");
            SuzakuReqDef mm = new SuzakuReqDef();
            // This is the same type/param pair as the other activity senders, under its own
            // message type.
            mm.operateType = type;
            mm.operateParam = extraParam;
            HttpSendMsg(BY_LbMsgType.HANDLE_SUZAKU_OPERATE_REQ, mm);
        }

        /// <summary>
        /// 青龙探宝活动
        /// </summary>
        public static void SendGreenDragonActivityReq(int type, int soilNum, int fireNum, int waterNum, int woodNum, int goldNum)
        {
            Debug.Log("SendGreenDragonActivityReq");
            GreenDragonActivityReqDef mm = new GreenDragonActivityReqDef();
            // The parameters arrive in the order soil, fire, water, wood, gold, but each is copied
            // into the field of the same name, so the order of these assignments does not matter.
            mm.operateType = type;
            mm.goldNum = goldNum;
            mm.woodNum = woodNum;
            mm.waterNum = waterNum;
            mm.fireNum = fireNum;
            mm.soilNum = soilNum;
            HttpSendMsg(BY_LbMsgType.HANDLE_GREEN_DRAGON_ACT_REQ, mm);
        }
        /// <summary>
        /// 领取免费体力次数
        /// </summary>
        public static void SendTestInfullReq(int itemID)
        {
            Debug.Log("SendTestInfullReq: "+itemID);
            TestInfullReqDef mm = new TestInfullReqDef();
            // The item id is copied into a field named itemId and logged along with the method
            // name.
            mm.itemId = itemID;
            HttpSendMsg(BY_LbMsgType.HANDLE_TEST_INFULL_REQ, mm);
        }
        /// <summary>
        /// 领取免费体力次数
        /// </summary>
        public static void SendWhiteTigerReq(int type, int extraParam)
        {
            Debug.Log("SendHandleSpreeDayReq");
            WhiteTigerReqDef mm = new WhiteTigerReqDef();
            // The log text names a different handler, so searching the log by this method's name
            // will not find these calls.
            mm.operateType = type;
            mm.operateParam = extraParam;
            HttpSendMsg(BY_LbMsgType.HANDLE_WHITE_TIGER_OPERATE_REQ, mm);
        }
        /// <summary>
        /// 登录请求
        /// </summary>
        public static void SendPcLogin(int loginType, int userId, string tel, string pwd, string smsCode, string agentName = "")
        {
            PcLoginReqDef mm = new PcLoginReqDef();
            mm.loginType = loginType;
            mm.userId = userId;
            mm.tel = tel;
            mm.pwd = pwd;
            mm.smsCode = smsCode;
            mm.agentName = agentName;
            // The login goes out as type 117 through the one-pending rule, so a second login
            // attempt before a reply or the 20-second expiry is dropped.
            HttpSendMsg(117, mm);
            // This runs right after HttpSendMsg returns, before any reply and whether or not the
            // request was actually dispatched, so the panel sees tel and userId even for a dropped
            // duplicate.
            BY_SingletonPanel<Happy_BuYu.Login.BY_FirstLoginPanel>.GetInstance().UpdateUserIdByPhone(tel, userId);
        }
        /// <summary>
        /// 获取运营活动公告
        /// </summary>
        public static void SendGetServerNoticeInfo(int type)
        {
            PcServerNoticeMsgDef mm = new PcServerNoticeMsgDef();
            mm.noticeType = type;
            // The notice type is forwarded as given; all notice types share one pending slot.
            HttpSendMsg(BY_LbMsgType.HANDLE_GET_SERVER_NOTICE_INFO, mm);
        }
        /// <summary>
        /// 请求图片验证码
        /// </summary>
        public static void SendGetPictureVerificationCodeReq()
        {
            GetPictureVerificationCodeReqDef mm = new GetPictureVerificationCodeReqDef();
            // The request has no fields; a second captcha request is dropped until the first is
            // answered or expires.
            HttpSendMsg(BY_LbMsgType.GET_PICTURE_VERIFICATION_CODE, mm);
        }

        /// <summary>
        /// 请求实名认证
        /// </summary>
        public static void SendLoginRealNameRegist(string realName, string idCard,int reType = 0)
        {
            Debug.Log("[SendLoginRealNameRegist]");
            AccountLonginReqDef mm = new AccountLonginReqDef();

            // This sets reqType from reType (default 0) and only the realName and idCard fields.
            // The other fields of AccountLonginReqDef are left unset here.
            mm.reqType = reType;
            mm.realName = realName;
            mm.idCard = idCard;

            HttpSendMsg(BY_LbMsgType.HANDLE_FILL_ACCOUNT_LONG, mm);
        }
        /// <summary>
        /// 补齐账户信息
        /// </summary>
        public static void SendFillAccountMsg(string nickName, string pwd, string realName,
            string idCard, string code, string phoneNumber, string accountName)
        {
            Debug.Log("[SendFillAccountMsg]");

            AccountLonginReqDef mm = new AccountLonginReqDef();

            // reqType is fixed at 1 here, while SendLoginRealNameRegist passes its own value. Both
            // use HANDLE_FILL_ACCOUNT_LONG, so a pending request from either method blocks the
            // other.
            mm.reqType = 1;

            mm.nickName = nickName;         //昵称
            mm.pwd = pwd;                   //密码
            mm.realName = realName;         //实名
            mm.idCard = idCard;             //身份证号
            mm.mobileNode = code;           //手机国家代码
            mm.phone = phoneNumber;         //手机号
            mm.account = accountName;       //账户

            HttpSendMsg(BY_LbMsgType.HANDLE_FILL_ACCOUNT_LONG, mm);
        }

        /// <summary>
        /// 请求昵称账户注册
        /// </summary>
        public static void SendResWithDetail(string nickName, string pwd, string realName,
            string idCard, string backUp, string sessionId, string code)
        {
            Debug.Log("[SendResWithDetail]");
            ResWithDetalReqDef mm = new ResWithDetalReqDef();
            // The nickname goes into agentNickName. The remaining fields keep the names of their
            // parameters, as the line notes describe.
            mm.agentNickName = nickName;//昵称
            mm.pwd = pwd;//密码
            mm.realName = realName;//真实姓名
            mm.idCard = idCard;//身份证
            mm.backUp = backUp;//渠道id
            mm.sessionId = sessionId;//会话id
            mm.code = code;//验证码
            HttpSendMsg(BY_LbMsgType.REG_WITH_DETAIL_NEW, mm);
        }

        /// <summary>
        /// 请求验查登录二级渠道号
        /// </summary>
        public static void SendCheckAgentInfo(int loginAgentId)
        {
            Debug.Log("SendCheckAgentInfo");

            CheckAgentInfoReqDef mm = new CheckAgentInfoReqDef();
            mm.loginAgentId = loginAgentId;
            // The login agent id is sent under type 128.
            HttpSendMsg(128, mm);
        }

        /// <summary>
        /// 奇艺广告上报
        /// </summary>
        public static void SendIQiYiAdvert(string impressid)
        {
            Debug.Log("SendIQiYiAdvert");

            IQiYiAdvertReqDef mm = new IQiYiAdvertReqDef();
            // The impression id string is forwarded unchanged.
            mm.impressid = impressid;
            HttpSendMsg(BY_LbMsgType.IQIYI_ADVERT, mm);
        }

        /// <summary>
        /// 支付宝红包活动
        /// </summary>
        public static void SendAlipayActivityReq(int reqType)
        {
            AlipayActivityReqDef mm = new AlipayActivityReqDef();
            // reqType is the only field; all request types of this activity share one pending
            // slot.
            mm.reqType = reqType;

            HttpSendMsg(BY_LbMsgType.HANDLE_ALIPAY_ACTIVITY, mm);
        }
        /// <summary>
        /// 将军策系统
        /// </summary>
        /// <param name="operateType"></param>
        /// <param name="operateParam"></param>
        public static void SendBeastSystemReq(int operateType, int operateParam = 0)
        {
            Debug.Log("SendBeastSystemReq");

            BeastSystemReq mm = new BeastSystemReq();
            mm.operateType = operateType;
            mm.operateParam = operateParam;
            // operateParam defaults to 0 for operations that need no argument.
            HttpSendMsg(BY_LbMsgType.HANDLE_BEAST, mm);
        }
        /// <summary>
        /// 赛季补给
        /// </summary>
        /// <param name="operateType"></param>
        /// <param name="operateParam"></param>
        public static void SendSeasonSupplyReq(int operateType, int operateParam = 0)
        {
            Debug.Log("SendSeasonSupplyReq");

            SeasonSupplyReq mm = new SeasonSupplyReq();
            mm.operateType = operateType;
            mm.operateParam = operateParam;
            // This has the same shape as SendBeastSystemReq but its own message type, so the two
            // do not block each other.
            HttpSendMsg(BY_LbMsgType.HANDLE_SEASON_SUPPLY, mm);
        }
        /// <summary>
        /// 充值好礼
        /// </summary>
        /// <param name="reqType"></param>
        public static void SendChargeWelfareReq(int reqType = 0)
        {
            ChargeWelfareReqDef mm = new ChargeWelfareReqDef();
            mm.reqType = reqType;
            // reqType defaults to 0, so a bare call sends the default request type.
            HttpSendMsg(BY_LbMsgType.HANDLE_CHARGE_WELFARE_CONFIG, mm);
        }
        /// <summary>
        /// 神兽礼包
        /// </summary>
        /// <param name="reqType"></param>
        public static void SendBeastPackageReq(int reqType = 0)
        {
            BeastPackageReqDef mm = new BeastPackageReqDef();
            mm.reqType = reqType;
            // The shape matches SendChargeWelfareReq, and the two block independently because the
            // message types differ.
            HttpSendMsg(BY_LbMsgType.HANDLE_BEAST_PACKAGE_CONFIG, mm);
        }
        /// <summary>
        /// 令牌活动
        /// </summary>
        /// <param name="type"></param>
        /// <param name="operateParam"></param>
        /// <param name="id"></param>
        /// <param name="rankDate"></param>
        public static void SendLetterReq(int type, int operateParam = 0, int id = 0, string rankDate = "",int starId = 0)
        {

            Debug.Log("SendLetterReq");

            LetterReq mm = new LetterReq();
            mm.operateType = type;
            mm.operateParam = operateParam;
            // All optional fields default to 0 or an empty string, so a call with only type still
            // sets id, starId and rankDate on the request.
            mm.id= id;
            mm.starId = starId;
            mm.rankDate= rankDate;
            HttpSendMsg(BY_LbMsgType.HANDLE_GET_LETTER_REQ, mm);
        }

        /// <summary>
        /// 请求报名火爆三十分钟
        /// </summary>
        /// <param name="type"></param>
        /// <param name="roomType"></param>
        public static void SendMoreMoney2MailReq(int type, int roomType)
        {
            MoreMoney2MialReq mm = new MoreMoney2MialReq();
            mm.reqType = type;
            // The roomType parameter fills the field named roomId.
            mm.roomId = roomType;
            HttpSendMsg(BY_LbMsgType.HANDLE_MORE_MONEY_2_MAIL, mm);
        }

        /// <summary>
        /// 成长基金
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        public static void SendGrowthFundReq(int type, int id = 0)
        {
            Debug.Log("SendGrowthFundReq");
            GrowthFundReq mm = new GrowthFundReq();
            mm.reqType = type;
            mm.id = id;
            // SendGrowthFundReq and SendNewGrowthFundReq build the same GrowthFundReq and differ
            // only in message type, so each has its own pending slot.
            HttpSendMsg(BY_LbMsgType.HANDLE_GROWTH_FUND, mm);
        }
        /// <summary>
        /// 进取基金
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        public static void SendNewGrowthFundReq(int type, int id = 0)
        {
            // This logs the same text as SendGrowthFundReq, so the log alone does not show which
            // of the two funds was requested.
            Debug.Log("SendGrowthFundReq");
            GrowthFundReq mm = new GrowthFundReq();
            mm.reqType = type;
            mm.id = id;
            HttpSendMsg(BY_LbMsgType.HANDLE_NEW_GROWTH_FUND, mm);
        }
        /// <summary>
        /// 贵族礼包
        /// </summary>
        /// <param name="type"></param>
        /// <param name="operateParam"></param>
        public static void SendAristocraticGiftReq(int type, int operateParam = 0)
        {
            Debug.Log("SendAristocraticGiftReq"+type);
            AristocraticGiftReq mm = new AristocraticGiftReq();
            mm.reqType = type;
            mm.operateParam = operateParam;
            HttpSendMsg(BY_LbMsgType.HANDLE_ARISTOCRATIC_GIFT, mm);
        }


        /// <summary>
        /// 限时充值活动2
        /// </summary>
        public static void SendNewerSevenDayActivityReq(int type, int operateParam)
        {
            Debug.Log("SendNewerSevenDayActivityReq");
            NewerSevenDayActivityReq mm = new NewerSevenDayActivityReq();
            mm.reqType = type;
            mm.operateParam = operateParam;
            // SendNoviceSevenDayReq sends this same request class under a different type, so the
            // two activities block independently.
            HttpSendMsg(BY_LbMsgType.HANDLE_NEWER_SEVENDAY_ACTIVITY, mm);
        }

        /// <summary>
        /// 新手七日充值活动
        /// </summary>
        /// <param name="type"></param>
        /// <param name="operateParam"></param>
        public static void SendNoviceSevenDayReq(int type, int operateParam)
        {
            NewerSevenDayActivityReq mm = new NewerSevenDayActivityReq();
            mm.reqType = type;
            mm.operateParam = operateParam;
            HttpSendMsg(BY_LbMsgType.HANDLE_NOVICE_SEVENDAY, mm);
        }

        /// <summary>
        /// 新手七日BP活动
        /// </summary>
        /// <param name="type"></param>
        /// <param name="operateParam"></param>
        public static void SendNoviceSevenDayBPReq(int type, int operateParam)
        {
            NewerSevenDayBPActivityReq mm = new NewerSevenDayBPActivityReq();
            mm.reqType = type;
            mm.operateParam = operateParam;
            // The BP variant uses its own request class and is sent as type 285.
            HttpSendMsg(285, mm);
        }

        /// <summary>
        /// 消耗随机炮台的金币兑换道具  
        /// </summary>
        public static void SendRandomGoldExchangeReq(int type, int propId, int operateParam)
        {
            Debug.Log("SendRandomGoldExchangeReq");
            RandomGoldExchangeReqDef mm = new RandomGoldExchangeReqDef();
            mm.iReqType = type;
            mm.iPropId = propId;
            mm.iOperateParam = operateParam;
            // The exchange request is sent as type 283; propId fills iPropId and operateParam
            // fills iOperateParam.
            HttpSendMsg(283, mm);
        }

        /// <summary>
        /// 龙图加青龙加幸运之力依赖
        /// </summary>
        /// <param name="type"></param>
        public static void SendDragonVeneDataReq(int type,int param,int param2)
        {
            Debug.Log("SendDragonVeneData");
            DragonVeneableReqDef mm = new DragonVeneableReqDef();
            mm.reqType = type;
            mm.reqParam = param;
            // param and param2 go into reqParam and reqParam2 unchanged.
            mm.reqParam2 = param2;
            HttpSendMsg(BY_LbMsgType.HANDLE_DRAGON_VENERABLE_DATA, mm);
        }
        //活动红点
        public static void SendGetRedDotDataReq(int type,int actType)
        {
            RedDotReq mm = new RedDotReq();
            mm.reqType = type;
            mm.actType= actType;
            // reqType and actType are sent together; every activity's red-dot query shares one
            // pending slot, so a query for a second activity is dropped while the first is
            // pending.
            HttpSendMsg(BY_LbMsgType.HANDLE_GET_ACTIVITY_RED_DOT, mm);
        }
        /// <summary>
        /// 养成礼包
        /// </summary>
        public static void SendStarUpGunReq(int type,int operateParam)
        {
            StarUpGunReq mm = new StarUpGunReq();
            mm.reqType = type;
            mm.operateParam = operateParam;
            // This uses the common reqType/operateParam pair under HANDLE_STAR_UP_GUN.
            HttpSendMsg(BY_LbMsgType.HANDLE_STAR_UP_GUN, mm);
        }
        
        /// <summary>
        /// 炮灵协议
        /// </summary>
        /// <param name="type"></param>
        /// <param name="operateParam"></param>
        public static void SendPaoLingReq(int type, int operateParam)
        {
            // Both values are written into the log line before the request is built.
            Debug.Log("炮灵:SendPaoLingReq：（" + type + " , " + operateParam + ")");
            PaoLingReq mm = new PaoLingReq();
            mm.reqType = type;
            mm.operateParam = operateParam;
            HttpSendMsg(BY_LbMsgType.HANDLE_PAOLING_INFO, mm);
        }

        /// <summary>
        /// param fills operateParam and param1 fills operateParam1 on the shared three-field
        /// CommonInfoReq1.
        /// </summary>
        public static void SendLunHuanReq(int type, int param,int param1)
        {
            CommonInfoReq1 mm = new CommonInfoReq1();
            mm.reqType = type;
            mm.operateParam = param;
            mm.operateParam1 = param1;
            HttpSendMsg(BY_LbMsgType.HANDLE_LOOP_ACT, mm);
        }
        
        /// <summary>
        /// This has the same request shape as SendLunHuanReq; only the message type differs.
        /// </summary>
        public static void SendNewYear25Req(int type ,int param, int param1)
        {
            CommonInfoReq1 mm = new CommonInfoReq1();
            mm.reqType = type;
            mm.operateParam = param;
            mm.operateParam1 = param1;
            HttpSendMsg(BY_LbMsgType.NEW_YEAR_25, mm);
        }
        /// <summary>
        /// SendGetQpTransferReq sends the same class under the same QP_TRANSFER_ACT type, so the
        /// two methods share one pending slot.
        /// </summary>
        public static void SendQpTransferReq(int type)
        {
            CommonInfoReq mm = new CommonInfoReq();
            mm.reqType = type;
            HttpSendMsg(BY_LbMsgType.QP_TRANSFER_ACT, mm);
        }
        /// <summary>
        /// 集结悬赏榜
        /// </summary>
        /// <param name="type"></param>
        /// <param name="operateParam"></param>
        public static void SendGetJiJiaBountyDataReq(int type,int operateParam)
        {
        }
        //我自独活爬梯子
        public static void SendXiYouDZDataReq(int type,int operateParam )
        {
            Debug.Log("SendXiYouDZData");
            XiYouDZReqDef mm = new XiYouDZReqDef();
            mm.reqType = type;
            // type and operateParam are forwarded unchanged under HANDLE_XIYOU_DZ_DATA.
            mm.operateParam = operateParam;
            HttpSendMsg(BY_LbMsgType.HANDLE_XIYOU_DZ_DATA, mm);
        }
        /// <summary>
        /// 网吧破冰
        /// </summary>
        /// <param name="type"></param>
        /// <param name="operateParam"></param>
        public static void SendNetBarGiftReq(int type, int operateParam)
        {
            Debug.Log("网吧破冰:SendNetBarGiftReq" + type + " , " + operateParam);
            NetBarGiftReq mm = new NetBarGiftReq();
            mm.reqType = type;
            // Both values are logged before sending, for tracing which branch was requested.
            mm.operateParam = operateParam;
            HttpSendMsg(BY_LbMsgType.HANDLE_NETBAR_GIFT, mm);
        }
        /// <summary>
        /// 总奖池
        /// </summary>
        public static void SendSeverJpReq()
        {
            GeneralInfoReq mm = new GeneralInfoReq();
            // operateType is fixed at 0 and operateParam is left unset here.
            mm.operateType = 0;
            HttpSendMsg(BY_LbMsgType.HANDLE_GET_JP_INFO, mm);
        }
        /// <summary>
        /// 请求每日任务信息
        /// </summary>
        public static void SendDayTaskInfoReq(int reqType = 0, int operateParam = 0)
        {
            Debug.Log("SendDayTaskInfoReq");
            DayTaskInfoReq mm = new DayTaskInfoReq();
            mm.reqType = reqType;
            mm.operateParam = operateParam;
            // Both parameters default to 0, so a bare call asks for the default request type.
            HttpSendMsg(BY_LbMsgType.HANDLE_DAY_TASK, mm);
        }

        /// <summary>
        /// 请求周任务
        /// </summary>
        public static void SendWeekTaskInfoReq(int reqType = 0, int operateParam = 0)
        {
            Debug.Log("SendWeekTaskInfoReq");
            WeekTaskInfoReq mm = new WeekTaskInfoReq();
            mm.reqType = reqType;
            mm.operateParam = operateParam;
            // This has the same shape as the daily task request but its own message type, so the
            // two can be pending at once.
            HttpSendMsg(BY_LbMsgType.HANDLE_WEEK_TASK, mm);
        }

        /// <summary>
        /// 请求福利中心信息
        /// </summary>
        public static void SendWelfareCenterInfoReq(int reqType = 0, int operateParam = 0)
        {
            Debug.Log("SendWelfareCenterInfoReq");
            CommonInfoReq mm = new CommonInfoReq();
            mm.reqType = reqType;
   
            // This has the same two-field CommonInfoReq shape as SendReturnActivityReq; they
            // differ only in message type.
            mm.operateParam = operateParam;
            HttpSendMsg(BY_LbMsgType.HANDLE_WELFARE_CENTER_INFO, mm);
        }
        /// <summary>
        /// 回归
        /// </summary>
        public static void SendReturnActivityReq(int reqType = 0, int operateParam = 0)
        {
            CommonInfoReq mm = new CommonInfoReq();
            mm.reqType = reqType;

            mm.operateParam = operateParam;
            // Both values default to 0 when omitted.
            HttpSendMsg(BY_LbMsgType.HANDLE_RETURN_ACTIVITY, mm);
        }

        /// <summary>
        /// Only reqType is set; it defaults to 0.
        /// </summary>
        public static void SendPrayerBigGiftReq(int reqType = 0)
        {
            CommonInfoReq mm = new CommonInfoReq();
            mm.reqType = reqType;
            HttpSendMsg(BY_LbMsgType.HANDLE_PRAYER_LAVISH_GIFT, mm);
        }

        /// <summary>
        /// 当前集结悬赏星数
        /// </summary>
        public static void SendJiJiaBountyRankReq(int reqType, int operateParam,int operateParam2)
        {
            CommonInfoReq1 mm = new CommonInfoReq1();
            mm.reqType = reqType;
            mm.operateParam = operateParam;
            // The third argument, operateParam2, is stored in the request field operateParam1.
            mm.operateParam1 = operateParam2;
            HttpSendMsg(BY_LbMsgType.HANDLE_JIJIA_BOUNTY_RANK_ACT, mm);
        }
        /// <summary>
        /// 龙图礼盒
        /// </summary>
        public static void SendLianXinMiBaoReq(int reqType, int operateParam, int operateParam2)
        {
            CommonInfoReq1 mm = new CommonInfoReq1();
            mm.reqType = reqType;
            mm.operateParam = operateParam;
            // As in SendJiJiaBountyRankReq, operateParam2 lands in operateParam1.
            mm.operateParam1 = operateParam2;
            HttpSendMsg(BY_LbMsgType.HANDLE_LIANXINMIBAO_ACT, mm);
        }
        /// <summary>
        /// 自选箱
        /// </summary>
        public static void SendZiXuanBoxReq(int reqType, int operateParam=0, int operateParam1 = 0,int operateParam2=0)
        {
            ZiXuanBoxReq mm = new ZiXuanBoxReq();
            mm.reqType = reqType;
            mm.operateParam = operateParam;
            // The field names are shifted against the parameters: operateParam1 goes into
            // operateParam2 and operateParam2 into operateParam3. A call (1, 5, 6, 7) therefore
            // sends operateParam 5, operateParam2 6 and operateParam3 7.
            mm.operateParam2 = operateParam1;
            mm.operateParam3 = operateParam2;
            HttpSendMsg(BY_LbMsgType.HANDLE_ZIXUAN_BOX_DATA, mm);
        }
        /// <summary>
        /// 换魂召唤卡
        /// </summary>
        public static void SendChangeSoulReq(int reqType, int operateParam,string propIdStr,string propNumStr)
        {
            ChangeSoulReq mm = new ChangeSoulReq();
            mm.reqType = reqType;
            mm.operateParam = operateParam;
            // The prop id and count lists are passed as ready-made strings; this method does not
            // build, split or check them.
            mm.propIdStr = propIdStr;
            mm.propNumStr = propNumStr;
            HttpSendMsg(BY_LbMsgType.HANDLE_CHANGE_SOUL_DATA, mm);
        }
        /// <summary>
        /// 打鱼行为打点 发送切换锁定鱼过程数据log
        /// </summary>
        /// <param name="operationType">操作类型 
        ///     1超级炸弹锁定
        ///     2自动瞄准锁定
        ///     3手动选择锁定
        ///     4点击鱼锁定
        ///     5超级炸弹自选锁定
        /// </param>
        /// <param name="subType">-2:超炮初次锁定(包含超时未释放) -1:自动超炮锁定 0：手动锁定 1：触屏点击锁定</param>
        public static void SendFishBehaviorReportReq(int operationType, string subType, string data0, string data1, string data2)
        {
            Debug.Log("打鱼意愿打点:SendPlayerChangeLockFishLog");
            FishBehaviorReportReq mm = new FishBehaviorReportReq();
            // reqType is always 0 on this report. subType is a string, so the numeric codes in the
            // parameter notes are sent as text.
            mm.reqType = 0;
            mm.operationType = operationType;
            mm.subType = subType;
            mm.data0 = data0;
            mm.data1 = data1;
            mm.data2 = data2;
            // Reports go through the pending rule like other requests, so a second report before
            // the first reply or the 20-second expiry is dropped, not queued.
            HttpSendMsg(BY_LbMsgType.SEND_FISH_BEHAVIOR_REPORT_REQ, mm);
        }
        /// <summary>
        /// 请求礼券转
        /// </summary>
        /// <param name="reqType"></param>
        public static void TestSend(int reqType = 0, int operateParam = 0,int operateParam1 = 0)
        {
            // Reuses CommonInfoReq1 under HANDLE_TEST; all three values default to 0.
            CommonInfoReq1 mm = new CommonInfoReq1();
            mm.reqType = reqType;

            mm.operateParam = operateParam;
            mm.operateParam1 = operateParam1;
            HttpSendMsg(BY_LbMsgType.HANDLE_TEST, mm);
        }

        public static void SendActivity84Req(int reqType,int operateParam = 0,int operateParam1 = 0)
        {
            // This has the same CommonInfoReq1 shape and defaults as TestSend, under
            // HANDLE_ACTIVITY84.
            CommonInfoReq1 mm = new CommonInfoReq1();
            mm.reqType = reqType;
            mm.operateParam = operateParam;
            mm.operateParam1 = operateParam1;
            HttpSendMsg(BY_LbMsgType.HANDLE_ACTIVITY84, mm);
        }
        
        public static void SendZuoJiaShouCeReq(int reqType,int dataNum, int operateParam)
        {
            CommonInfoReq1 mm = new CommonInfoReq1();
            mm.reqType = reqType;
            // dataNum fills operateParam and operateParam fills operateParam1, so the parameter
            // named operateParam does not go into the field of that name.
            mm.operateParam = dataNum;
            mm.operateParam1 = operateParam;
            HttpSendMsg(BY_LbMsgType.HANDLE_ZUO_JIA_SHOU_CE_REQ, mm);
        }

        public static void SendGuoQingActReq(int reqType, int operateParam)
        {
            CommonInfoReq1 mm = new CommonInfoReq1();
            mm.reqType = reqType;
            // Only reqType and operateParam are set; operateParam1 is not assigned by this method.
            mm.operateParam = operateParam;
            HttpSendMsg(BY_LbMsgType.HANDLE_NATIONAL_2024, mm);
        }


        public static void SendActivity93Req(int reqType, int operateParam = 0, int operateParam1 = 0)
        {

            CommonInfoReq1 mm = new CommonInfoReq1();
            mm.reqType = reqType;
            mm.operateParam = operateParam;
            mm.operateParam1 = operateParam1;
            // This is sent as type 337; both optional values default to 0.
            HttpSendMsg(337, mm);
        }
        public static void SendActivity99Req(int reqType, int operateParam = 0, int operateParam1 = 0)
        {

            CommonInfoReq1 mm = new CommonInfoReq1();
            mm.reqType = reqType;
            mm.operateParam = operateParam;
            mm.operateParam1 = operateParam1;
            // The shape and defaults match SendActivity93Req; only the message type differs.
            HttpSendMsg(BY_LbMsgType.HANDLE_ACTIVITY99, mm);
        }


        public static void SendShenDengQiYuanReq(int reqType, int actType, int operateParam, int operateParam2)
        {
            CommonInfoReq2 mm = new CommonInfoReq2();
            mm.reqType = reqType;
            mm.actType = actType;
            mm.operateParam = operateParam;
            mm.operateParam2 = operateParam2;
            // This uses the four-field CommonInfoReq2, which adds actType, and is sent as type
            // 338.
            HttpSendMsg(338, mm);
        }

        public static void SendChenXiangGongMingReq(int reqType, int operateParam)
        {
            CommonInfoReq mm = new CommonInfoReq();
            mm.reqType = reqType;
            // The same two-field request shape as the other CommonInfoReq senders, under its own
            // message type.
            mm.operateParam = operateParam;
            HttpSendMsg(BY_LbMsgType.CHEN_XIANG_GONG_MING_REQ, mm);
        }
        public static void SendGetQpTransferReq(int reqType = 0)
        {
            CommonInfoReq mm = new CommonInfoReq();
            mm.reqType = reqType;
            // This shares QP_TRANSFER_ACT and CommonInfoReq with SendQpTransferReq, but its
            // reqType defaults to 0, so it can be called bare.
            HttpSendMsg(BY_LbMsgType.QP_TRANSFER_ACT, mm);
        }
    }
}
