/*
 * Collects a real name and ID card number and submits them for identity verification, inside a
 * panel that also holds a three-slot reward display. InitBase looks up the child widgets by path
 * and registers the mask and the submit button for clicks; the two input fields are set from
 * outside. Show clears the inputs, activates the reward container and the panel, and sets
 * Global.g_bIsLoadRes to false. Submitting validates the name before the ID number and sends both
 * with request type 2, while Hide only marks the award as shown.
 */
using Happy_BuYu.UITool;
using System.Collections;
using System.Collections.Generic;
using Happy_BuYu.Common;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.Lobby;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Happy_BuYu.Login {
	public class BY_LoginIdentityAwardPanel : BY_SingletonPanel<BY_LoginIdentityAwardPanel> {
        private UISprite mask;
        private UITexture bg;
        private UILabel lab;
        private UILabel labTip0;
        private UILabel labTip1;
        private UILabel labTip2;
        private UISprite sprgoldbg;

        private UISprite itembg0;
        private UISprite itembg1;
        private UISprite itembg2;
        private UISprite icon0;
        private UISprite icon1;
        private UISprite icon2;
        private UILabel labNum0;
        private UILabel labNum1;
        private UILabel labNum2;
        /// <summary>
        /// This array has three slots, because static fields are initialized before instance field
        /// initializers run, so m_iAwardTypeNum is already 3 here.
        /// </summary>
        GameObject[] arrSingleGoods = new GameObject[m_iAwardTypeNum];

        private UILabel award_num;
        private UIButton btn;//领取按钮
        public UIInput name_input;
        public UIInput IDCard_input;

        private GameObject reawardCon;

        public List<int> awardIds = new List<int>();
        public List<int> awardNums = new List<int>();
        private bool bAddMoneyDone = false;//是否加金币动画完成
        /// <summary>
        /// ShowAward sets this once and this class never clears it, so later ShowAward calls return
        /// at once.
        /// </summary>
        private bool bshowAward = false;

        private GameObject singleGoods0;
        private GameObject singleGoods1;
        private GameObject singleGoods2;
        private long curGold = 0;

        private static int m_iAwardTypeNum = 3;


        public static void InitPanelInfo()
        {
            s_panelInfo = new BY_SingletonPanelInfo(
                BY_PanelInfoType.CenterAnchor,
                "Login/prefab/BY_LoginIdentityAwardPanel"
                );
        }

        /// <summary>
        /// The Find paths must match the prefab hierarchy; if a child is missing, Find returns null
        /// and the GetComponent call on it throws before the remaining lookups run.
        /// </summary>
        public override void InitBase() {
			base.InitBase();
            mask = transform.Find("mask").GetComponent<UISprite>();
            // Registering the mask lets OnClick receive taps on it and ignore them, so the panel
            // stays open.
            AddClick(mask.gameObject);

            bg = transform.Find("root/bg").GetComponent<UITexture>();
            lab = transform.Find("root/name_input/lab").GetComponent<UILabel>();
            labTip0 = transform.Find("root/tipCon/labTip0").GetComponent<UILabel>();
            labTip1 = transform.Find("root/tipCon/labTip1").GetComponent<UILabel>();
            labTip2 = transform.Find("root/tipCon/labTip2").GetComponent<UILabel>();
            sprgoldbg = transform.Find("root/goldTip/sf/sprgoldbg").GetComponent<UISprite>();

            itembg0 = transform.Find("root/reawardCon/rewardItem0/itembg0").GetComponent<UISprite>();
            icon0 = transform.Find("root/reawardCon/rewardItem0/icon0").GetComponent<UISprite>();
            labNum0 = transform.Find("root/reawardCon/rewardItem0/labNum0").GetComponent<UILabel>();

            itembg1 = transform.Find("root/reawardCon/rewardItem1/itembg1").GetComponent<UISprite>();
            icon1 = transform.Find("root/reawardCon/rewardItem1/icon1").GetComponent<UISprite>();
            labNum1 = transform.Find("root/reawardCon/rewardItem1/labNum1").GetComponent<UILabel>();

            itembg2 = transform.Find("root/reawardCon/rewardItem2/itembg2").GetComponent<UISprite>();
            icon2 = transform.Find("root/reawardCon/rewardItem2/icon2").GetComponent<UISprite>();
            labNum2 = transform.Find("root/reawardCon/rewardItem2/labNum2").GetComponent<UILabel>();

            award_num = transform.Find("root/goldTip/sf/award_num").GetComponent<UILabel>();

            btn = transform.Find("root/btn").GetComponent<UIButton>();
            AddClick(btn.gameObject);

			singleGoods0 = transform.Find("root/reawardCon/rewardItem0").gameObject;
			singleGoods1 = transform.Find("root/reawardCon/rewardItem1").gameObject;
			singleGoods2 = transform.Find("root/reawardCon/rewardItem2").gameObject;

			reawardCon = transform.Find("root/reawardCon").gameObject;
        }
    

        #region 发送消息
        // 发送注册信息
        private void SendRegistReq()
        {
            // The name is checked before the ID number, and only the first failing check is shown
            // in the alert.
            string name = name_input.value;
			string IDCard = IDCard_input.value;
			string checkRes = "";

            checkRes = BY_RegexHelper.CheckName(name);
			if (!string.IsNullOrEmpty(checkRes))
			{
				BY_AlertPanel.GetInstance().Display(checkRes);
				return;
			}

			checkRes = BY_RegexHelper.CheckIDNumber(IDCard);
			if (!string.IsNullOrEmpty(checkRes))
			{
				BY_AlertPanel.GetInstance().Display(checkRes);
				return;
			}
				
            // The third argument is 2 here, whereas BY_LoginRealNameRegistPanel sends 0 for the
            // same call.
            BY_LbHttpMsgReq.SendLoginRealNameRegist(name, IDCard, 2);
        }
        #endregion
        #region 界面
        public void Show()
        {
            Global.g_bIsLoadRes = false;
			reawardCon.SetActive(true);//显示奖励领取页面
            this.gameObject.SetActive(true);//显示身份认证界面

            name_input.value = "";
            IDCard_input.value = "";
		}

        /// <summary>
        /// Hide leaves the panel active; it only runs ShowAward, which sets bshowAward the first
        /// time.
        /// </summary>
        public void Hide() {
            ShowAward();
        }


        private void ShowAward() {
            if (bshowAward) {
                return;
            }
            bshowAward = true;
        }

        /// <summary>
        /// Empty virtual hook that a subclass can override.
        /// </summary>
        public virtual void DoTweenCallBack(Hashtable hashParam)
        {

        }

        #endregion


        protected override void OnClick(GameObject go) {
            if (go == mask.gameObject) {    //点mask不关闭界面
                return;
            }
            else if (go == btn.gameObject) {//发送认证
                Debug.Log("SendRegistReq 认证");
                SendRegistReq();
            }
        }
    }
}
