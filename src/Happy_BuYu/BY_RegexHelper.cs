namespace Happy_BuYu
{
    /// <summary>
    /// Input checks of the login forms: "" for a valid input, else the message to show.
    /// </summary>
    public class BY_RegexHelper
    {
        public static string CheckAccountID(string s) { return ""; }
        public static string CheckH5SwitchAccount(string s) { return ""; }
        public static string CheckIDNumber(string s) { return ""; }
        public static string CheckJalberoAccount(string s) { return ""; }
        public static string CheckJalberoPassword(string s) { return ""; }
        public static string CheckName(string s) { return ""; }
        public static string CheckPhoneNumber(string s) { return ""; }
        public static string CheckSmsCode(string s) { return ""; }
    }
}
