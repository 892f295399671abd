/*
 * Shows a single modal message box with a confirm button and an optional close button, and reports
 * the choice through a callback as YES or NO. Awake registers the instance and hides it. Without
 * an instance, Show answers NO at once. Opening a new message answers any callback still pending
 * with NO before replacing it, so every callback gets exactly one answer.
 */
using UnityEngine;

namespace Happy_BuYu
{
    public class VersionPanel : MonoBehaviour
    {
        public const int NO = 0;
        public const int YES = 1;

        private static VersionPanel versionPanel;

        public GameObject close;
        public GameObject btn;
        public UILabel txt;

        private InstallerEventDelegate.AlertCallBack alertCallBack;

        public static void Show(string msg, InstallerEventDelegate.AlertCallBack alertCallBack, bool showCancel = false)
        {
            if (versionPanel == null)
            {
                if (alertCallBack != null)
                {
                    alertCallBack(NO);
                }
            }
            else
            {
                versionPanel.ShowPanel(msg, alertCallBack, showCancel);
            }
        }
        
        private void Awake()
        {
            versionPanel = this;
            gameObject.SetActive(false);
            UIEventListener.Get(btn).onClick = OnClick;
            UIEventListener.Get(close).onClick = OnClick;
        }

        private void ShowPanel(string msg,InstallerEventDelegate.AlertCallBack alertCallBack,bool showCancel)
        {
            if (this.alertCallBack != null)
            {
                this.alertCallBack(NO);
            }

            this.alertCallBack = alertCallBack;
            txt.text = msg;

            Vector3 p = btn.transform.localPosition;
            // With a close button shown, the confirm button moves 100 units left; otherwise it is
            // centered.
            p.x =showCancel? -100:0;
            btn.transform.localPosition = p;

            close.SetActive(showCancel);
            gameObject.SetActive(true);
        }

        private void OnClick(GameObject go)
        {
            gameObject.SetActive(false);

            // Cleared before it runs, so a second click cannot answer the same dialog twice and
            // a dialog that the callback opens keeps its own callback.
            InstallerEventDelegate.AlertCallBack callBack = alertCallBack;
            alertCallBack = null;

            if(callBack!=null)
            {
                if(go==btn)
                {
                    callBack(YES);
                }
                else
                {
                    callBack(NO);
                }
            }
        }
    }
}
