/*
 * Two layers of JSON: HttpDataPackDefault turns a message object into body text, and
 * HttpLogicDataPackDefault wraps that text with type, user id and token, or unwraps it again.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace New.PokerCommon.Net.HttpImpl
{
    /// <summary>
    /// 逻辑层打包：消息体外加上消息类型、玩家ID和Token
    /// {"msgType":117,"userId":0,"token":"","body":{...}}
    /// </summary>
    public class HttpLogicDataPackDefault
    {
        public int m_iUserId;
        public string m_szToken;

        public HttpLogicDataPackDefault(int userId, string token)
        {
            m_iUserId = userId;
            m_szToken = token;
        }

        public string Pack(int msgType, string body)
        {
            JObject head = new JObject();
            head["msgType"] = msgType;
            head["userId"] = m_iUserId;
            head["token"] = m_szToken ?? "";
            // The body is parsed rather than quoted, so it must be valid JSON or Parse throws; it
            // is nested as an object, not as a string.
            head["body"] = JToken.Parse(body);
            return head.ToString(Formatting.None);
        }

        /// <summary>
        /// 拆包，返回消息体
        /// </summary>
        public string UnPack(string text, out int msgType, out int userId, out string token)
        {
            JObject head = JObject.Parse(text);
            // A missing msgType or userId makes the int cast throw; a missing token just yields
            // null.
            msgType = (int)head["msgType"];
            userId = (int)head["userId"];
            token = (string)head["token"];
            return head["body"].ToString(Formatting.None);
        }
    }

    /// <summary>
    /// 消息体：消息对象按公有字段名序列化成JSON
    /// </summary>
    public class HttpDataPackDefault
    {
        public string Pack(object msg)
        {
            // With default settings, unset string fields are written as null.
            return JsonConvert.SerializeObject(msg);
        }

        public T UnPack<T>(string body)
        {
            return JsonConvert.DeserializeObject<T>(body);
        }
    }
}
