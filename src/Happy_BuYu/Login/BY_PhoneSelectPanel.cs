/*
 * Lists saved phone numbers and lets the player pick one for phone login or delete entries. Rows
 * are BY_PhoneItem wrappers around clones of a hidden template, kept in two lists: itemList holds
 * idle rows for reuse and nowList holds the rows now shown. ShowPanel fills nowList from the pool
 * and selects the first row. HidePanel returns every shown row to the pool and refreshes
 * BY_FirstLoginPanel. Confirm writes the selected number into the phone input of
 * BY_PhoneLoginPanel.
 */
using System.Collections.Generic;
using Happy_BuYu.Common;
using Happy_BuYu.UITool;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Happy_BuYu.Login
{
    public class BY_PhoneSelectPanel : BY_SingletonPanel<BY_PhoneSelectPanel>
    {
        public UIScrollView phoneScrollView;
        public UIGrid phone_container;
        public UISprite btnClose;

        public UIButton loginNewBtn;
        public UIButton confirmBtn;

        private GameObject phone_item;
        /// <summary>
        /// The row whose highlight sprite is active; OnItemClick keeps at most one row highlighted.
        /// </summary>
        private BY_PhoneItem selectItem;

        private string nowTel;

        private List<BY_PhoneItem> itemList = new List<BY_PhoneItem>();//空闲项
        private List<BY_PhoneItem> nowList = new List<BY_PhoneItem>();//已渲染项

        public static void InitPanelInfo()
        {
            s_panelInfo = new BY_SingletonPanelInfo(
                BY_PanelInfoType.CenterAnchor,
                "Login/prefab/BY_PhoneSelectPanel"
            );
        }

        public override void InitBase()
        {
            base.InitBase();
            // The template stays inactive and serves only as the clone source and as the parent
            // reference for new rows.
            phone_item = New.PokerUtil.TransforUtil.GetBone("phone_item", transform).gameObject;
            phone_item.SetActive(false);
            this.gameObject.SetActive(false);
        }

        public void ShowPanel(List<PhoneInfo> listInfo)
        {
            nowList.Clear();
            for (int i = 0; i < listInfo.Count; i++)
            {
                BY_PhoneItem item = GetIdleItem();
                item.Init(listInfo[i]);
                nowList.Add(item);
            }

            // This goes through OnClick to highlight the first row, so listInfo must hold at least
            // one entry, or nowList[0] throws.
            OnClick(nowList[0].mObj);

            // The grid is laid out before the panel becomes visible, and the scroll view is reset
            // afterwards to its start position.
            phone_container.repositionNow = true;
            phone_container.Reposition();
            this.gameObject.SetActive(true);
            phoneScrollView.ResetPosition();
        }

        public void HidePanel()
        {
            for (int i = 0; i < nowList.Count; i++)
            {
                BY_PhoneItem item = nowList[i];
                itemList.Add(item);
                item.mObj.SetActive(false);
            }

            nowList.Clear();

            // BY_FirstLoginPanel is refreshed on every hide, including after deletions made in
            // this panel.
            BY_FirstLoginPanel.GetInstance().UpdatePanel();
            this.gameObject.SetActive(false);
        }

        private BY_PhoneItem GetIdleItem()
        {
            BY_PhoneItem item;
            if(itemList.Count == 0)
            {
                // Click handlers are registered only when a row is created; pooled rows keep them,
                // so reuse does not add them again.
                item = new BY_PhoneItem(GameObject.Instantiate(phone_item));
                // With worldPositionStays set to false, the clone keeps its local layout under the
                // grid parent.
                item.mObj.transform.SetParent(phone_item.transform.parent, false);
                AddClick(item.mObj);
                AddClick(item.delete_btn.gameObject);
            }
            else
            {
                item = itemList[0];
                itemList.RemoveAt(0);
            }

            item.mObj.SetActive(true);

            return item;
        }

        private void OnItemClick(BY_PhoneItem item)
        {
            if (item != selectItem)
            {
                if (selectItem != null)
                {
                    selectItem.bg_spr.gameObject.SetActive(false);
                }
                selectItem = item;
                selectItem.bg_spr.gameObject.SetActive(true);
            }
        }
        
        /// <summary>
        /// The deleted row is only hidden and stays in nowList until HidePanel pools it;
        /// BY_FirstLoginPanel removes the cached number itself.
        /// </summary>
        private void OnItemDel(BY_PhoneItem item)
        {
            if (item == selectItem)
            {
                selectItem = null;
                item.bg_spr.gameObject.SetActive(false);
            }

            item.mObj.SetActive(false);

            BY_FirstLoginPanel.GetInstance().DelCachePhone(item.info.telId);
            phone_container.Reposition();
        }
        
        protected override void OnClick(GameObject go)
        {
            if (go == btnClose.gameObject)
            {
                HidePanel();
            }
            else if (go == confirmBtn.gameObject)
            {
                ConfirmFun();
            }
            else if(go == loginNewBtn.gameObject)
            {
                HidePanel();
            }
            else
            {
                // A tap that is not on a fixed button is matched against each shown row and its
                // delete button.
                for (var i = 0; i < nowList.Count; i++)
                {
                    if (go == nowList[i].mObj)
                    {
                        OnItemClick(nowList[i]);
                        return;
                    }
                    else if (go == nowList[i].delete_btn.gameObject)
                    {
                        OnItemDel(nowList[i]);
                    }
                }
            }
        }

        private void ConfirmFun()
        {
            if (selectItem == null)
            {
                BY_AlertPanel.GetInstance().Display("请选择一个手机号!");
                return;
            }

            // The chosen number goes into phone login, where its SMS code is asked for.
            nowTel = selectItem.info.telId;
            HidePanel();
            BY_PhoneLoginPanel.GetInstance().phoneNum_input.value = nowTel;
        }
    }
}
