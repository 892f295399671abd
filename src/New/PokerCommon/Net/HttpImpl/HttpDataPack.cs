namespace New.PokerCommon.Net.HttpImpl
{
    public class HttpLogicDataPackDefault
    {
        public HttpLogicDataPackDefault(int a, string b)
        {
        }
    }

    public class HttpDataPackDefault
    {
    }
}
