/*
 * Holds integer codes as public constants, grouped by feature with regions and Chinese comments,
 * with no methods or state. Values are not in numeric order and leave gaps: for example 283 sits
 * among 1–59, 307 comes before 280, and 520 comes before 517. As written, no two constants share a
 * value, so a new code must be checked against the whole class, not only its neighbours. Being
 * const, each value is compiled into the code that references it, so changing one means rebuilding
 * those callers. The two password panels in this document use none of these constants.
 */
namespace Happy_BuYu.Lobby
{
    /// <summary>
    /// The class is not static. Members are reached through the type name, as in
    /// BY_LbMsgType.APP_LOGIN.
    /// </summary>
    public class BY_LbMsgType
    {
        /// <summary>
        /// Codes 1 to 28 run almost consecutively; 14, 19 and 20 are not used here.
        /// </summary>
        public const int HANDLE_GAME_START = 1;
        public const int HANDLE_GAME_LOGIN = 2;
        public const int HANDLE_LOGIN = 3;
        public const int HANDLE_SET_BATTERY = 4;
        public const int HANDLE_PROP_BANK_OPERATE = 5;
        public const int HANDLE_SELL_GUN_SEAT = 6;
        public const int HANDLE_SERVER = 7;
        public const int HANDLE_BLOOD_RECOVER = 8;
        public const int HANDLE_USER_PROP_BANK_INFO = 9;
        public const int HANDLE_PRESENT = 10;
        public const int HANDLE_PRESENT_RECORD = 11;
        public const int HANDLE_PACKAGE_INFO = 12;
        public const int HANDLE_ACTIVATE = 13;
        public const int HANDLE_WEALTHGOD_COME = 15;
        public const int HANDLE_GET_SZ_NICKNAME = 16;
        public const int HANDLE_USER_RELIEF = 17;
        public const int HANDLE_EQUIP_GUN_SEAT = 18;
        public const int HANDLE_CHECK_INFULL = 21;
        public const int HANDLE_QUIT = 22;
        public const int HANDLE_EXCHANGE_CODE = 23;
        public const int HANDLE_WEB_AUTH = 24;
        public const int HANDLE_FORGE_GUN_INFO = 25;
        public const int HANDLE_FORGE_GUN = 26;
        public const int HANDLE_DECOMPOSE_MATERIAL = 27;
        public const int HANDLE_BEAST_KUN_REQ = 28;
        /// <summary>
        /// 283 breaks the ascending run. Numerically it belongs with 284–286 further down, but it
        /// is declared among the low codes.
        /// </summary>
        public const int HANDLE_EXCHANGE_AWARD = 283;
        /// <summary>
        /// 29 to 31 are unused, and numbering resumes at 32.
        /// </summary>
        public const int HANDLE_BIND_CODE = 32;
        public const int HANDLE_VERIFY_PRESENT_PWD = 33;
        public const int HANDLE_INVEST = 34;
        public const int HANDLE_RECEIVE_YIELD = 35;
        public const int HANDLE_INVEST_INFO = 36;
        public const int HANDLE_SIGN_UP_FAST_MATCH = 39;
        public const int HANDLE_QQPCMGR_INFO = 40;
        public const int HANDLE_RECEIVE_QQPCMGR = 41;
        public const int HANDLE_QUERY_MONTH_DAILY_SIGN = 42;
        public const int HANDLE_GAIN_MONTH_DAILY_SIGN_AWARD = 43;
        public const int HANDLE_BEAST = 44;
        public const int HANDLE_SEASON_SUPPLY = 46;
        public const int HANDLE_BUY_ITEM = 48;
        public const int HANDLE_RETROACTIVE = 51;
        public const int HANDLE_LEARN_FISH_SKILL = 52;
        public const int HANDLE_EQUIMENT_FISH_SKILL = 53;
        public const int HANDLE_GET_FISH_SKILL_INFO = 54;
        public const int HANDLE_FREEZE_ACCOUNT = 55;
        public const int HANDLE_MERGE_SKILL_BOOK = 56;
        public const int HANDLE_IS_PVE_IN_TIME = 57;
        public const int HANDLE_GET_HP_INFO = 58;
        public const int HANDLE_CLICK_INVITE_FRIEND = 59;
        public const int HANDLE_MAIL = 66;
        public const int HANDLE_VIP_LOTTERY = 69;
        public const int HANDLE_GET_VIP_LOTTERY_INFO = 70;
        public const int HANDLE_BUY_GUN = 71;
        public const int HANDLE_RECEIVE_ENTITY_AWARD = 72;
        /// <summary>
        /// 73 to 78 are consecutive. 79 is unused, and 80 to 86 follow.
        /// </summary>
        public const int GET_PIGGY_BANK_INFO_REQ = 73; //新春-福猪送福袋活动
        public const int HANDLE_PIGGY_BANK_OPEN_REQ = 74;
        public const int GET_NEW_PLAYER_ACTIVTY_INFO_REQ = 75;  //新人活动相关
        public const int HANDLE_DAY_TASK = 76;   // 客户端发送日常任务
        public const int HANDLE_WEEK_TASK = 77; // 客户端发送周常任务
        public const int HANDLE_WELFARE_CENTER_INFO = 78;   // 获取首充活动三周年活动信息请求

        public const int GET_NEW_PLAYER_ACTIVTY_AWARD_REQ = 80;
        public const int GET_NEW_DAILY_TASK_INFO_REQ = 81;  //新任务
        public const int GET_NEW_DAILY_TASK_AWARD_REQ = 82;
        public const int GET_NEW_DAILY_TASK_BOX_AWARD_REQ = 83;
        public const int GET_NEW_WEEK_TASK_INFO_REQ = 84;
        public const int GET_NEW_WEEK_TASK_AWARD_REQ = 85;
        public const int GET_NEW_WEEK_TASK_BOX_AWARD_REQ = 86;
        public const int EXCHANGE_QB_REQ = 87; // 钻石兑换请求

        public const int ON_QUIT_GAME = 88; // 退出游戏
        public const int ON_BACK_GAME = 89; // 回到游戏
        public const int ON_UPDATE_SMALL_GAME_INFO = 90; // 新小游戏	
        /// <summary>
        /// 91 to 98 are unused before this value.
        /// </summary>
        public const int ENTER_PROP_MATCH_LOBBY = 99;  // 进入道具赛大厅

        /// <summary>
        /// 100 to 107 are consecutive, and the next values jump to 118–121.
        /// </summary>
        public const int CHECK_PACKAGE_NEED_ALERT = 100;  // 检查礼包是否显示UI
        public const int GET_LOTTERY_NOTICE_REQ = 101;  // 是否有抽奖权限
        public const int GET_IF_BIG_INFULL_OPEN_REQ = 102;  // 是否开启瘾度显示大厅开关
        public const int SEND_SMS_REQ = 103;    // 发送验证码请求
        public const int CHECK_SMS_REQ = 104;   // 验证验证码
        public const int HANDLE_PET_UPDATE = 105;
        public const int HANDLE_EXCHANGE_ENERGY = 106; //兑换强化活力值
        public const int HANDLE_ENERGY_EXCHANGE = 107; //兑换日常活力值
        public const int REG_WITH_DETAIL = 118;     //有详细信息的注册
        public const int GET_PICTURE_VERIFICATION_CODE = 119;  // 读取数字验证码
        public const int HANDLE_GET_SERVER_NOTICE_INFO = 120; // 获取公告信息

        /// <summary>
        /// Shares its comment with REG_WITH_DETAIL, but the codes differ: 121 here against 118.
        /// Callers pick one by constant name.
        /// </summary>
        public const int REG_WITH_DETAIL_NEW = 121;     //有详细信息的注册


        public const int HANDLE_PAOLING_INFO = 129;

        public const int HANDLE_ALIPAY_ACTIVITY = 145;
        public const int HANDLE_MORE_MONEY_2_MAIL = 147;
        public const int HANDLE_STAR_UP_GUN = 148; //炮台升星

        /// <summary>
        /// The 26x codes are 264 and 266–268; 265 is unused.
        /// </summary>
        public const int FANFANLE_OPERATE_REQ = 264; //翻翻乐活动
        public const int HANDLE_GREEN_DRAGON_ACT_REQ = 266; //青龙献瑞活动
        public const int HANDLE_WHITE_TIGER_OPERATE_REQ = 267;//白虎纳福活动
        public const int HANDLE_SUZAKU_OPERATE_REQ = 268;//紫雀神通活动

        /// <summary>
        /// From here values are declared out of order: 307, 280, 278, 279, 305, 306, 320, then 281
        /// below.
        /// </summary>
        public const int HANDLE_ENERGY_BANK_OPERATE = 307;// 能量蓄力活动
        public const int HANDLE_SEVEN_DAY_CEREMONY = 280; //七日盛典活动
        public const int HANDLE_CHARGE_WELFARE_CONFIG = 278; //充值福利
        public const int HANDLE_BEAST_PACKAGE_CONFIG = 279;// 神兽礼包
        public const int HANDLE_RETURN_ACTIVITY = 305;//回馈活动
        public const int HANDLE_PRAYER_LAVISH_GIFT = 306;//祈福绚人礼(金鸡迎春)
        public const int SEND_FISH_BEHAVIOR_REPORT_REQ = 320;//玩家钓鱼行为数据上报

        public const int HANDLE_GET_LETTER_REQ = 281; //听书功能
        /// <summary>
        /// The 51x–52x block holds 512–515, 517, 518 and 520, with 520 written before 517. 516 and
        /// 519 are unused.
        /// </summary>
        public const int HANDLE_TEST_INFULL_REQ = 512;      //测试领取函数      
        public const int HANDLE_SPEICAL_SCENE_EXCEPTION_REQ = 513;      //特殊情况反馈
        public const int HANDLE_FILL_ACCOUNT_LONG = 514;
        public const int HANDLE_GROWTH_FUND = 515;     //开服基金
        public const int HANDLE_NEW_GROWTH_FUND = 520; //开服基金2
        public const int HANDLE_ARISTOCRATIC_GIFT = 517; //至尊豪礼
        public const int HANDLE_NEWER_SEVENDAY_ACTIVITY = 518;//新人七日活动

        /// <summary>
        /// 284–286 continue the 28x run started by 280, 281 and 283; 291 stands apart.
        /// </summary>
        public const int HANDLE_NOVICE_SEVENDAY = 284;//七日签到（新人签到活动）
        public const int HANDLE_BURIAL_POINT_REPORT = 285; //埋点操作上传
        public const int HANDLE_NETBAR_GIFT = 286; //免费网吧福利活动
        public const int HANDLE_GET_JP_INFO = 291; // 轮盘活动


        /// <summary>
        /// This block has 536, 538 and 539. 537 is declared further down, under the 80段 heading.
        /// </summary>
        public const int HANDLE_BIND_LOGIN_PHONE = 536; // 手机号绑定
        public const int HANDLE_EQUIP_DRESS = 538; //装备时装（坐骑、城皮肤、炮台皮肤、聊天皮肤）
        public const int HANDLE_DRESSUP_REQ = 539;


        #region 目前交互


        /// <summary>
        /// The codes in this region are 771, 772, 774, 776–782, 786–789, 795–798, 813–822 and
        /// 830–832.
        /// </summary>
        public const int APP_LOGIN = 771;
        public const int GAME_END = 772;
        public const int EXCHANGE_HAPPY_POINT = 774;
        public const int GET_SHOP_INFO = 776;
        public const int BUY_GOODS = 777;
        public const int GET_MATCH_INFO = 778;
        public const int GET_AWARD_INFO = 779;
        public const int RECEIVE_VIRTUAL_AWARD = 780;
        public const int RECEIVE_REAL_AWARD = 781;
        public const int GET_POPER_POINT = 782;
        public const int IOS_RECHARGE = 786;
        public const int SET_NICKNAME = 787;
        public const int MODIFY_PASSWORD = 788;
        public const int RECEIVE_VIP_GUN = 789;
        /// <summary>
        /// Request and response have separate codes, 795 and 796. These are distinct from
        /// HANDLE_EXCHANGE_AWARD, which is 283.
        /// </summary>
        public const int EXCHANGE_AWARD_REQ = 795;
        public const int EXCHANGE_AWARD_RES = 796;
        public const int RECEIVE_FIRST_CHARGE = 797;
        public const int RECEIVE_LUCKY_ACTIVITY = 798;
        public const int GET_ACTIVITY_INFO = 813;
        public const int HANDLE_GET_NEWER_TASK_INFO = 814;
        public const int HANDLE_RECEIVE_NEWER_TASK_AWARD = 815;
        public const int HANDLE_GET_DAILY_TASK_INFO = 816;
        public const int HANDLE_RECEIVE_DAILY_TASK_AWARD = 817;
        public const int HANDLE_MAIL_RECORD = 818;
        public const int HANDLE_CLEAR_MESSAGE_NUM = 819;
        public const int HANDLE_LOGIN_LOTTERY = 820;
        public const int HANDLE_GET_LOTTERY_AWARD_INFO = 821;
        public const int HANDLE_GET_PROXY_INFO = 822;
        public const int IQIYI_ADVERT = 830;
        public const int GET_HISTORY_RANK = 831;
        public const int COMMENT_SUCCESS = 832;



        ///////////80段
        public const int HANDLE_DRAGON_VENERABLE_DATA = 529; //龙祖降临
        /// <summary>
        /// Together with 529 above and 537 below, this fills gaps around 536, 538 and 539.
        /// </summary>
        public const int HANDLE_GET_ACTIVITY_RED_DOT = 533; //主动获取活动红点
        public const int HANDLE_XIYOU_DZ_DATA = 537;//西游大聚惠

        #region 84段活动
        /// <summary>
        /// This region covers 324 to 345, declared out of order: 324–330, 336–339 and 342–345.
        /// 331–335, 340 and 341 are unused.
        /// </summary>
        public const int HANDLE_ZIXUAN_BOX_DATA = 326;//自选宝盒活动协议号
        public const int HANDLE_CHANGE_SOUL_DATA = 327;//指使我时工具活动协议
        public const int HANDLE_ACTIVITY84 = 328; // 活动84 --- 活动84协议
        public const int HANDLE_ZUO_JIA_SHOU_CE_REQ = 329;//座驾收册协议

        public const int HANDLE_NATIONAL_2024 = 336; //国庆活动
        public const int HANDLE_THEME_ACT = 337; //主题活动
        public const int HANDLE_ACTIVITY99 = 342; // 一箭三雕活动协议
        public const int HANDLE_LOOP_ACT = 343;  //轮转活动
        public const int NEW_YEAR_25 = 344; //2025年春节活动（福星高照）
        public const int QP_TRANSFER_ACT = 345;  // 爆表召唤活动


        /// <summary>
        /// 324 and 325 come just before the 326-329 block, and 330 just after it, though they are
        /// written here.
        /// </summary>
        public const int HANDLE_JIJIA_BOUNTY_RANK_ACT = 325;  //元气激活挑战协议
        public const int HANDLE_LIANXINMIBAO_ACT = 330;  //连心密宝协议 


        /// <summary>
        /// 338 and 339 fill the gap between 337 and 342 above.
        /// </summary>
        public const int BLDIPCSLL_ACTIVITY_REQ = 338;  //百里挑一拼财势临活动 

        public const int CHEN_XIANG_GONG_MING_REQ = 339;  //沉香贡榜

        /// <summary>
        /// The lowest value in this region, declared last.
        /// </summary>
        public const int HANDLE_TEST = 324;



        #endregion
        #endregion

    }
}
