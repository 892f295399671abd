/*
 * Shows a single modal message panel with a confirm button and an optional close button, and
 * reports the user's choice to a callback as YES (1) or NO (0). Awake registers the scene's
 * instance in a static field and hides it. The static Show goes through that instance, and only
 * one callback is held at a time; an earlier one is answered NO when it is replaced.
 */
using Common.Util;
using Happy_BuYu;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Happy_BuYu
{
    public class AlertPanel : MonoBehaviour
    {
        public const int NO = 0;
        public const int YES = 1;

        private static AlertPanel alertPanel;

        public GameObject close;
        public GameObject btn;
        public UILabel txt;

        private InstallerEventDelegate.AlertCallBack alertCallBack;


        /// <summary>
        /// Without a registered panel nothing can be shown, so the caller gets NO at once instead
        /// of waiting for a click.
        /// </summary>
        public static void Show(string msg, InstallerEventDelegate.AlertCallBack alertCallBack, bool showCancel = false)
        {
            if (alertPanel == null)
            {
                if (alertCallBack != null)
                {
                    alertCallBack(NO);
                }
                return;
            }
            alertPanel.ShowPanel(msg, alertCallBack, showCancel);
        }

        void Awake()
        {
            alertPanel = this;
            gameObject.SetActive(false);
            UIEventListener.Get(btn).onClick = OnClick;

            UIEventListener.Get(close).onClick = OnClick;
        }

        void ShowPanel(string msg, InstallerEventDelegate.AlertCallBack alertCallBack, bool showCancel)
        {
            // A callback still pending from an earlier message is answered NO before it is
            // overwritten, so it is not silently dropped.
            if (this.alertCallBack != null)
            {
                this.alertCallBack(NO);
            }
            this.alertCallBack = alertCallBack;
            txt.text = msg;
            var pos = btn.transform.localPosition;
            // With the close button visible, the confirm button moves left by 100 units to make
            // room; otherwise it sits centred at x = 0.
            pos.x = showCancel ? -100 : 0;
            btn.transform.localPosition = pos;
            close.SetActive(showCancel);
            gameObject.SetActive(true);
        }

        void OnClick(GameObject go)
        {
            gameObject.SetActive(false);
            // The field is cleared before the call, so a callback that opens a new alert is not
            // itself answered NO by ShowPanel.
            var callBack = alertCallBack;
            alertCallBack = null;
            if (callBack != null)
            {
                if (go == btn)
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
    public class ResponseInfo
    {
        public int update;                  // 有版本号更新
        public string version;              // 版本号
        public string moduleList;          // 模块

        public string strLabelResNewRoom; // 房间外新增资源tag
        public string strLabelBundleNewRoom; // 房间内新增资源tag

        public string strLabelResOther; // 其他改动资源tag
        public string strLabelBundleOther; // 其他改动资源tag

        public int isDotUseYoo;     // 是否用yoo断点续传
        public int isDotUseLogin;   // 是否提前登录，这是为了在下载资源阶段提前登录，提高登录响应
        
        public string serverVerserNum;    // 服务器所配置的包里对应的资源版本
        public int isForceUpdate;            // 强制更新游戏
        
        public int isUseMd5;        // 服务器使用md5更新
    }
}
