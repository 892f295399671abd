using Common.Util;

namespace Happy_BuYu
{
    public class ApiUtil : MonoSingleton<ApiUtil>
    {
        public void SendEventTrack()
        {
        }
    }
}
