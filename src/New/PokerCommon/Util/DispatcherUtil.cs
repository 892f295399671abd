namespace New.PokerCommon.Util
{
    public class DispatcherUtil
    {
        public static void SendMsg(int msgType, object obj)
        {
        }

        public static void SendMsg(int msgType, object obj, string key)
        {
        }

        public static void DestorySocketDispatcher(string key)
        {
        }
    }
}
