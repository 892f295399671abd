/*
 * Lists the accounts passed to ShowPanel, lets the user pick one and sends the login for the
 * chosen user id. ShowPanel converts the network entries to AccountData, sorts them by numeric
 * user id, lays them out from a row pool and preselects the account last used with the current
 * phone number, or else the first one. A 300-second countdown coroutine runs while the panel is
 * open; when it expires it hides the panel, shows an alert and reopens the phone login panel. The
 * close, cancel and confirm buttons all hide the panel, which returns the rows to the pool and
 * stops the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Happy_BuYu.UITool;
using New.DataCenter;
using New.PokerUtil;
using UnityEngine;
using Happy_BuYu.Common;
using Happy_BuYu.Lobby;

namespace Happy_BuYu.Login
{
	public class BY_AccountSelectPanel : BY_SingletonPanel<BY_AccountSelectPanel>
	{
		public UIButton btnClose;
		public UIButton btnConfirm;
		public UIButton btnCancel;
		public UIGrid account_container;
		public UIScrollView accountScrollView;
		private GameObject account_item;
		List<BY_AccountItem> itemPool=new List<BY_AccountItem>();
		List<BY_AccountItem> itemList=new List<BY_AccountItem>();
		BY_AccountItem selectItem;
		private string phoneNumber;
		private string smsCode;
		/// <summary>
		/// Prefix of a prefs key; the phone number is appended, so each number remembers its own
		/// last account.
		/// </summary>
		public const string LAST_PHONELOGIN_ACCOUNTID = "test_get_last_phoneLogin_accountId";
		/// <summary>
		/// Seconds left before the list times out; reset to 300 on each ShowPanel.
		/// </summary>
		private int countDown = 300;
		private Coroutine countDownRoutine;

		public static void InitPanelInfo()
		{
			s_panelInfo = new BY_SingletonPanelInfo("CenterAnchor", "BY_AccountSelectPanel");
		}

		public override void InitBase()
		{
			base.InitBase();
			account_item = TransforUtil.GetBone("account_item", transform).gameObject;
			account_item.SetActive(false);
			gameObject.SetActive(false);
		}
		public string GetLastLoginAccountId()
		{
			string accountId="";
			string tempId=MyPlayerPrefs.GetString(LAST_PHONELOGIN_ACCOUNTID+phoneNumber,"");
			if(!string.IsNullOrEmpty(tempId))
			{
				accountId=tempId;
			}
			return accountId;
		}

	    public void SetLastLoginAccountId(string accountId)
		{
			MyPlayerPrefs.SetString(LAST_PHONELOGIN_ACCOUNTID+phoneNumber,accountId);
		}
		public void DeaultLastLoginAccountId()
		{
			SetLastLoginAccountId("");
		}
		/// <summary>
		/// Remembers the selected account's user id under the current phone number; does nothing
		/// when no row is selected.
		/// </summary>
		public void OnHandlePCLogin()
		{
			if(selectItem!=null)
			{
				SetLastLoginAccountId(selectItem.GetAccountInfo().userId);
			}
		}
		
		public void ShowPanel(List<BY_LoginCommand.UserInfoDef> networkDatas)
		{
			itemList.Clear ();
			selectItem = null;
			phoneNumber = Global.loginPhoneNumber;
			smsCode = Global.smscode;
			List<AccountData> datas = ConvertUIDatas(networkDatas);
			string lastAccountID=GetLastLoginAccountId();
			// Sorts by user id parsed as an int; e.g. "12" comes before "105", unlike a string
			// sort.
			datas.Sort((AccountData v1, AccountData v2)=> { 
				int v1userid = System.Convert.ToInt32(v1.userId);
				int v2userid = System.Convert.ToInt32(v2.userId);
				return v1userid - v2userid;
			});
			for (int i = 0; i < datas.Count; i++)
			{
				var item = GetItem();
				item.Init(datas[i]);
				bool islast=stringEqual(datas[i].userId,lastAccountID);
				item.SetlastLoginFlag(islast);
				itemList.Add(item);
				// The remembered account is moved to the top of the grid and becomes the
				// selection.
				if(islast)
				{
					item.GetItemObj().transform.SetAsFirstSibling();
					selectItem=item;
				}
				item.SetSelectFlag(selectItem);
				account_container.repositionNow = true;
			}
			// Without a remembered match, the first row after sorting (the lowest id) is selected
			// and moved to the top.
			if (selectItem == null)
			{
				selectItem = itemList[0];
				selectItem.SetSelectFlag(selectItem);
				selectItem.SetlastLoginFlag(false);
				selectItem.GetItemObj().transform.SetAsFirstSibling();
			}
			gameObject.SetActive(true);
			countDown = 300;
			countDownRoutine = StartCoroutine(StartCountDown());
			account_container.repositionNow = true;
			account_container.Reposition ();
			accountScrollView.ResetPosition ();
		}

		public void HidePanel()
		{
			for (int i = 0; i < itemList.Count; i++)
			{
				var item = itemList[i];
				item.GetItemObj().SetActive(false);
				releaseItem(item);
			}
			itemList.Clear();
			gameObject.SetActive(false);
			StopCountDown();
		}

		void OnDestroy()
		{
			StopCountDown();
		}

		void StopCountDown()
		{
			if (countDownRoutine != null)
			{
				StopCoroutine(countDownRoutine);
				countDownRoutine = null;
			}
		}

		BY_AccountItem GetItem()
		{
			BY_AccountItem item;
			if (itemPool.Count == 0)
			{
				item = new BY_AccountItem(Object.Instantiate(account_item));
				AddClick(item.GetItemObj());
			}
			else
			{
				item = itemPool [0];
				itemPool.RemoveAt(0);
			}
			item.GetItemObj().transform.SetParent(account_item.transform.parent, false);
			item.GetItemObj().SetActive(true);
			return item;
		}

		/// <summary>
		/// Logs an error if the row is already pooled but adds it anyway.
		/// </summary>
		private void releaseItem(BY_AccountItem element)
		{
			if (itemPool.Count > 0 && itemPool.Contains(element))
			{
				Debug.LogError("Internal error. Trying to destroy object that is already released to pool.");
			}
			itemPool.Add(element);
		}
		/// <summary>
		/// Changes the selection only when one exists and differs from the clicked row; both the
		/// old and the new row are refreshed against the new selection.
		/// </summary>
		void OnItemClick(BY_AccountItem item)
		{

			if (selectItem != null && !selectItem.isEqual(item))
			{
				BY_AccountItem old=selectItem;
				selectItem = item;
				selectItem.SetSelectFlag (selectItem);
				old.SetSelectFlag (selectItem);
			}
		}
		protected override void OnClick(GameObject go)
		{
			if (go == btnClose.gameObject || go == btnCancel.gameObject || go == btnConfirm.gameObject)
			{
				if(go == btnConfirm.gameObject)
				{	
				   PcLogin();
				}
				
				HidePanel();
			}
			else
			{
				for (int i = 0; i < itemList.Count; i++)
				{
					if (go == itemList[i].GetItemObj())
					{
						OnItemClick (itemList [i]);
						return;
					}
				}
			}
		}
		/// <summary>
		/// Login type 6 cuts loginwxCode20 to its first 18 characters and sends the wx codes; any
		/// other type sends the phone number and SMS code captured in ShowPanel. Both send the
		/// selected user id as an int.
		/// </summary>
		void PcLogin()
		{

			Debug.Log("BY_GlobalData.m_loginType " + Global.m_loginType);
			if(Global.m_loginType==6)
			{
				Global.loginwxCode20=Global.loginwxCode20.Substring(0,18);
				
				Debug.Log("uid "+(int.Parse(selectItem.GetAccountInfo().userId)).ToString());
				BY_LbHttpMsgReq.SendPcLogin(Global.m_loginType, int.Parse(selectItem.GetAccountInfo().userId),"",Global.loginwxCodeOther,"",Global.loginwxCode20);
			}
			else
		  {
			BY_LbHttpMsgReq.SendPcLogin(Global.m_loginType, int.Parse(selectItem.GetAccountInfo().userId),phoneNumber,"",smsCode,"");
		  }
			HidePanel();
		}

		bool stringEqual(string s1,string s2)
		{
			if (string.IsNullOrEmpty (s1) || string.IsNullOrEmpty (s2)) {
				return false;
			}
			return s1.CompareTo (s2) == 0;
		}



		IEnumerator StartCountDown(){
			// Loops while more than one second remains, so a start of 300 gives 299 one-second
			// waits before OnCountDown.
			while (countDown > 1){
				yield return new WaitForSeconds(1.0f);
				countDown --;
			}
			OnCountDown ();
		}

		/// <summary>
		/// The alert callbacks only reset countDown; the coroutine has already ended, and the next
		/// ShowPanel starts a new one.
		/// </summary>
		void OnCountDown()
		{
			HidePanel();
			BY_AlertPanel.GetInstance().Display("请求超时",null,()=>{
				countDown = 300;
			},false,null,10,()=>{
				countDown = 300;
			});
			BY_PhoneLoginPanel.GetInstance().ShowPanel();
		}


		/// <summary>
		/// Maps one network entry, turning the user id into a string and storing agentName as
		/// accountId.
		/// </summary>
		AccountData ConvertUIdata(BY_LoginCommand.UserInfoDef userInfoDef)
		{
			var data=new AccountData();
			data.userId=userInfoDef.userId.ToString();
			data.nickName=userInfoDef.nickName;
			data.accountId=userInfoDef.agentName;
			data.isSkipGuid=userInfoDef.isSkipGuid;
			return data;
		}

		/// <summary>
		/// Null or empty input yields an empty list.
		/// </summary>
		List<AccountData> ConvertUIDatas(List<BY_LoginCommand.UserInfoDef> userInfoDefs)
		{
			List<AccountData> datas=new List<AccountData>();
			if(userInfoDefs!=null&&userInfoDefs.Count>0)
			{
				foreach(var def in userInfoDefs)
				{
					var data=ConvertUIdata(def);
					datas.Add(data);
				}
			}
			
			return datas;
		}
	}
		public class AccountInfo
		{
			public string userId;
			public string nickName;
			public int vipLv;
			public int rank;
		}
		
		public class AccountData
		{
			public string userId;
			public string nickName;
			public string accountId;
			public int isSkipGuid;
		}
}
