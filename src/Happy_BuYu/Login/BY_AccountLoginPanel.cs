/*
 * Drives a login form where an account id and password are typed or picked from a dropdown of
 * remembered accounts, and sends the login request once both pass format checks. Remembered
 * accounts live in m_lisAccountInfo, oldest first and newest last, loaded from one player-prefs
 * string of "id,pwd|" entries and written back on hide, on RecordMemoryState and on CleanPwdById.
 * The dropdown rows are SavedAccountItem objects drawn from a pool and rebuilt lazily whenever
 * m_isInitAccount has been reset. The two remember checkboxes stay linked: remembering the
 * password forces remembering the id, and dropping the id drops the password. A saved password
 * survives loading only if a timestamp stored under that password as key is under seven days old.
 */
using System.Collections.Generic;
using System.Text;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.Lobby;
using Happy_BuYu.UITool;
using New.DataCenter;
using New.Proto;
using UnityEngine;
using UnityEngine.Profiling;
using Happy_BuYu.Common;
using DataCenter;

namespace Happy_BuYu.Login
{
    public class BY_AccountLoginPanel : BY_SingletonPanel<BY_AccountLoginPanel>
    {
        /// <summary>
        /// Player-prefs keys: the id and password flags hold 1 or 0, and the info key holds the
        /// serialized account list.
        /// </summary>
        const string REMENBER_ID = "RememberID";
        const string REMENBER_PWD = "RememberPwd";
        const string REMEMBER_INFO = "RememberInfo";
        public UISprite mask;
        public UISprite btnClose;
        public UIInput account_input;
        public UIInput pwd_input;
        public UISprite loginBtn;
        public UISprite dropdown;
        public UISprite dropdown_spr;
        public UISprite ID_mark_spr;
        public UISprite pwd_mark_spr;
        public UISprite ID_mark_frame;
        public UISprite pwd_mark_frame;
        public GameObject forgwtPwd;
        
        public UISprite accountBg;
        public UIScrollView accountScrollView;
        public UIGrid account_container;
        public UISprite switchBtn;
        /// <summary>
        /// Hidden template row; pooled rows are cloned from it and parented beside it in the grid.
        /// </summary>
        private GameObject account_item;
        /// <summary>
        /// True while the account list and its background are shown; flipped at the end of every
        /// OnDropdownClick.
        /// </summary>
        private bool m_bIsDropdown = false;
        /// <summary>
        /// Row currently highlighted; set to null when its row is deleted or when the rows are
        /// rebuilt.
        /// </summary>
        private SavedAccountItem selectItem;
        private GameObject infoObj;
        
        /// <summary>
        /// itemPoolList holds hidden rows for reuse, itemShowList the rows on screen in
        /// newest-first order, and m_lisAccountInfo the remembered accounts oldest-first.
        /// </summary>
        private List<SavedAccountItem> itemPoolList = new List<SavedAccountItem>();
        private List<SavedAccountItem> itemShowList = new List<SavedAccountItem>();
        private List<SavedAccountInfo> m_lisAccountInfo = new List<SavedAccountInfo>();
        /// <summary>
        /// False means itemShowList no longer matches m_lisAccountInfo, so the next opening of the
        /// dropdown rebuilds the rows.
        /// </summary>
        private bool m_isInitAccount = false;
        
        /// <summary>
        /// Sets the anchor name and prefab path kept in the singleton base's panel info.
        /// </summary>
        public static void InitPanelInfo()
        {
            s_panelInfo = new BY_SingletonPanelInfo ("CenterAnchor", "Login/prefab/BY_AccountLoginPanel");
        }
        /// <summary>
        /// Falls back to the newest remembered id from prefs when the id field is empty.
        /// </summary>
        public string LastLoginId
        {
            get
            {
                return GetLastLoginAccountId ();
            }
        }
        
        public string AccountInputValue
        {
            get
            {
                return account_input.value;
            }
        }
        /// <summary>
        /// Looks up child objects, hides the row template, and shows the switch button and shifts
        /// the info block down 7 units only when phone login is enabled; then loads remembered
        /// accounts and builds the create-account button, leaving the panel hidden until ShowPanel.
        /// </summary>
        public override void InitBase ()
        {
            base.InitBase ();
            infoObj = transform.Find ("root/info").gameObject;
            dropdown_spr = dropdown.transform.Find ("Sprite").GetComponent<UISprite> ();
            forgwtPwd = New.PokerUtil.TransforUtil.GetBone("fogetPwd",transform).gameObject;
            AddClick (forgwtPwd);
            account_item = New.PokerUtil.TransforUtil.GetBone("account_item", transform).gameObject;
            account_item.SetActive (false);
            switchBtn.gameObject.SetActive (ChannelUntil.iIsPhoneLogin == 1);
            if (ChannelUntil.iIsPhoneLogin == 1)
            {
                infoObj.transform.localPosition = new Vector3 (0, -7f, 0);
            }
            else
            {
                infoObj.transform.localPosition = new Vector3 (0, 0, 0);
            }
            gameObject.SetActive (false);
            InitSavedAccountInfo ();
            CreatBtnNewAccount();
        }
        
        /// <summary>
        /// Pressing Return acts like clicking the login button, so it runs the same checks.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                OnClick (loginBtn.gameObject);
            }
        }
        /// <summary>
        /// Opens with the list closed and restores the checkboxes from prefs; the id flag defaults
        /// to on (1) and the password flag to off (0) when never stored.
        /// </summary>
        public void ShowPanel()
        {
            accountScrollView.gameObject.SetActive (false);
            accountBg.gameObject.SetActive (false);
            int remember_ID = MyPlayerPrefs.GetInt (REMENBER_ID, 1);
            ID_mark_spr.gameObject.SetActive (remember_ID == 1);
            int remember_pwd = MyPlayerPrefs.GetInt (REMENBER_PWD, 0);
            pwd_mark_spr.gameObject.SetActive (remember_pwd == 1);
            SetAccountShowInfo();
            gameObject.SetActive (true);
        }
	        
        private void SetAccountShowInfo()
        {
            // The dropdown arrow appears only with at least two remembered accounts, since one is
            // already in the fields.
            dropdown.gameObject.SetActive (m_lisAccountInfo.Count > 1);
            if (m_lisAccountInfo.Count > 0)
            {
                // The newest account is the last entry; e.g. with three saved accounts, index 2
                // fills the fields.
                int index = m_lisAccountInfo.Count - 1;
                account_input.value=m_lisAccountInfo[index].id;
                pwd_input.value=m_lisAccountInfo[index].pwd;
                // When the rows are current, itemShowList[0] is that same newest account, so it is
                // highlighted without toggling the list.
                if (m_isInitAccount)
                {
                    OnItemClick(itemShowList[0], false);
                }
                // Sets the per-account flag that PcLogin reads; while it is 0 the privacy panel is
                // shown before logging in.
                MyPlayerPrefs.SetInt("BY_NewProtocol_" + account_input.value, 1);
            }
            else
            {
                account_input.value="";
                pwd_input.value="";
            }
        }

        /// <summary>
        /// Takes the first pooled row or clones the template, wiring click handlers only at
        /// creation because pooled rows keep theirs; the row is reparented beside the template and
        /// shown.
        /// </summary>
        SavedAccountItem GetIdleItem()
        {
            SavedAccountItem item;
            if (itemPoolList.Count == 0)
            {
                item = new SavedAccountItem(Object.Instantiate(account_item));
                AddClick (item.go);
                AddClick (item.deleteBtn.gameObject);
            }
            else
            {
                item = itemPoolList [0];
                itemPoolList.RemoveAt (0);
            }
            item.go.transform.SetParent (account_item.transform.parent, false);
            item.go.SetActive (true);
            return item;
        }
        /// <summary>
        /// Dims every unselected row to nearly transparent and lifts only the hovered one to 0.65,
        /// while the selected row keeps its full highlight; bState is not read.
        /// </summary>
        protected override void OnHover(GameObject go, bool bState)
        {
            for (int i = 0; i < itemShowList.Count; i++)
            {
                if (itemShowList[i] != selectItem)
                {
                    itemShowList [i].SetSelectSprAlpha (0.01f);
                    if (go == itemShowList [i].go)
                    {
                        itemShowList [i].SetSelectSprAlpha (0.65f);
                    }
                }
            }
        }
        protected override void OnClick (GameObject go)
        {
			// A click on the mask closes an open list; this check is not exclusive with the chain
			// below.
			if (go == mask.gameObject && m_bIsDropdown) {
				OnDropdownClick ();
			}
            
            if(go==loginBtn.gameObject)
            {
                PcLogin ();
            }
            else if(go==btnClose.gameObject)
            {
                HidePanel ();
            }
            else if (go == switchBtn.gameObject)
            {
                HidePanel ();
                BY_PhoneLoginPanel.GetInstance ().ShowPanel ();
            }
            else if (go == forgwtPwd.gameObject)
            {
                HidePanel ();
                // The reset panel is given a callback that reshows this panel.
                BY_LbResetPassWordPanel.GetInstance ().ShowPanel (() => {
                    ShowPanel();
                });
            }
            else if (go == ID_mark_frame.gameObject)
            {
                // Turning the id checkbox off also clears the password checkbox, because
                // RecordMemoryState stores a password only with a remembered id.
                bool isActive = !ID_mark_spr.gameObject.activeSelf;
                ID_mark_spr.gameObject.SetActive (isActive);
                if (!isActive)
                {
                    pwd_mark_spr.gameObject.SetActive (false);
                }
            }
            else if (go == pwd_mark_frame.gameObject)
            {
                // Turning the password checkbox on forces the id checkbox on.
                bool isActive = !pwd_mark_spr.gameObject.activeSelf;
                pwd_mark_spr.gameObject.SetActive (isActive); 
                if (isActive)
                {
                    ID_mark_spr.gameObject.SetActive (true);
                }
            }
            else if (go == dropdown.gameObject)
            {
                OnDropdownClick ();
            }
            else
            {
                // Any other object is matched against the shown rows, either the row body (select)
                // or its delete button (remove).
                for (int i = 0; i < itemShowList.Count; i++)
                {
                    if (go == itemShowList [i].go)
                    {
                        OnItemClick (itemShowList [i]);
                        return;
                    }
                    if (go == itemShowList [i].deleteBtn.gameObject)
                    {
                        OnItemDel (itemShowList [i]);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the row to the pool, drops its account from the in-memory list and resets its
        /// privacy flag to 0; the shortened list reaches prefs at the next save, such as HidePanel.
        /// </summary>
        void OnItemDel(SavedAccountItem item)
        {
            if (item == selectItem)
            {
                selectItem = null;
            }
            itemPoolList.Add (item);
            itemShowList.Remove (item);
            m_lisAccountInfo.Remove(item.accountInfo);
            // With no accounts left the open list is closed.
            if (m_lisAccountInfo.Count == 0)
            {
                OnDropdownClick ();
            }
            MyPlayerPrefs.SetInt("BY_NewProtocol_" + item.accountInfo.id, 0);
            item.go.SetActive (false);
            // Repositioning closes the gap left by the hidden row.
            account_container.repositionNow = true;
            account_container.Reposition ();
            accountScrollView.ResetPosition ();
        }
        /// <summary>
        /// Moves the highlight to the given row and copies its id and password into the fields; a
        /// user click also closes the list, while click=false leaves it open. Clicking the row that
        /// is already selected does nothing, not even closing the list.
        /// </summary>
        void OnItemClick(SavedAccountItem item, bool click=true)
        {
			if (item == selectItem) {
				return;
			}
            if (selectItem != null)
            {
                selectItem.SetAccountUnSelect ();
            }
            selectItem = item;
            selectItem.SetAccountSelect ();
            account_input.value = selectItem.accountInfo.id;
            pwd_input.value = selectItem.accountInfo.pwd;
            if (click)
            {
                OnDropdownClick ();
            }
        }
        /// <summary>
        /// Saves the remembered list each time the panel hides, so deletions made in the dropdown
        /// persist.
        /// </summary>
        public void HidePanel()
        {
            MyPlayerPrefs.SetString (REMEMBER_INFO, GetToSaveString ());
            gameObject.SetActive (false);
        }
        /// <summary>
        /// Toggles the list. Closing hides it and applies the same arrow rule as
        /// SetAccountShowInfo. Opening first rebuilds the rows when m_isInitAccount is false, then
        /// lays out the grid and resets the scroll position.
        /// </summary>
        void OnDropdownClick()
        {
			if (m_bIsDropdown) {
				accountScrollView.gameObject.SetActive (false);
				accountBg.gameObject.SetActive (false);
				dropdown.gameObject.SetActive (m_lisAccountInfo.Count > 1);
			} else {
                if (!m_isInitAccount)
                {
                    // Rows of an earlier list go back to the pool before the list is laid out anew.
                    foreach (SavedAccountItem old in itemShowList)
                    {
                        old.go.SetActive(false);
                    }
                    itemPoolList.AddRange(itemShowList);
                    selectItem = null;
                    itemShowList.Clear();
                    // Walks the list backwards so the newest account becomes row 0; e.g. accounts
                    // [a, b, c] become rows c, b, a, and row c is then selected.
                    for (int i = m_lisAccountInfo.Count - 1; i >= 0; i--)
                    {
                        SavedAccountItem item = GetIdleItem();
                        // A pooled row is moved last, so the grid lays the rows out in list order.
                        item.go.transform.SetAsLastSibling();
                        item.SetAccountInfo(m_lisAccountInfo[i]);
                        itemShowList.Add(item);
                    }
                    m_isInitAccount = true;
                    OnItemClick(itemShowList[0], false);
                }

				account_container.repositionNow = true;
				account_container.Reposition ();
				accountScrollView.ResetPosition ();
				accountScrollView.gameObject.SetActive (true);
				accountBg.gameObject.SetActive (true);
            }
            m_bIsDropdown = !m_bIsDropdown;
            // The arrow sprite follows the new open state.
            dropdown_spr.spriteName = m_bIsDropdown ? "sp_shang" : "sp_xia";
        }
        /// <summary>
        /// Checks the id, then the password, showing the first failing message and stopping. On
        /// success it sets login type 1 and sends the request, routing it through the privacy panel
        /// while this id's flag is still 0; the panel hides only once the request is sent.
        /// </summary>
        void PcLogin()
        {
            string msg = BY_RegexHelper.CheckH5SwitchAccount (account_input.value);
            if (!string.IsNullOrEmpty (msg))
            {
                BY_AlertPanel.GetInstance ().Display (msg);
            }
            else
            {
                msg = BY_RegexHelper.CheckJalberoPassword (pwd_input.value);
                if (!string.IsNullOrEmpty (msg))
                {
                    BY_AlertPanel.GetInstance ().Display (msg);
                }
                else
                {
                    Global.m_loginType = 1;
					if(MyPlayerPrefs.GetInt("BY_NewProtocol_" + account_input.value, 0) == 0)
					{
						BY_PrivacyPanel.GetInstance().ShowPanel(account_input.value, ()=>{
							BY_LbHttpMsgReq.SendPcLogin (1, 0, "", pwd_input.value, "", account_input.value);
							gameObject.SetActive (false);
						});
					}
					else
					{
						BY_LbHttpMsgReq.SendPcLogin (1, 0, "", pwd_input.value, "", account_input.value);
						gameObject.SetActive (false);
					}
                }
            }
        }

        /// <summary>
        /// Applies the checkbox state to the account in the id field. With the id box on, the
        /// account is added or moved to the end of the list (newest) with its password or an empty
        /// one; with it off, the account is forgotten. It then marks the rows stale and writes the
        /// list and both flags to prefs.
        /// </summary>
        public void RecordMemoryState()
        {
            bool idflag = ID_mark_spr.gameObject.activeSelf;
            bool pwdflag = pwd_mark_spr.gameObject.activeSelf;
            string id = account_input.value;
            //存储该账号的信息
            SavedAccountInfo saveInfo = m_lisAccountInfo.Find((info) =>
            {
                return info.id == id;
            });
            if (idflag)
            {
                // With the password box off an empty password is stored, which also replaces a
                // previously saved one.
                string pwd = pwdflag ? pwd_input.value : "";
                if (saveInfo != null)
                {
                    if (pwd.Equals(saveInfo.pwd))
                    {
                        if (pwdflag)
                        {
                            // Writes the current time in ticks under the password as key;
                            // CheckPwdValid reads it to expire saved passwords.
                            MyPlayerPrefs.SetString(pwd, System.DateTime.Now.Ticks + "");
                        }
                    }
                    saveInfo.pwd = pwd;
                    // Remove followed by Add moves the entry to the end, making it the newest.
                    m_lisAccountInfo.Remove(saveInfo);
                    m_lisAccountInfo.Add(saveInfo);
                }
                else
                {
                    SavedAccountInfo info = new SavedAccountInfo(id, pwd);
                    m_lisAccountInfo.Add(info);
                }
                // The timestamp is written here for every remembered password, whether the account
                // is new or existing.
                if (pwdflag)
                {
                    MyPlayerPrefs.SetString(pwd, System.DateTime.Now.Ticks + "");
                }
            }
            else
            {
                if (saveInfo != null)
                {
                    m_lisAccountInfo.Remove(saveInfo);
                }
            }
            m_isInitAccount = false;
            MyPlayerPrefs.SetString (REMEMBER_INFO, GetToSaveString ());
            MyPlayerPrefs.SetInt (REMENBER_ID, idflag ? 1 : 0);
            MyPlayerPrefs.SetInt (REMENBER_PWD, pwdflag ? 1 : 0);
        }

        /// <summary>
        /// Appends a newly created account as the newest entry with no password and fills the
        /// fields; the stale flag makes the next dropdown include it, and prefs get it at the next
        /// save.
        /// </summary>
        public void RecordNewCreateAccount(string accountId)
        {
            SavedAccountInfo info = new SavedAccountInfo(accountId, "");
            m_lisAccountInfo.Add(info);
            m_isInitAccount = false;
            account_input.value = accountId;
            pwd_input.value = "";
        }
        /// <summary>
        /// Serializes oldest-first as "id,pwd|" per account; e.g. accounts a with p1 and b without
        /// a password give "a,p1|b,|", and an empty list gives an empty string.
        /// </summary>
        string GetToSaveString()
        {
            StringBuilder info = new StringBuilder ();
            for (int i = 0; i < m_lisAccountInfo.Count; i++)
            {
                SavedAccountInfo account = m_lisAccountInfo [i];
                info.Append (account.id);
                info.Append (',');
                info.Append (account.pwd);
                info.Append ('|');
            }
            return info.ToString ();
        }
        /// <summary>
        /// Parses the saved string back into m_lisAccountInfo in stored order, skipping empty
        /// segments and empty ids, and blanking any password whose timestamp is missing or expired.
        /// </summary>
        void InitSavedAccountInfo()
        {
            m_lisAccountInfo.Clear ();
            string remenber_Info = MyPlayerPrefs.GetString (REMEMBER_INFO, "");
            if (!string.IsNullOrEmpty (remenber_Info))
            {
                string[] accounts = remenber_Info.Split ('|');
                foreach (string account in accounts)
                {
                    if (!string.IsNullOrEmpty (account))
                    {
                        string info_id = account.Split (',') [0];
                        if (!string.IsNullOrEmpty (info_id))
                        {
                            string info_pwd = account.Split (',') [1];
                            if (!CheckPwdValid (info_pwd))
                            {
                                info_pwd = "";
                            }
                            SavedAccountInfo info = new SavedAccountInfo (info_id, info_pwd);
                            m_lisAccountInfo.Add (info);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the ticks stored under the password as key and accepts the password only if that
        /// time is less than 7*24*3600 = 604800 seconds ago; with no stored entry it returns false.
        /// </summary>
        public bool CheckPwdValid(string pwd)
        {
            string pwdTimer=MyPlayerPrefs.GetString(pwd,"");
            if (!string.IsNullOrEmpty (pwdTimer))
            {
                System.DateTime tmpTime = new System.DateTime (long.Parse (pwdTimer));
                double intervalSeconds = (System.DateTime.Now - tmpTime).TotalSeconds;
                if (intervalSeconds < (7 * 60 * 60 * 24))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the create-account button at runtime by cloning the underline label of the
        /// forgot-password link and adding a gradient, outlined child label in the password field's
        /// font, a 100x40 collider and a press-scale effect. Its click hides this panel and opens
        /// the create-account panel with a callback that reshows this one.
        /// </summary>
        void CreatBtnNewAccount()
        {
            GameObject createBtn = Object.Instantiate (forgwtPwd.transform.Find ("Label/line").gameObject);
            createBtn.name = "account_Create_Btn";
            createBtn.transform.SetParent (loginBtn.transform.parent);
            createBtn.GetComponent<UILabel> ().text = "_________";
            createBtn.GetComponent<UILabel> ().color = new Color (0.77f, 1f, 0.76f);

            GameObject lbl = new GameObject ();
            lbl.name = "account_Login_lbl";
            lbl.transform.SetParent (createBtn.transform);
            lbl.transform.localScale = Vector3.one;
            lbl.transform.localPosition = new Vector3 (0f, 6.5f,0);
            lbl.AddComponent (typeof(UILabel));
            lbl.GetComponent<UILabel> ().depth = 100;
            lbl.GetComponent<UILabel> ().overflowMethod = UILabel.Overflow.ResizeFreely;
            lbl.GetComponent<UILabel> ().trueTypeFont = pwd_input.transform.Find ("Label1").gameObject.GetComponent<UILabel> ().trueTypeFont;
            lbl.GetComponent<UILabel> ().text = "创建账号";
            lbl.GetComponent<UILabel> ().fontSize = 20;
            lbl.GetComponent<UILabel> ().applyGradient = true;
            lbl.GetComponent<UILabel> ().gradientTop = new Color (0.46f, 0.98f, 0.97f);
            lbl.GetComponent<UILabel> ().gradientBottom = new Color (0.77f, 1f, 0.76f);
            lbl.GetComponent<UILabel> ().effectStyle = UILabel.Effect.Outline;
            lbl.GetComponent<UILabel> ().effectColor = new Color (0.16f, 0.4f, 0.74f);
            lbl.GetComponent<UILabel> ().effectDistance = new Vector2 (2f, 2f);

            createBtn.AddComponent<BoxCollider> ();
            createBtn.GetComponent<BoxCollider> ().size = new Vector3 (100f, 40f, 1f);
            createBtn.AddComponent<UIButtonScale> ();
            UIEventListener.Get (createBtn).onClick += delegate(GameObject go)
            {
                HidePanel();
                BY_CreateAccountPanel.GetInstance().ShowPanel(() => {
                    ShowPanel();
                });
            };

            createBtn.transform.localPosition = new Vector3(151,-128f,0);
            createBtn.SetActive (true);
        }
        /// <summary>
        /// Returns the typed id if there is one; otherwise it parses the saved string into a local
        /// list, using the same rules as InitSavedAccountInfo, and takes the last (newest) id. If
        /// nothing is saved, the empty field value is returned.
        /// </summary>
        string GetLastLoginAccountId()
        {
            string id = account_input.value;
            List<SavedAccountInfo> infos = new List<SavedAccountInfo>();
            if (string.IsNullOrEmpty (account_input.value))
            {
                string remenber_Info = MyPlayerPrefs.GetString (REMEMBER_INFO, "");
                if (!string.IsNullOrEmpty (remenber_Info))
                {
                    string[] accounts = remenber_Info.Split ('|');
                    foreach (string account in accounts)
                    {
                        if (!string.IsNullOrEmpty (account))
                        {
                            string info_id = account.Split (',') [0];
                            if (!string.IsNullOrEmpty (info_id))
                            {
                                string info_pwd = account.Split (',') [1];
                                if (!CheckPwdValid (info_pwd))
                                {
                                    info_pwd = "";
                                }
                                SavedAccountInfo info = new SavedAccountInfo (info_id, info_pwd);
                                infos.Add (info);
                            }
                        }
                    }
                    id = infos [infos.Count - 1].id;
                }
            }
            return id;
        }

        /// <summary>
        /// Clears the stored password of a remembered id, moves that account to newest, marks the
        /// rows stale and saves at once; an unknown id changes nothing.
        /// </summary>
        public void CleanPwdById(string id)
        {
            SavedAccountInfo saveInfo = m_lisAccountInfo.Find((info) =>
            {
                return info.id == id;
            });
            if (saveInfo != null)
            {
                saveInfo.pwd = "";
                m_lisAccountInfo.Remove(saveInfo);
                m_lisAccountInfo.Add(saveInfo);
                m_isInitAccount = false;
                MyPlayerPrefs.SetString(REMEMBER_INFO, GetToSaveString());
            }
        }

    }

    /// <summary>
    /// One remembered account; pwd is empty when the password is not remembered or has expired.
    /// </summary>
    public class SavedAccountInfo
    {
        public string id;
        public string pwd;

        public SavedAccountInfo(string idStr, string pwdStr)
        {
            id = idStr;
            pwd = pwdStr;
        }
    }

    /// <summary>
    /// View of one dropdown row; the constructor expects the children id_lab, delete_btn and
    /// selected_spr under the row object.
    /// </summary>
    public class SavedAccountItem
    {
        UILabel m_labId;
        public GameObject go;
        public UISprite deleteBtn;
        private UISprite m_selectedSpr;
        public SavedAccountInfo accountInfo;
        public SavedAccountItem(GameObject obj)
        {
            go = obj;
            m_labId = go.transform.Find("id_lab").GetComponent<UILabel>();
            deleteBtn = go.transform.Find("delete_btn").GetComponent<UISprite>();
            m_selectedSpr = go.transform.Find("selected_spr").GetComponent<UISprite>();
        }

        public void SetAccountInfo(SavedAccountInfo info)
        {
            accountInfo = info;
            m_labId.text = info.id;
            SetAccountUnSelect();
        }

        /// <summary>
        /// The unselected look keeps the selection sprite at 0.01, the same value OnHover uses for
        /// dimmed rows.
        /// </summary>
        public void SetAccountUnSelect()
        {
            m_labId.color = BY_Util.HexToColor("4da5ff");
            deleteBtn.spriteName = "btn_close_blue";
            m_selectedSpr.alpha = 0.01f;
        }

        public void SetAccountSelect()
        {
            m_labId.color = BY_Util.HexToColor("ffffff");
            deleteBtn.spriteName = "btn_close_write";
            m_selectedSpr.alpha = 1f;
        }

        public void SetSelectSprAlpha(float alpha)
        {
            m_selectedSpr.alpha = alpha;
        }
    }
}
