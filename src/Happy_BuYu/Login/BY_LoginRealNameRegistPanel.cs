/*
 * A real-name registration dialog. ShowPanel opens it with empty inputs. The register button
 * validates the name and then the ID number before sending them with request type 0. The exit
 * button asks for confirmation and quits the application from the alert's confirm callback.
 */
using Happy_BuYu.Common;
using Happy_BuYu.Lobby;
using Happy_BuYu.UITool;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Happy_BuYu.Login
{
    public class BY_LoginRealNameRegistPanel : BY_SingletonPanel<BY_LoginRealNameRegistPanel>
    {
        public UISprite btnExit;
        public UISprite btnClose;
        public UISprite btnRegist;
        public UIInput name_input;
        public UIInput IDCard_input;

        public static void InitPanelInfo()
        {
            s_panelInfo = new BY_SingletonPanelInfo(
                BY_PanelInfoType.CenterAnchor,
                "Login/prefab/BY_LoginRealNameRegistPanel"
            );
        }

        /// <summary>
        /// The panel starts hidden after base setup and stays hidden until ShowPanel.
        /// </summary>
        public override void InitBase()
        {
            base.InitBase();
            this.gameObject.SetActive(false);
        }

        public void ShowPanel()
        {
            this.gameObject.SetActive(true);
            name_input.value = "";
            IDCard_input.value = "";
        }

        public void ClosePanel()
        {
            this.gameObject.SetActive(false);
        }

        // 发送注册信息
        private void SendRegistReq()
        {
            string name = name_input.value;
            string IDCard = IDCard_input.value;
            string checkRes = "";

            // Each check gives an empty result for valid input; the first message found is shown
            // and nothing is sent.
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

            BY_LbHttpMsgReq.SendLoginRealNameRegist(name, IDCard, 0);
        }

        protected override void OnClick(GameObject go)
        {
            if (go == btnExit.gameObject)
            {
                string content = "确认要关闭游戏吗?";
                // Application.Quit runs only inside the lambda, that is, after the player confirms
                // in the alert.
                BY_AlertPanel.GetInstance().Display(content, "", () =>
                {
                    Application.Quit();
                }, false, null, 10, null, true, "");
            }
            else if (go == btnClose.gameObject)
            {
                // Closing only hides the panel; the inputs keep their text until the next
                // ShowPanel clears them.
                ClosePanel();
            }
            else if (go == btnRegist.gameObject)
            {
                SendRegistReq();
            }
        }
    }
}
