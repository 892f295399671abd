/*
 * A consent dialog for the user agreement and privacy policy. ShowPanel stores the account and a
 * callback, and the two link labels open external pages. Cancel only hides the panel, while
 * confirm records consent for that account in PlayerPrefs before running the callback and hiding.
 */
using UnityEngine;

namespace Happy_BuYu.Login
{
    public class BY_PrivacyPanel : UITool.BY_SingletonPanel<BY_PrivacyPanel>
    {
        public UIButton confirm_btn_privacy;
        public UIButton cancel_btn;

        public UILabel yhxy_lab;
        public UILabel yszc_lab;

        public UILabel main_content;
        public UILabel tips;


        /// <summary>
        /// HidePanel clears this, so each ShowPanel must supply the callback again.
        /// </summary>
        private Common.MessageCallBack confirmCallback;
        string mAccount;

        public static void InitPanelInfo()
        {
            s_panelInfo = new UITool.BY_SingletonPanelInfo(UITool.BY_PanelInfoType.CenterAnchor, "Login/prefab/BY_PrivacyPanel");
        }

        public override void InitBase()
        {
            base.InitBase();
            this.gameObject.SetActive(false);
        }

        protected override void OnClick(GameObject go)
        {
            if (go == cancel_btn.gameObject)
            {
                OnCancelClick();
            }
            else if (go == confirm_btn_privacy.gameObject)  //同意并继续
            {
                OnConfirmClick();
            }
            else if (go == yhxy_lab.gameObject)             //用户协议
            {
                Application.OpenURL("https://privacy.gameportal.example/user-agreement.html");
            }
            else if (go == yszc_lab.gameObject)             //隐私政策
            {
                Application.OpenURL("https://privacy.gameportal.example/privacy-policy.html");
            }
        }

        private void OnConfirmClick()
        {
            // The key is per account: for example, account "abc" stores 1 under
            // "BY_NewProtocol_abc". Cancel writes nothing.
            PlayerPrefs.SetInt("BY_NewProtocol_" + mAccount, 1);

            if (confirmCallback != null)
            {
                confirmCallback();
            }

            // HidePanel runs after the callback and clears confirmCallback, so a ShowPanel call
            // made inside the callback is hidden again straight away.
            HidePanel();
        }

        private void OnCancelClick()
        {
            HidePanel();
        }
        
        private void HidePanel()
        {
            confirmCallback = null;

            this.gameObject.SetActive(false);
        }

        public void ShowPanel(string account, Common.MessageCallBack confirm)
        {
            this.mAccount = account;
            this.confirmCallback = confirm;
            this.gameObject.SetActive(true);
        }
    }
}
