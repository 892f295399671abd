/*
 * Offers a test login panel. ShowPanel fills the label with the last registered test id from
 * PlayerPrefs. The start button logs in with whatever number the label holds. The register button
 * asks the web server for a new id, stores it and closes the panel. Closing after a login also
 * closes BY_FirstLoginPanel.
 */
using System;
using System.Net.Sockets;
using New.PBMessage;
using Happy_Game;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using Happy_BuYu.Common;
using New.PokerUtil;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.UITool;
using UnityEngine;

namespace Happy_BuYu.Login
{
    public class TestLoginPanel : BY_SingletonPanel<TestLoginPanel>
    {
        public UIButton self_register_account;

        private UILabel userId;
        private UIButton start_btn;
        private UIButton testCloseBtn;
        private UIButton registerButton;


        public static void InitPanelInfo()
        {
            s_panelInfo = new BY_SingletonPanelInfo(BY_PanelInfoType.CenterAnchor, "Login/prefab/TestLoginPanel");
        }

        /// <summary>
        /// The child objects are found by name, so the prefab must keep these child names.
        /// </summary>
        public override void InitBase()
        {
            base.InitBase();
            userId = TransforUtil.GetBone("userId", transform).GetComponent<UILabel>();
            start_btn = TransforUtil.GetBone("starButton", transform).GetComponent<UIButton>();
            testCloseBtn = TransforUtil.GetBone("testCloseBtn", transform).GetComponent<UIButton>();
            registerButton = TransforUtil.GetBone("registerButton", transform).GetComponent<UIButton>();
            AddClick(start_btn.gameObject);
            AddClick(testCloseBtn.gameObject);
            AddClick(registerButton.gameObject);
            this.gameObject.SetActive(false);
        }

        public void ShowPanel()
        {
            if (PlayerPrefs.HasKey("BY_Test_User_ID"))
            {
                userId.text = PlayerPrefs.GetInt("BY_Test_User_ID").ToString();
            }
            this.gameObject.SetActive(true);
        }

        protected override void OnClick(GameObject go)
        {
            if (go == testCloseBtn.gameObject)
            {
                this.gameObject.SetActive(false);
            }
            else if (go == start_btn.gameObject)
            {
                // Does nothing while the label holds no user id, for example an error message left
                // there by Register.
                if (!int.TryParse(userId.text, out int id)) return;
                // Unlike Register, this sets no token, so Global.m_szUserToken keeps whatever
                // value it had.
                Global.m_iUserId = id;
                Global.agentId = "11";
                ClosePanel();
            }
            else if (go == registerButton.gameObject)
            {
                StartCoroutine(Register());
            }
        }

        private void ClosePanel()
        {
            this.gameObject.SetActive(false);
            BY_FirstLoginPanel.GetInstance().ClosePanel();
        }

        /// <summary>
        /// A reply of userid:123 loses its seven-character prefix, and 123 is saved to PlayerPrefs
        /// and Global along with a fixed token and agent id. Any other reply, or a request error,
        /// is shown in the label instead.
        /// </summary>
        IEnumerator Register()
        {
            string req = BY_CenterServerManage.GetWebMainUrl() + "/userinfo/testRegister.do";
            Debug.Log(req);

            WWW www = new WWW(req);
            yield return www;
            if (www.error != null)
            {
                userId.text = www.error;
            }
            else
            {
                string str = www.text;
                if (str.StartsWith("userid:"))
                {
                    str = str.Substring(7);
                    // TryParse writes straight into Global.m_iUserId, so a non-numeric reply
                    // leaves it at 0.
                    if (int.TryParse(str, out Global.m_iUserId))
                    {
                        PlayerPrefs.SetInt("BY_Test_User_ID", Global.m_iUserId);
                        Global.m_szUserToken = "1111";
                        Global.agentId = "11";
                        ClosePanel();
                    }
                    else
                    {
                        userId.text = str;
                    }
                }
                else
                {
                    userId.text = str;
                }
            }
            www.Dispose();
        }
    }
}
