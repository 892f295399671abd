/*
 * A message dialog with an optional callback. ShowPanel sets the text and stores the callback. Any
 * click passed to OnClick hides the panel and drops the callback, and only the confirm button runs
 * it.
 */
using System;
using UnityEngine;

namespace Happy_BuYu.Login
{
    public class BY_LoginTipPanel : UITool.BY_SingletonPanel<BY_LoginTipPanel>
    {
        public UIButton btnConfirm;
        public UIButton btnClose;
        public UILabel txtElvavioPoint;
        public UILabel txtDesc;

        private Action onClickCallBack;

        public static void InitPanelInfo()
        {
            s_panelInfo = new UITool.BY_SingletonPanelInfo(UITool.BY_PanelInfoType.CenterAnchor, "Login/prefab/BY_LoginTipPanel");
        }

        public override void InitBase()
        {
            base.InitBase();
        }

        public void HidePanel()
        {
            this.gameObject.SetActive(false);

            // The callback is cleared on hide and on destroy, so a stale action cannot run on a
            // later click.
            DefaultGameData();
        }

        void OnDestroy()
        {
            DefaultGameData();
        }

        void DefaultGameData()
        {
            onClickCallBack = null;
        }

        public void ShowPanel(string content, Action callback = null)
        {
            this.txtDesc.text = content;
            this.gameObject.SetActive(true);

            this.onClickCallBack = callback;
        }

        protected override void OnClick(GameObject go)
        {
            // The dialog is hidden before the callback runs, so a callback may show it again.
            Action callBack = onClickCallBack;
            // The local copy is needed because HidePanel sets onClickCallBack to null.
            HidePanel();
            if (go == btnConfirm.gameObject)
            {
                if (callBack != null)
                {
                    callBack();
                }
            }
        }
    }
}
