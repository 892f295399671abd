// Stand-in for the game server's account database and for the SMS and picture-code services:
// accounts in data/accounts/accounts.json (read on every call, so tests may change the file),
// SMS codes per phone, picture codes per session and login tokens in memory. A code that would
// go to a phone or into an image is printed on the console instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    public class Account
    {
        public int userId;
        public string account = "";
        public string pwd = "";
        public string nickName = "";
        public string phone = "";
        public string realName = "";
        public string idCard = "";
        public int isSkipGuid;
    }

    public class AccountStore
    {
        private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly object m_lock = new object();
        private readonly string m_file;
        private readonly Dictionary<string, string> m_smsCodes = new Dictionary<string, string>();
        private readonly Dictionary<string, string> m_pictureCodes = new Dictionary<string, string>();
        private readonly Dictionary<int, string> m_tokens = new Dictionary<int, string>();

        public AccountStore(string dataPath)
        {
            m_file = Path.Combine(dataPath, "accounts", "accounts.json");
        }

        /// <summary>Every account, as the file holds them now.</summary>
        public List<Account> All()
        {
            lock (m_lock)
            {
                return File.Exists(m_file) ? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(m_file), s_json) : new List<Account>();
            }
        }

        /// <summary>An empty name finds nothing: test users have no account name.</summary>
        public Account FindByAccount(string account) { return string.IsNullOrEmpty(account) ? null : All().FirstOrDefault(a => a.account == account); }

        public Account FindById(int userId) { return All().FirstOrDefault(a => a.userId == userId); }

        public List<Account> FindByPhone(string phone)
        {
            return string.IsNullOrEmpty(phone) ? new List<Account>() : All().Where(a => a.phone == phone).ToList();
        }

        /// <summary>Adds the account with the next free user id, which it returns.</summary>
        public int Add(Account account)
        {
            lock (m_lock)
            {
                List<Account> all = All();
                account.userId = all.Count == 0 ? 100001 : all.Max(a => a.userId) + 1;
                all.Add(account);
                Write(all);
                return account.userId;
            }
        }

        /// <summary>Replaces the stored account of the same user id; false when there is none.</summary>
        public bool Update(Account account)
        {
            lock (m_lock)
            {
                List<Account> all = All();
                int i = all.FindIndex(a => a.userId == account.userId);
                if (i < 0) return false;
                all[i] = account;
                Write(all);
                return true;
            }
        }

        public bool ChangePassword(int userId, string pwd)
        {
            lock (m_lock)
            {
                Account a = FindById(userId);
                if (a == null) return false;
                a.pwd = pwd;
                return Update(a);
            }
        }

        private void Write(List<Account> all)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_file));
            File.WriteAllText(m_file, JsonSerializer.Serialize(all, s_json));
        }

        /// <summary>A new 6-digit code for the phone, "sent" by printing it; it replaces the phone's earlier code.</summary>
        public string IssueSmsCode(string phone)
        {
            string code = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
            lock (m_lock) m_smsCodes[phone] = code;
            Console.WriteLine("SMS to " + phone + ": " + code);
            return code;
        }

        /// <summary>Whether the code is the last one sent to the phone (it stays valid for later checks).</summary>
        public bool CheckSmsCode(string phone, string code)
        {
            lock (m_lock) return !string.IsNullOrEmpty(phone) && m_smsCodes.TryGetValue(phone, out string sent) && sent == code;
        }

        /// <summary>A new session with a 4-digit picture code, printed as the image would show it.</summary>
        public string IssuePictureCode()
        {
            string session = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
            string code = RandomNumberGenerator.GetInt32(10000).ToString("D4");
            lock (m_lock) m_pictureCodes[session] = code;
            Console.WriteLine("picture code of session " + session + ": " + code);
            return session;
        }

        /// <summary>Whether the code is the session's; a right code is used up.</summary>
        public bool CheckPictureCode(string session, string code)
        {
            lock (m_lock)
            {
                if (session == null || !m_pictureCodes.TryGetValue(session, out string shown) || shown != code) return false;
                m_pictureCodes.Remove(session);
                return true;
            }
        }

        /// <summary>A new login token for the user; it replaces the user's earlier one.</summary>
        public string IssueToken(int userId)
        {
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            lock (m_lock) m_tokens[userId] = token;
            return token;
        }

        public bool CheckToken(int userId, string token)
        {
            lock (m_lock) return m_tokens.TryGetValue(userId, out string issued) && issued == token;
        }
    }
}
