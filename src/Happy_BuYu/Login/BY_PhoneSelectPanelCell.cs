/*
 * PhoneInfo carries one phone number. BY_PhoneItem wraps a cloned list row: its constructor finds
 * the label, highlight sprite and delete button by name once and hides the highlight, and Init
 * rebinds the data and label each time the row is reused.
 */
using Happy_BuYu.UITool;
using New.PokerUtil;
using Newtonsoft.Json;
using UnityEngine;

namespace Happy_BuYu.Login
{
    public class PhoneInfo
    {
        public string telId;

        public PhoneInfo(string telId)
        {
            this.telId = telId;
        }
    }
    public class BY_PhoneItem
    {
        private UILabel tel_lab;

        public UISprite bg_spr;

        public UIButton delete_btn;
        public UIButton itemBtn;
        public GameObject mObj;
        public PhoneInfo info;
        public BY_PhoneItem(GameObject obj)
        {
            this.mObj = obj;
            Transform tran = obj.transform;
            delete_btn = TransforUtil.GetBone("delete_btn", tran).GetComponent<UIButton>();
            tel_lab = TransforUtil.GetBone("tel_lab", tran).GetComponent<UILabel>();
            bg_spr = TransforUtil.GetBone("bg_spr", tran).GetComponent<UISprite>();
            bg_spr.gameObject.SetActive(false);
            itemBtn = tran.GetComponent<UIButton>();
        }

        /// <summary>
        /// Called on every reuse from the pool; it replaces info and the shown number but leaves
        /// the highlight as it was.
        /// </summary>
        public void Init(PhoneInfo mInfo)
        {
            info = mInfo;
            tel_lab.text = info.telId;
        }
    }
}
