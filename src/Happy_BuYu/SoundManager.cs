namespace Happy_BuYu
{
    public class SoundManager
    {
        private static SoundManager m_instance;

        public static SoundManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new SoundManager();
                }
                return m_instance;
            }
        }

        public void Init()
        {
        }

        public void PlaySound(string name)
        {
        }
    }
}
