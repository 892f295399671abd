/*
 * Validates login form input: each public check returns an empty string when the input matches its
 * pattern, otherwise the message to show, with a separate message for null or empty input.
 */
using System.Text.RegularExpressions;

namespace Happy_BuYu
{
    /// <summary>
    /// Input checks of the login forms: "" for a valid input, else the message to show.
    /// </summary>
    public class BY_RegexHelper
    {
        // 账号、密码: 6-16位字母或数字
        private const string ACCOUNT_RULE = "^[A-Za-z0-9]{6,16}$";

        private static string Check(string s, string regex, string emptyMsg, string wrongMsg)
        {
            if (string.IsNullOrEmpty(s))
            {
                return emptyMsg;
            }
            // Example: CheckSmsCode("1234") returns "", "12" returns the wrong-format message, and
            // "" returns the empty-input message.
            return Regex.IsMatch(s, regex) ? "" : wrongMsg;
        }

        public static string CheckAccountID(string s)
        {
            return Check(s, "^[0-9]+$", "请输入账号ID", "账号ID只能是数字");
        }

        public static string CheckH5SwitchAccount(string s)
        {
            return Check(s, ACCOUNT_RULE, "请输入账号", "账号为6-16位字母或数字");
        }

        public static string CheckIDNumber(string s)
        {
            // Seventeen digits, then a digit or a capital X; a lower-case x fails.
            return Check(s, "^[0-9]{17}[0-9X]$", "请输入身份证号", "身份证号格式错误");
        }

        public static string CheckJalberoAccount(string s)
        {
            return Check(s, ACCOUNT_RULE, "请输入账号", "账号为6-16位字母或数字");
        }

        public static string CheckJalberoPassword(string s)
        {
            return Check(s, ACCOUNT_RULE, "请输入密码", "密码为6-16位字母或数字");
        }

        public static string CheckName(string s)
        {
            // Accepts only characters in the basic CJK range, two to ten of them.
            return Check(s, "^[\u4e00-\u9fa5]{2,10}$", "请输入姓名", "姓名为2-10个汉字");
        }

        public static string CheckPhoneNumber(string s)
        {
            // Eleven digits: a 1, then 3 to 9, then nine more digits.
            return Check(s, "^1[3456789][0-9]{9}$", "请输入手机号", "手机号格式错误");
        }

        public static string CheckSmsCode(string s)
        {
            return Check(s, "^[0-9]{4,6}$", "请输入验证码", "验证码为4-6位数字");
        }
    }
}
