/*
 * Binds one account-list row to child labels and sprites found by name, fills them from an
 * AccountData and toggles its selected, unselected and last-login markers. The constructor
 * resolves every widget, and Init must then run before SetSelectFlag, GetAccountInfo or isEqual,
 * because they all read the stored info. Two rows can be compared by exact text in SetSelectFlag
 * or by numeric value in isEqual.
 */
using System;
using New.PokerUtil;
using UnityEngine;

namespace Happy_BuYu.Login
{
    public class BY_AccountItem
    {
        private UILabel id_lab;
        private UILabel nickName_lab;
        private UILabel account_lab;
        private UISprite selected_spr;
        private UISprite Unselected_spr;
        private UISprite flag_spr;
        private UIButton itemBtn;

        private GameObject mObj;
        private AccountData info;

        public BY_AccountItem(GameObject obj)
        {
            mObj = obj;
            Transform tf = obj.transform;
            // Each lookup takes the named descendant's component, while the button is taken from
            // the row's root object itself.
            id_lab = TransforUtil.GetBone("id_lab", tf).GetComponent<UILabel>();
            nickName_lab = TransforUtil.GetBone("nickName_lab", tf).GetComponent<UILabel>();
            account_lab = TransforUtil.GetBone("account_lab", tf).GetComponent<UILabel>();

            selected_spr = TransforUtil.GetBone("selected_spr", tf).GetComponent<UISprite>();
            Unselected_spr = TransforUtil.GetBone("Unselected_spr", tf).GetComponent<UISprite>();
            flag_spr = TransforUtil.GetBone("flag", tf).GetComponent<UISprite>();
            itemBtn = tf.GetComponent<UIButton>();
        }

        public void Init(AccountData mInfo)
        {
            info = mInfo;
            Debug.Log("info.isSkipGuid "  + info.isSkipGuid);
            // Only an isSkipGuid of exactly 1 puts the prefix text before the userId; any other
            // value shows the userId alone.
            if(info.isSkipGuid == 1) {
                id_lab.text = "(转移)"  + info.userId;
            } else {
                id_lab.text = info.userId;
            }
            nickName_lab.text = info.nickName;
            account_lab.text = info.accountId;
            // The last-login marker starts hidden on every Init, and only SetlastLoginFlag shows
            // it again.
            flag_spr.gameObject.SetActive(false);
        }

        public void SetSelectFlag(BY_AccountItem selectAccountItem)
        {
            // Starting at -1 makes a null selection show this row as unselected; the two sprites
            // always take opposite states, and only a result of 0 (equal userIds) marks the row
            // selected.
            int result = -1;
            if (selectAccountItem != null)
            {
                result = info.userId.CompareTo(selectAccountItem.GetAccountInfo().userId);
            }
            selected_spr.gameObject.SetActive(result == 0);
            Unselected_spr.gameObject.SetActive(result != 0);
        }

        public void SetlastLoginFlag(bool flag)
        {
            flag_spr.gameObject.SetActive(flag);
        }

        public AccountData GetAccountInfo()
        {
            return info;
        }


        public GameObject GetItemObj()
        {
            return mObj;
        }



        /// <summary>
        /// Compares by integer value, not by text, so "007" and "7" both parse to 7 and count as
        /// equal; text that isn't a number makes Convert.ToInt32 throw a FormatException.
        /// </summary>
        bool stringEqual(string s1, string s2)
        {
            int i1 = Convert.ToInt32(s1);
            int i2 = Convert.ToInt32(s2);
            return i1 == i2;
        }

        public bool isEqual(BY_AccountItem accountItem)
        {
            return stringEqual(info.userId, accountItem.GetAccountInfo().userId);
        }
    }

}
