namespace Happy_BuYu.Login
{
    public class BY_LoginCommand
    {
        public class UserInfoDef
        {
            public int userId;
            public string nickName;
            public string agentName;
            public int isSkipGuid;
        }

        private BY_LoginMain m_main;

        public BY_LoginCommand(BY_LoginMain main)
        {
            m_main = main;
        }
    }
}
