/*
 * Keeps static dispatchers by key plus one default. SendMsg without a key goes to the default and
 * with a key goes to that entry; a missing target only logs and drops the message.
 */
using System.Collections.Generic;
using BaseLogic;
using UnityEngine;

namespace New.PokerCommon.Util
{
    /// <summary>
    /// 按key登记的消息分发器；不带key的消息发往默认（最后登记的）分发器
    /// </summary>
    public class DispatcherUtil
    {
        private static Dictionary<string, BY_SimpleMsgDispatchCenter> s_dispatchers = new Dictionary<string, BY_SimpleMsgDispatchCenter>();
        private static BY_SimpleMsgDispatchCenter s_default;

        public static void AddDispatcher(string key, BY_SimpleMsgDispatchCenter dispatcher)
        {
            // Adding a key again replaces its dispatcher, and the default always becomes the
            // newest one added, whatever its key.
            s_dispatchers[key] = dispatcher;
            s_default = dispatcher;
        }

        public static void RemoveDispatcher(BY_SimpleMsgDispatchCenter dispatcher)
        {
            // Iterates over a copy because removing from a Dictionary while enumerating it throws;
            // every key bound to this dispatcher is removed.
            foreach (KeyValuePair<string, BY_SimpleMsgDispatchCenter> pair in new List<KeyValuePair<string, BY_SimpleMsgDispatchCenter>>(s_dispatchers))
            {
                if (ReferenceEquals(pair.Value, dispatcher))
                {
                    s_dispatchers.Remove(pair.Key);
                }
            }
            if (ReferenceEquals(s_default, dispatcher))
            {
                // No other registered dispatcher takes over, so keyless sends are dropped until
                // the next AddDispatcher.
                s_default = null;
            }
        }

        public static void SendMsg(int msgType, object msg)
        {
            if (s_default == null)
            {
                Debug.LogError("没有消息分发器，丢弃消息 " + msgType);
                return;
            }
            s_default.SendMsg(msgType, msg);
        }

        public static void SendMsg(int msgType, object msg, string key)
        {
            BY_SimpleMsgDispatchCenter dispatcher;
            // Unity's == also treats a destroyed dispatcher as null; a null key makes TryGetValue
            // throw.
            if (!s_dispatchers.TryGetValue(key, out dispatcher) || dispatcher == null)
            {
                Debug.LogError("没有消息分发器 " + key + "，丢弃消息 " + msgType);
                return;
            }
            dispatcher.SendMsg(msgType, msg);
        }

        public static void DestorySocketDispatcher(string key)
        {
            BY_SimpleMsgDispatchCenter dispatcher;
            if (s_dispatchers.TryGetValue(key, out dispatcher))
            {
                RemoveDispatcher(dispatcher);
                if (dispatcher != null)
                {
                    // It is unregistered first so no further send reaches it; Unity defers the
                    // Destroy itself to the end of the frame.
                    Object.Destroy(dispatcher);
                }
            }
        }
    }
}
