/*
 * Shows one shared modal alert with a message, confirm and cancel buttons, an optional auto-close
 * countdown and an optional "don't show again" checkbox. Every Display overload ends in the
 * eight-argument Display, which resets the layout and callbacks. The wider overloads then adjust
 * that layout on top. While the alert is visible a new request is rejected unless it is forced and
 * the current one is not, so overloads check its result before adding their own layout. Button
 * clicks and the countdown stop the timer, hide the panel and then run the stored callback.
 * Callbacks left null fall back to defaultFun, which just hides the panel.
 */
using System;
using Happy_BuYu.UITool;
using UnityEngine;
using BY;
using Common.Panel;

namespace Happy_BuYu.Common
{
	public class BY_AlertPanel : BY_SingletonPanel<BY_AlertPanel>
	{
		public static BY_AlertPanel m_instance;
		/// <summary>
		/// Whether the message shown last was forced (iEnForce == 1); a forced message cannot
		/// replace a forced one.
		/// </summary>
		private  bool m_bCurIsForce;
		/// <summary>
		/// Alternative cancel button, shown only for the isCancelBtnDown layout in place of
		/// alert_cancel_btn.
		/// </summary>
		public UIButton alert_cancel_btn;
		public UIButton alert_cancel2_btn;
		public UIButton alert_confirm_btn;
		public UIButton qcoin_btn;
		public UIButton money_btn;
		public UILabel qcoin_lab;
		public UILabel money_lab;
		public UILabel messageContent;
		public UILabel timeDelay;
		public UISprite mask;
		public UISprite noTipAgain_box_spr;
		public UISprite noTipAgain_click_spr;
		public UILabel noTipAgain_lab;
		public GameObject collision;
		/// <summary>
		/// Set on each accepted Display and invoked by OnClick or timeHandle after the panel hides.
		/// </summary>
		private MessageCallBack confirmFun;
		private MessageCallBack cancelFun;
		private MessageCallBack timeFun;
		/// <summary>
		/// Assigned only by the no-tip overloads; OnClick invokes it only while both checkbox
		/// sprites are active.
		/// </summary>
		private MessageCallBack selectNoTipFun;
		private MessageCallBack qcoinFun;
		private MessageCallBack moneyFun;
		public MessageCallBack defaultFun;
		public MessageCallBack closeSocketFun;
		public MessageCallBack exitGameFun;
		public MessageCallBack exceptionExitFun;
		public MessageCallBack switchGameFunc;
		/// <summary>
		/// Seconds left on the countdown, decremented once per second by timeHandle.
		/// </summary>
		private int time;
		private UILabel confirm_lab;
		private UILabel cancel_lab;

		public static void InitPanelInfo()
		{
			s_panelInfo = new BY_SingletonPanelInfo("CenterAnchor", "Login/prefab/BY_AlertPanel");
		}

		/// <summary>
		/// Caches the confirm and cancel labels under each button's "Background/Label" child. It
		/// starts the panel hidden at 0.85 scale and points defaultFun at Close, so unset callbacks
		/// only hide the alert.
		/// </summary>
		public override void InitBase()
		{
			base.InitBase();
            confirm_lab = alert_confirm_btn.transform.Find("Background").Find("Label").gameObject.GetComponent<UILabel>();
            cancel_lab = alert_cancel2_btn.transform.Find("Background").Find("Label").gameObject.GetComponent<UILabel>();
			collision = transform.Find("collision").gameObject;
			this.gameObject.SetActive(false);
			this.transform.localScale = Vector3.one * 0.85f;
			this.defaultFun = Close;
			this.showPanelInLayer = ShowPanelInLayer.Top;
		}

		/// <summary>
		/// Supplies a 0.1 s ease-in-out fade from transparent to opaque.
		/// </summary>
		protected override bool SetAlphaTween(ref float startAlpha, ref float endAlpha, ref float duration, ref UITweener.Method method)
		{
			startAlpha = 0f;
			endAlpha = 1f;
			duration = 0.1f;
			method = UITweener.Method.EaseInOut;
			return true;
		}

		/// <summary>
		/// Checkbox clicks only toggle the tick and leave the alert open. Every other click first
		/// cancels the countdown.
		/// </summary>
		protected override void OnClick(GameObject go)
		{
			if (go == this.noTipAgain_box_spr.gameObject || go == this.noTipAgain_click_spr.gameObject)
			{
				this.OnClickNoTipAgain();
				return;
			}
			base.CancelInvoke();
			if (go == this.alert_confirm_btn.gameObject)
			{
				// Both the box and the tick must be active, so the checkbox must be shown and
				// ticked.
				if (this.noTipAgain_box_spr.gameObject.activeSelf && this.noTipAgain_click_spr.gameObject.activeSelf)
				{
					this.selectNoTipFun();
				}
				// Close runs before the callback, so a callback that opens a new alert finds the
				// panel inactive and is not rejected.
				Close();
				this.confirmFun();
				return;
			}
			if (go == this.alert_cancel_btn.gameObject || go == this.alert_cancel2_btn.gameObject)
			{
				if (this.noTipAgain_box_spr.gameObject.activeSelf && this.noTipAgain_click_spr.gameObject.activeSelf)
				{
					this.selectNoTipFun();
				}
				Close();
				// cancelFun is set by every display, to defaultFun when no cancel was given.
				this.cancelFun();
				return;
			}
			if (go == this.qcoin_btn.gameObject)
			{
				Close();
				this.qcoinFun();
				return;
			}
			if (go == this.money_btn.gameObject)
			{
				Close();
				this.moneyFun();
				return;
			}
		}
		/// <summary>
		/// White text is applied only when Display accepted the message, so a rejected call leaves
		/// the visible alert untouched.
		/// </summary>
		public void DisplayChangeTextColor(string content, string strConfirmLabel, MessageCallBack confirm, bool isCancelBtn, MessageCallBack cancel, int time, MessageCallBack timeFinal, int iEnForce = 0)
		{
			if (this.Display(content, strConfirmLabel, confirm, isCancelBtn, cancel, time, timeFinal, iEnForce))
				messageContent.color = Color.white;
		}

		/// <summary>
		/// Returns false only when the panel is already active and the request cannot replace it.
		/// Example: the active alert is not forced and iEnForce is 1, so the new one is accepted;
		/// any other combination is ignored.
		/// </summary>
		public bool Display(string content, string strConfirmLabel = "", MessageCallBack confirm = null, bool isCancelBtn = false, MessageCallBack cancel = null, int time = 0, MessageCallBack timeFinal = null, int iEnForce = 0)
		{
			if(this.gameObject.activeSelf)
			{
				bool bEn = false;
				if(!m_bCurIsForce && iEnForce==1)
					bEn = true;
				if(!bEn)
					return false;
			}			
			messageContent.color = new Color(66/255f,114/255f,181/255f);
			messageContent.overflowMethod = UILabel.Overflow.ShrinkContent;
			messageContent.pivot = UIWidget.Pivot.Center;
			// Records the accepted message's force state for the next replacement check.
			m_bCurIsForce = iEnForce == 1;
			
			// Stops any countdown from the previous alert before its layout is reset.
			base.CancelInvoke();
			Close();
			// Re-centres the confirm button, undoing the side-by-side placement the
			// isCancelBtnDown overload may have applied.
			var p1 =  this.alert_confirm_btn.transform.localPosition;
			this.alert_confirm_btn.transform.localPosition = new Vector3(0,p1.y,p1.z);
			this.alert_cancel2_btn.gameObject.SetActive(false);
			this.alert_cancel_btn.gameObject.SetActive(true);
			this.alert_confirm_btn.gameObject.SetActive(true);
            if (strConfirmLabel == null || strConfirmLabel == "")
            {
                this.confirm_lab.text = "确认";
            }
            else
            {
                this.confirm_lab.text = strConfirmLabel;
            }
            // Removes three fixed substrings from the message before it is shown.
            content = content.Replace("jalbero", "").Replace("valvalor","").Replace("calrania","");
			this.messageContent.text = content;
            if (confirm == null)
            {
                this.confirmFun = this.defaultFun;
            }
            else
            {
                this.confirmFun = confirm;
            }
			this.alert_cancel_btn.gameObject.SetActive(isCancelBtn);
            if (cancel == null)
            {
                this.cancelFun = this.defaultFun;
            }
            else
            {
                this.cancelFun = cancel;
            }
            // Without a countdown the message sits at y=42. With one it moves up to y=71 to make
            // room for the timer label.
            if (time <= 0)
            {
                this.timeDelay.text = "";
				this.messageContent.transform.localPosition = new Vector3(0,42,0);
            }
            else
            {
				this.messageContent.transform.localPosition = new Vector3(0,71,0);
                this.time = time;
                this.timeDelay.text = "(" + time.ToString() + "秒后自动关闭)";
                if (timeFinal == null)
                {
                    this.timeFun = this.defaultFun;
                }
                else
                {
                    this.timeFun = timeFinal;
                }
                // First tick comes after one second, so time=5 shows 5, then 4 … and closes on the
                // fifth tick, about five seconds in.
                this.InvokeRepeating("timeHandle", 1f, 1f);
            }
            this.noTipAgain_box_spr.gameObject.SetActive(false);
            this.qcoin_btn.gameObject.SetActive(false);
            this.money_btn.gameObject.SetActive(false);
			m_tweenAlpha.ResetToBeginning();
            this.EnterScene();
			
			return true;

		}

		/// <summary>
		/// Without the checkbox this simply forwards. With it the countdown is dropped (time 0, no
		/// timeFinal) and the checkbox is laid out on top of an accepted display.
		/// </summary>
		public void Display(string content, string strConfirmLabel, MessageCallBack confirm, bool isCancelBtn, MessageCallBack cancel, int time, MessageCallBack timeFinal, bool isShowNoTipChoice, MessageCallBack onSelectNoTipAgain, bool isCancelBtnDown = false, bool bNoTipClick = true, bool NoTipToday = false)
		{
			if (this.transform.Find("timeDelayReplenish") != null)
			{
				this.transform.Find("timeDelayReplenish").gameObject.SetActive(false);
			}
			if (!isShowNoTipChoice)
			{
				this.Display(content, strConfirmLabel, confirm, isCancelBtn, cancel, time, timeFinal, isCancelBtnDown);
				return;
			}
			if (!this.Display(content, strConfirmLabel, confirm, isCancelBtn, cancel, 0, null, isCancelBtnDown))
				return;
			this.noTipAgain_box_spr.gameObject.SetActive(true);
			this.messageContent.transform.localPosition = new Vector3(0,71,0);
            // bNoTipClick sets whether the box starts ticked.
            this.noTipAgain_click_spr.gameObject.SetActive(bNoTipClick);
            this.noTipAgain_lab.text = NoTipToday ? "今日不再提示" : "不再提示";
            // The label's x position depends on which of the two texts is shown.
            this.noTipAgain_lab.transform.localPosition = NoTipToday ? new Vector3(309f, -2f, 0f) : new Vector3(228.1f, -2f, 0f);
			this.selectNoTipFun = onSelectNoTipAgain;
		}

        /// <summary>Returns false when the call is ignored because the dialog is already showing.</summary>
        public bool Display(string content, string strConfirmLabel, MessageCallBack confirm, bool isCancelBtn, MessageCallBack cancel, int time, MessageCallBack timeFinal, bool isCancelBtnDown, string strCancelLabel = "")
        {
            if (this.transform.Find("timeDelayReplenish") != null)
            {
                this.transform.Find("timeDelayReplenish").gameObject.SetActive(false);
            }
			// Forwards with iEnForce 0, so this overload never replaces an alert that is already
			// showing.
			if(!Display(content, strConfirmLabel, confirm, isCancelBtn, cancel, time, timeFinal, 0))
				return false;
            if (isCancelBtnDown)
            {
                // Mirrors the alternative cancel button's x, so the two buttons sit side by side.
                // Example: cancel at x=-150 puts confirm at x=150.
                Vector3 p = alert_cancel2_btn.transform.localPosition;
                p.x = -p.x;
                this.alert_confirm_btn.transform.localPosition = p;
                this.alert_cancel2_btn.gameObject.SetActive(true);
                this.alert_cancel_btn.gameObject.SetActive(false);
                if (strCancelLabel == null || strCancelLabel == "")
                {
                    this.cancel_lab.text = "取消";
                }
                else
                {
                    this.cancel_lab.text = strCancelLabel;
                }
                if (cancel == null)
                {
                    this.cancelFun = this.defaultFun;
                }
                else
                {
                    this.cancelFun = cancel;
                }
            }
            return true;
        }

		/// <summary>
		/// Same as the checkbox overload above, except the message is placed at pos and turned
		/// white.
		/// </summary>
		public void DisplayWithColor(string content, string strConfirmLabel, MessageCallBack confirm, bool isCancelBtn, MessageCallBack cancel, int time, MessageCallBack timeFinal, bool isShowNoTipChoice, MessageCallBack onSelectNoTipAgain, Vector3 pos, bool isCancelBtnDown = false, bool bNoTipClick = true, bool NoTipToday = false)
		{
			if (this.transform.Find("timeDelayReplenish") != null)
			{
				this.transform.Find("timeDelayReplenish").gameObject.SetActive(false);
			}
			if (!isShowNoTipChoice)
			{
				this.Display(content, strConfirmLabel, confirm, isCancelBtn, cancel, time, timeFinal, isCancelBtnDown);
				return;
			}
			if (!this.Display(content, strConfirmLabel, confirm, isCancelBtn, cancel, 0, null, isCancelBtnDown))
				return;
			this.noTipAgain_box_spr.gameObject.SetActive(true);
			this.messageContent.transform.localPosition = pos;
			this.noTipAgain_click_spr.gameObject.SetActive(bNoTipClick);
			this.noTipAgain_lab.text = NoTipToday ? "今日不再提示" : "不再提示";
			this.noTipAgain_lab.transform.localPosition = NoTipToday ? new Vector3(309f, -2f, 0f) : new Vector3(228.1f, -2f, 0f);
			this.selectNoTipFun = onSelectNoTipAgain;
			messageContent.color = Color.white;
		}

        public void DisplayExceptionExit(string content, string strConfirmLabel)
        {
            // Forced message with a 5 s countdown. Confirm and timeout both run exceptionExitFun;
            // cancel stays hidden.
            this.Display(content, strConfirmLabel, this.exceptionExitFun, false, null, 5, this.exceptionExitFun, 1);
        }

        public void ExitForKickOut()
        {
        }

        /// <summary>
        /// Re-enables the collision object hidden by DisableCollsion.
        /// </summary>
        private void Close()
        {
			base.gameObject.SetActive(false);
			this.m_status = BY_BasePanelNew.PanelStatus.ALREADY_LEAVE_SCREEN;
			this.EnableCollsion();
        }


        /// <summary>
        /// Both branches show a forced 10 s message whose confirm and timeout exit the game, then
        /// call closeSocketFun whether or not the message was accepted.
        /// </summary>
        public void AddictionCaseExitGame(string szTip, bool bForce)
        {
            // The socket closes below, so this exit message replaces even a forced one.
            m_bCurIsForce = false;
            // Messages with this prefix exit through ExitGameForAddicition, which also opens a web
            // page after exitGameFun.
            if (szTip.StartsWith("您未实名认证"))
            {
                this.Display(szTip, null, this.ExitGameForAddicition, false, null, 10, this.ExitGameForAddicition, 1);
                this.closeSocketFun();
            }
            else
            {
                this.Display(szTip, null, this.exitGameFun, false, null, 10, this.exitGameFun, 1);
                this.closeSocketFun();
            }
        }

        private void ExitGameForAddicition()
        {
            this.exitGameFun();
            ShowAddicitionWeb();
        }

        private void ShowAddicitionWeb()
        {
            Application.OpenURL("http://jkyx.qq.com/web2010/authoriz.htm");
        }

        /// <summary>
        /// Non-forced 10 s notice with default callbacks, so it is ignored while another alert is
        /// visible.
        /// </summary>
        public void AddicitonDisplay(string szTip)
        {
			Display(szTip, null, null, false, null, 10, null, false, "");
        }

        /// <summary>
        /// Runs once per second via InvokeRepeating from Display. At zero it cancels itself, clears
        /// the label, hides the panel and runs timeFun.
        /// </summary>
        private void timeHandle()
        {
            this.time--;
            if (this.time <= 0)
            {
                base.CancelInvoke();
                this.timeDelay.text = "";
                // Hides before timeFun, so timeFun may open a new alert that then stays shown.
                this.gameObject.SetActive(false);
                Close();
                if (this.timeFun != null)
                {
                    this.timeFun();
                }
            }
            else
            {
                this.timeDelay.text = "(" + this.time.ToString() + "秒后自动关闭)";
            }
        }


		private void OnClickNoTipAgain()
		{
			this.noTipAgain_click_spr.gameObject.SetActive(!this.noTipAgain_click_spr.gameObject.activeSelf);
		}

		/// <summary>
		/// Goes through the normal cancel path, so a ticked checkbox still reports and cancelFun
		/// still runs.
		/// </summary>
		public void ClickCloseBtn()
		{
			this.OnClick(this.alert_cancel_btn.gameObject);
		}

        public void DisableCollsion()
        {
            if (this.collision.gameObject.activeSelf)
                this.collision.gameObject.SetActive(false);
        }

        public void EnableCollsion()
        {
            this.collision.gameObject.SetActive(true);
        }

    }
}
