/*
 * Shows a single scrollable text panel under a swappable title sprite, used for rule text and for
 * an age-tips notice. The two public show methods set title, spacing and font size, then share
 * ShowPanelByStr. ClosePanel plays an exit animation and deactivates the panel after a delay.
 */
using Happy_BuYu.UITool;
using UnityEngine;
using Common.Panel;
using Common.Share;
using Happy_DDF;

namespace Happy_BuYu.Common
{
	public class BY_RulePanel : BY_SingletonPanel<BY_RulePanel>
	{
		public UISprite titleSpr;
		public UILabel titleLabel;
		public UISprite btnClose;
		public UILabel ruleLab;
		public UIScrollView ScrollView;
		private BoxCollider ruleCollider;
		private int ruleFontSize;

		public static void InitPanelInfo()
		{
			s_panelInfo = new BY_SingletonPanelInfo("CenterAnchor", "Login/prefab/BY_RulePanel");
		}

		public override void InitBase()
		{
			base.InitBase();
			titleSpr.gameObject.SetActive(true);
			titleLabel.gameObject.SetActive(false);
			ruleLab.spacingY = 10;
			// Keeps the prefab's font size so ShowRulePanelByStr can undo ShowAgeTips' size of 20.
			ruleFontSize = ruleLab.fontSize;
			ruleCollider = ruleLab.gameObject.GetComponent<BoxCollider>();

			ScrollView = this.transform.Find("root/scroll/ruleInfo").GetComponent<UIScrollView>();



			this.gameObject.SetActive(false);

		}

		/// <summary>
		/// Cancels any pending delayed close, so reopening during the exit animation keeps the
		/// panel visible.
		/// </summary>
		public void ShowPanelByStr(string str)
		{
			CancelInvoke("ClosePanelActivie");
			ruleLab.text = str;

			// Fits the collider to the label extending right and down from its origin. Example:
			// size 400×600 gives center (200, -300).
			ruleCollider.size = ruleLab.localSize;
			ruleCollider.center = new Vector3(ruleCollider.size.x / 2, ruleCollider.size.y / -2, 0);

			this.gameObject.SetActive(true);
		}

		public void ShowRulePanelByStr(string str)
		{
			titleSpr.spriteName = "tf_rule";
			ruleLab.spacingY = 10;
			ruleLab.fontSize = ruleFontSize;
			this.ShowPanelByStr(str);
		}

		public void ShowAgeTips()
		{
			titleSpr.spriteName = "tf_shilingtishi";
			titleSpr.MakePixelPerfect();
			ruleLab.spacingY = 12;
			ruleLab.fontSize = 20;

			string str = "适龄提示";
			this.gameObject.SetActive(true);
			this.ShowPanelByStr(str);
		}
	
		protected override void OnClick(GameObject go)
		{
			if (go == this.btnClose.gameObject)
			{
				this.ClosePanel();
			}
		}

		public void ClosePanel()
		{
			this.transform.GetComponent<Animation>().Play("eff_ui_xs");
			CancelInvoke("ClosePanelActivie");
			// Deactivation waits 0.42 s for the exit animation to play.
			Invoke("ClosePanelActivie",0.42f);

			ScrollView.ResetScrollViewPos();
		}

		private void ClosePanelActivie()
		{
			this.gameObject.SetActive(false);
		}

	}
}
