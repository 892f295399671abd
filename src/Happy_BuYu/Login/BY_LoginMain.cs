/*
 * Runs the login scene. Start registers this component with GameManager, initializes sound,
 * activates the lobby UI and stacks its UI camera onto the main URP camera, then builds an HTTP
 * message dispatch center that carries a login command bound to this object. When the link
 * completes, OnLogicCommandLink loads account info and enters the game, and the loading screen is
 * hidden shortly after. For the self-support channel, entering shows the first-login panel, whose
 * completion tears down the dispatcher and launches Catchfish.run and the pre-download. In the
 * DEBUG_WRITE run type, a persistent PocoManager object is created and later stopped.
 */
using New.PokerCommon.Util;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using static Happy_BuYu.GlobalVO.BY_CenterServerManage;

namespace Happy_BuYu.Login
{
    public class BY_LoginMain : MonoBehaviour
    {
        public Camera MainCamera;
        public GameObject m_loadingGo;
        [HideInInspector]
        public UILabel m_tips;
        [HideInInspector]
        public UILabel m_percent;
        [HideInInspector]
        public UITexture bg;
        [HideInInspector]
        public UITexture m_progress;
        [HideInInspector]
        public UISprite m_progress_light;
        [HideInInspector]
        public GameObject m_loadingPart;
        [HideInInspector]
        public GameObject version_tips;

        public GameObject lobbyRootLi;

        private static string[] szOpenIds;

        protected void Start()
        {
            GameManager.Instance.Behaviour = this;
            SoundManager.Instance.Init();
            InitStart();
        }

        /// <summary>
        /// The UI root must have a child named UICamera, and MainCamera must carry
        /// UniversalAdditionalCameraData; the UI camera is then rendered as part of the main
        /// camera's stack.
        /// </summary>
        protected void SetMainUIGO(GameObject mainUIGo)
        {
            UniversalAdditionalCameraData cameraData = MainCamera.GetComponent<UniversalAdditionalCameraData>();
            Camera uiCamera = mainUIGo.transform.Find("UICamera").GetComponent<Camera>();
            cameraData.cameraStack.Add(uiCamera);
        }

        /// <summary>
        /// Called from outside this class once the message link is up; account info is loaded
        /// before EnterGame so the game starts with it.
        /// </summary>
        public void OnLogicCommandLink()
        {

            Debug.Log("消息处理器连接完成  OnLogicCommandLink\t" + Happy_BuYu.GlobalVO.BY_CenterServerManage.m_iRunType);
            Global.InitAccountInfo();
            EnterGame();
            // Hides the loading screen 0.02 seconds later instead of in the same call.
            Invoke("DelayClose", 0.02f);
        }
        private void DelayClose()
        {
            m_loadingGo.SetActive(false);
        }
        private void EnterGame()
        {
            if (Happy_BuYu.GlobalVO.BY_CenterServerManage.m_iRunType == (int)RunEnum.DEBUG_WRITE)
            {
                // Looked up by name so that re-entering the scene does not create a second
                // PocoManager; DontDestroyOnLoad keeps it across scene loads.
                if (GameObject.Find("poco") == null)
                {
                    GameObject go = new GameObject("poco");
                    go.AddComponent<PocoManager>();
                    DontDestroyOnLoad(go);
                }
            }

            //动画退出流程，分支判定
            if (GlobalVO.ChannelUntil.IsSelfSupport())
            {
                UITool.BY_SingletonPanel<BY_FirstLoginPanel>.GetInstance().ShowPanel(() =>
                {
                    // Tears down the dispatcher and stops Poco before launching the game process;
                    // Unity calls OnDestroy again when the object is destroyed, and a failing
                    // teardown is only logged.
                    OnDestroy();

                    string gameExePath = Global.GetReourceRoot() + "/Catchfish.run";
                    Debug.Log("runApp " + gameExePath);
                    Global.RunExe(gameExePath);
                    global::Common.Util.MonoSingleton<PreDownloadManger>.GetInstance().StartDownload();
                    if (global::Common.Util.MonoSingleton<PreDownloadManger>.GetInstance().IsSilentDownLoadZip)
                    {
                        UserFobidden.PlatformAPI_WIN32.HideMe(null);
                    }
                });
            }
            else
            {
                Debug.LogError("渠道错误！！！");
            }
        }

        void Update()
        {
            // Called every frame so that the lobby HTTP requests are processed.
            Lobby.BY_LbHttpMsgReq.Update();
        }

        void InitStart()
        {
            InitAsset();

            InitMsgForwardCenter();
        }
        void InitAsset()
        {
            GameObject lobbyRoot = lobbyRootLi;
            lobbyRoot.SetActive(true);

            SetMainUIGO(lobbyRoot);
        }
        /// <summary>
        /// 初始化消息转发中心
        /// </summary>
        void InitMsgForwardCenter()
        {
            BaseLogic.BY_SimpleMsgDispatchCenter dispatchCenter = this.gameObject.AddComponent<BaseLogic.BY_SimpleMsgDispatchCenter>();
            BaseLogic.DispatcherInitInfo dispatchInfo = new BaseLogic.DispatcherInitInfo();
            dispatchInfo.m_type = BaseLogic.DispatcherInitInfo.DispathcerType.HTTP;
            // The web URL is also the dispatcher key, which is how OnDestroy finds the dispatcher
            // again through GetWebUrl(false).
            dispatchInfo.m_dispatcherKey = Happy_BuYu.GlobalVO.BY_CenterServerManage.GetWebUrl(false);
            dispatchInfo.m_aesDec = new global::Lobby.Net.BY_HttpAesDecMd5();
            dispatchInfo.m_logicDataPack = new New.PokerCommon.Net.HttpImpl.HttpLogicDataPackDefault(0, "");
            dispatchInfo.m_httpDataPack = new New.PokerCommon.Net.HttpImpl.HttpDataPackDefault();
            dispatchInfo.m_strURL = Happy_BuYu.GlobalVO.BY_CenterServerManage.GetWebUrl(false);
            dispatchInfo.m_strBakURL = Happy_BuYu.GlobalVO.BY_CenterServerManage.GetWebBackUrl();
            dispatchCenter.Init(dispatchInfo);
            dispatchCenter.AddCommand(new BY_LoginCommand(this));
            dispatchCenter.StartAction(true, true);
        }

        private void OnDestroy()
        {
            try
            {
                DispatcherUtil.DestorySocketDispatcher(Happy_BuYu.GlobalVO.BY_CenterServerManage.GetWebUrl(false));
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }

            if (GlobalVO.BY_CenterServerManage.m_iRunType == (int)RunEnum.DEBUG_WRITE)
            {
                GameObject go = GameObject.Find("poco");
                if (go != null)
                {
                    go.GetComponent<PocoManager>().stopListening();
                }
            }
        }
    }
}
