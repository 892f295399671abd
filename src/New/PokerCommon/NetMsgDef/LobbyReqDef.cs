// Request messages of the lobby, sent by BY_LbHttpMsgReq; the field names are the names on the wire.
namespace New.PokerCommon.NetMsgDef
{
    /// <summary>
    /// When HttpDataPackDefault serializes it, each public field becomes a JSON key of the same
    /// spelling; int fields left unset go out as 0 and string fields as null.
    /// </summary>
    public class AccountLonginReqDef
    {
        /// <summary>
        /// The reply AccountLonginResDef carries a reqType field of the same name.
        /// </summary>
        public int reqType;
        public string realName;
        public string idCard;
        public string nickName;
        public string pwd;
        public string mobileNode;
        public string phone;
        public string account;
    }

    /// <summary>
    /// A class with no fields serializes to {} as the body, so the request is told apart only by
    /// the message type packed around it.
    /// </summary>
    public class ActivateReqDef
    {
    }

    /// <summary>
    /// A lone reqType; only its value changes what is asked.
    /// </summary>
    public class AlipayActivityReqDef
    {
        public int reqType;
    }

    /// <summary>
    /// Like many classes below, it holds only reqType and operateParam; they stay separate types,
    /// so each one can change its fields without touching the others.
    /// </summary>
    public class AristocraticGiftReq
    {
        public int reqType;
        public int operateParam;
    }

    public class BeastPackageReqDef
    {
        public int reqType;
    }

    /// <summary>
    /// Its first field is named operateType, not reqType, so its JSON key differs from the reqType
    /// classes even though the shape is alike.
    /// </summary>
    public class BeastSystemReq
    {
        public int operateType;
        public int operateParam;
    }

    public class BindCodeReqDef
    {
    }

    public class BindLoginReqDef
    {
        public int reqType;
        public string phoneNum;
        public string code;
    }

    /// <summary>
    /// The i prefix is part of the wire keys too, e.g. iShopType.
    /// </summary>
    public class BuyGoodsReqDef
    {
        public int iShopType;
        public int iBuyGoodsId;
        public int iCurrentPropNum;
        public int iMoneyType;
        public int iCurrentNum;
    }

    public class BuyGunReqDef
    {
        public int iBuyGunID;
    }

    /// <summary>
    /// buyItemId has no prefix, while BuyGunReqDef above uses iBuyGunID; both spellings are kept as
    /// keys.
    /// </summary>
    public class BuyItemReqDef
    {
        public int buyItemId;
    }

    /// <summary>
    /// propIdStr and propNumStr are plain strings; whatever list format goes inside them is set by
    /// the caller.
    /// </summary>
    public class ChangeSoulReq
    {
        public int reqType;
        public int operateParam;
        public string propIdStr;
        public string propNumStr;
    }

    public class ChargeWelfareReqDef
    {
        public int reqType;
    }

    public class CheckAgentInfoReqDef
    {
        public int loginAgentId;
    }

    public class CheckInfullReqDef
    {
        public int iTotalInfullNum;
    }

    public class CheckIsPveTimeReqDef
    {
        public int roomType;
    }

    /// <summary>
    /// smsType also appears in SendSmsReqDef, and smsCode appears in PcLoginReqDef.
    /// </summary>
    public class CheckSmsReqDef
    {
        public int smsType;
        public string smsCode;
    }

    public class ClearMessageNumReqDef
    {
    }

    public class ClickInviteFriendReqDef
    {
    }

    public class CommentRewardReqDef
    {
    }

    public class CommonInfoReq
    {
        public int reqType;
        public int operateParam;
    }

    /// <summary>
    /// Adds operateParam1 beside operateParam; the two keys differ only by that digit.
    /// </summary>
    public class CommonInfoReq1
    {
        public int reqType;
        public int operateParam;
        public int operateParam1;
    }

    /// <summary>
    /// Its extra key is operateParam2, with no operateParam1 in between.
    /// </summary>
    public class CommonInfoReq2
    {
        public int reqType;
        public int actType;
        public int operateParam;
        public int operateParam2;
    }

    public class DailyGetReqDef
    {
    }

    public class DayTaskInfoReq
    {
        public int reqType;
        public int operateParam;
    }

    public class DecomposeMaterialReqDef
    {
        public int iPropId;
        public int iPropNum;
    }

    public class DragonVeneableReqDef
    {
        public int reqType;
        public int reqParam;
        public int reqParam2;
    }

    public class DressUpTitleReqDef
    {
        public int reqType;
        public int operateParam;
    }

    /// <summary>
    /// Three fixed slots, skill1 to skill3, rather than a list; a slot left unset goes out as 0.
    /// </summary>
    public class EquimentFishSkillReqDef
    {
        public int skill1;
        public int skill2;
        public int skill3;
    }

    public class EquipDressReqDef
    {
        public int reqType;
        public int operateParam;
    }

    public class EquipGunSeatReqDef
    {
        public int iPropId;
    }

    public class ExchangeAwardReqDef
    {
        public int iAwardType;
        public int iPropId;
        public string szQQorPhone;
    }

    public class ExchangeCodeReqDef
    {
        public string szExchangeCode;
    }

    public class ExchangeQBReqMsg
    {
    }

    /// <summary>
    /// Pairs operateType with extraParam instead of operateParam.
    /// </summary>
    public class FanfanleOperateReqDef
    {
        public int operateType;
        public int extraParam;
    }

    public class FindAccountReqDef
    {
        public string szPassword;
        public string szPhoneNum;
    }

    /// <summary>
    /// subType and the three data fields are strings, so numeric values must be turned into text
    /// before sending.
    /// </summary>
    public class FishBehaviorReportReq
    {
        public int reqType;
        public int operationType;
        public string subType;
        public string data0;
        public string data1;
        public string data2;
    }

    public class ForgePetGunReqDef
    {
    }

    public class GainMonthDailySignAwardReqDef
    {
    }

    public class GameEndReqDef
    {
        public int iLastGunUUID;
        public int iCurrentGunUUID;
        public int iGunID;
        public int iGunLevel;
    }

    public class GeneralInfoReq
    {
        public int operateType;
        public int operateParam;
    }

    public class GetActivityInfoReqDef
    {
    }

    public class GetBigInfullOpenReqDef
    {
    }

    public class GetDailyTaskInfoReqDef
    {
    }

    public class GetHpInfoReqDef
    {
    }

    public class GetLotteryAwardInfoReqDef
    {
    }

    public class GetLotteryNoticeReqDef
    {
        public int iNoticeType;
    }

    /// <summary>
    /// This and GetNewWeekTaskAwardReqMsg each send a single taskIndex key.
    /// </summary>
    public class GetNewDailyTaskAwardReqMsg
    {
        public int taskIndex;
    }

    public class GetNewDailyTaskBoxAwardReqMsg
    {
    }

    public class GetNewDailyTaskInfoReqDef
    {
    }

    public class GetNewerTaskInfoReqDef
    {
    }

    public class GetNewPlayerActivityAwardReqDef
    {
        public int awardType;
    }

    public class GetNewWeekTaskAwardReqMsg
    {
        public int taskIndex;
    }

    public class GetNewWeekTaskBoxAwardReqMsg
    {
    }

    public class GetNewWeekTaskInfoReqMsg
    {
    }

    public class GetNickNameReqDef
    {
        public int iUserID;
    }

    public class GetPictureVerificationCodeReqDef
    {
    }

    public class GetPiggyBankInfoReqDef
    {
    }

    public class GetPokerPointReqDef
    {
    }

    public class GetPropBankInfoReqDef
    {
    }

    public class GetProxyInfoReqDef
    {
    }

    public class GetShopInfoReqDef
    {
    }

    public class GetVipLotteryInfoReqDef
    {
    }

    /// <summary>
    /// Five element counts follow operateType, each sent under its own int key.
    /// </summary>
    public class GreenDragonActivityReqDef
    {
        public int operateType;
        public int goldNum;
        public int woodNum;
        public int waterNum;
        public int fireNum;
        public int soilNum;
    }

    /// <summary>
    /// Uses the short key id next to reqType.
    /// </summary>
    public class GrowthFundReq
    {
        public int reqType;
        public int id;
    }

    public class InvestInfoReqDef
    {
    }

    public class InvestReqDef
    {
        public int iInvestType;
    }

    /// <summary>
    /// The single key impressid is all lowercase.
    /// </summary>
    public class IQiYiAdvertReqDef
    {
        public string impressid;
    }

    public class LearnFishSkillReqDef
    {
        public int skillType;
        public int skillLevel;
    }

    /// <summary>
    /// rankDate is sent as a string, in whatever format the caller puts into it.
    /// </summary>
    public class LetterReq
    {
        public int operateType;
        public int operateParam;
        public int id;
        public int starId;
        public string rankDate;
    }

    public class LoginLotteryReqDef
    {
    }

    public class MergeReqDef
    {
        public int targetItem;
        public int targetNum;
    }

    /// <summary>
    /// Carries a roomId next to reqType.
    /// </summary>
    public class MoreMoney2MialReq
    {
        public int reqType;
        public int roomId;
    }

    public class NetBarGiftReq
    {
        public int reqType;
        public int operateParam;
    }

    public class NewerSevenDayActivityReq
    {
        public int reqType;
        public int operateParam;
    }

    public class NewerSevenDayBPActivityReq
    {
        public int reqType;
        public int operateParam;
    }

    public class NewPlayerActivityInfoReqDef
    {
    }

    public class OpenPiggyBankReqDef
    {
    }

    public class PaoLingReq
    {
        public int reqType;
        public int operateParam;
    }

    /// <summary>
    /// loginType, userId, tel and agentName appear under the same keys in PcLoginResDef.
    /// </summary>
    public class PcLoginReqDef
    {
        public int loginType;
        public int userId;
        public string tel;
        public string pwd;
        public string smsCode;
        public string agentName;
    }

    public class PcServerNoticeMsgDef
    {
        public int noticeType;
    }

    /// <summary>
    /// Box id and count, both ints, sent as iBoxID and iBoxNum.
    /// </summary>
    public class PropOpenReqDef
    {
        public int iBoxID;
        public int iBoxNum;
    }

    public class QqpcmgrInfoReqDef
    {
    }

    public class QueryFishSkillReqDef
    {
    }

    public class QueryMonthDailySignReqDef
    {
    }

    public class QuitReqDef
    {
    }

    /// <summary>
    /// Prefixed counterparts of reqType and operateParam, namely iReqType and iOperateParam, plus
    /// iPropId.
    /// </summary>
    public class RandomGoldExchangeReqDef
    {
        public int iReqType;
        public int iPropId;
        public int iOperateParam;
    }

    /// <summary>
    /// iRegFlag, szUdid and szChannelUser use the prefixed naming, unlike the login requests.
    /// </summary>
    public class RandRegReqDef
    {
        public int iRegFlag;
        public string szUdid;
        public string szChannelUser;
    }

    public class ReceiveDailyTaskAwardReqDef
    {
        public int iTaskId;
    }

    public class ReceiveFisrtChargeReqDef
    {
    }

    public class ReceiveLuckyActivityReqDef
    {
    }

    public class ReceiveNewerTaskAwardReqDef
    {
        public int iTaskType;
    }

    public class ReceiveVipGunReqDef
    {
        public int iVipLevel;
    }

    public class ReceiveYieldReqDef
    {
        public int iInvestType;
    }

    public class RecoverHpReqDef
    {
    }

    /// <summary>
    /// Pairs reqType with actType, as CommonInfoReq2 does, but without operate params.
    /// </summary>
    public class RedDotReq
    {
        public int reqType;
        public int actType;
    }

    /// <summary>
    /// sessionId uses the same key as the field in GetPictureVerificationCodeResDef.
    /// </summary>
    public class ResWithDetalReqDef
    {
        public string agentNickName;
        public string pwd;
        public string realName;
        public string idCard;
        public string backUp;
        public string sessionId;
        public string code;
    }

    public class RetroactiveReqDef
    {
    }

    public class SeasonSupplyReq
    {
        public int operateType;
        public int operateParam;
    }

    /// <summary>
    /// Holds only smsType; the code itself goes in CheckSmsReqDef's smsCode.
    /// </summary>
    public class SendSmsReqDef
    {
        public int smsType;
    }

    public class SignUpFastMtchReqDef
    {
        public int iMatchType;
    }

    public class StarUpGunReq
    {
        public int reqType;
        public int operateParam;
    }

    public class SuzakuReqDef
    {
        public int operateType;
        public int operateParam;
    }

    /// <summary>
    /// itemId has no prefix, unlike most int keys of the buy requests.
    /// </summary>
    public class TestInfullReqDef
    {
        public int itemId;
    }

    /// <summary>
    /// needSendTopFriend is an int, not a bool, so it goes out as a number.
    /// </summary>
    public class UserAuthenInsideReqDef
    {
        public int needSendTopFriend;
    }

    public class VerifyPresentPwdReqDef
    {
        public string szPresentPwd;
    }

    public class VersionCheckReqDef
    {
    }

    public class VipLotteryReqDef
    {
        public int reqType;
        public int operateParam;
    }

    /// <summary>
    /// Its first key is opreateType as spelled here, not operateType as in SuzakuReqDef or
    /// WhiteTigerReqDef; the wire key follows this spelling.
    /// </summary>
    public class WealthGodComeReqDef
    {
        public int opreateType;
        public int operateParam;
    }

    public class WeekTaskInfoReq
    {
        public int reqType;
        public int operateParam;
    }

    public class WeixinAlertReqDef
    {
    }

    public class WhiteTigerReqDef
    {
        public int operateType;
        public int operateParam;
    }

    public class XiYouDZReqDef
    {
        public int reqType;
        public int operateParam;
    }

    /// <summary>
    /// Three numbered params plus reqType; any left unset are sent as 0.
    /// </summary>
    public class ZiXuanBoxReq
    {
        public int reqType;
        public int operateParam;
        public int operateParam2;
        public int operateParam3;
    }
}
