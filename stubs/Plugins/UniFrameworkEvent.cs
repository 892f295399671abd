// Stand-in for UniFramework.Event: a message bus. SendMessage hands a message at once to every
// listener of its type; an EventGroup remembers its listeners so they can be removed together.
using System;
using System.Collections.Generic;

namespace UniFramework.Event
{
    public interface IEventMessage { }

    public static class UniEvent
    {
        private static readonly Dictionary<Type, List<Action<IEventMessage>>> s_listeners = new Dictionary<Type, List<Action<IEventMessage>>>();

        public static void Initalize() { }

        public static void Destroy() { s_listeners.Clear(); }

        public static void AddListener(Type eventType, Action<IEventMessage> listener)
        {
            if (!s_listeners.TryGetValue(eventType, out List<Action<IEventMessage>> list)) s_listeners[eventType] = list = new List<Action<IEventMessage>>();
            if (!list.Contains(listener)) list.Add(listener);
        }

        public static void RemoveListener(Type eventType, Action<IEventMessage> listener)
        {
            if (s_listeners.TryGetValue(eventType, out List<Action<IEventMessage>> list)) list.Remove(listener);
        }

        public static void SendMessage(IEventMessage message)
        {
            if (!s_listeners.TryGetValue(message.GetType(), out List<Action<IEventMessage>> list)) return;
            foreach (Action<IEventMessage> listener in list.ToArray()) listener(message);
        }
    }

    public class EventGroup
    {
        private readonly Dictionary<Type, List<Action<IEventMessage>>> m_listeners = new Dictionary<Type, List<Action<IEventMessage>>>();

        public void AddListener<TEvent>(Action<IEventMessage> listener) where TEvent : IEventMessage
        {
            Type type = typeof(TEvent);
            if (!m_listeners.TryGetValue(type, out List<Action<IEventMessage>> list)) m_listeners[type] = list = new List<Action<IEventMessage>>();
            if (list.Contains(listener)) return;
            list.Add(listener);
            UniEvent.AddListener(type, listener);
        }

        public void RemoveAllListener()
        {
            foreach (KeyValuePair<Type, List<Action<IEventMessage>>> pair in m_listeners)
            {
                foreach (Action<IEventMessage> listener in pair.Value) UniEvent.RemoveListener(pair.Key, listener);
            }
            m_listeners.Clear();
        }
    }
}

namespace UniFramework.Module { internal static class NamespaceMarker { } }
