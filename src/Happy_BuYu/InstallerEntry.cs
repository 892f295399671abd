using Framework.Util;
using New.PokerCommon.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using YooAsset;
using Debug = UnityEngine.Debug;

namespace Happy_BuYu
{
    public class InstallerEntry : MonoBehaviour
    {
        public GameObject m_versionPanel;
        public GameObject m_alertPanel;
        public GameObject m_loadingGo;
        public UILabel m_percent;
        public UILabel versionLabel;
        public UITexture bg0;
        public UITexture bg1;
        public UISprite m_progress;
        public UISprite m_progressBg;
        public GameObject progressBarLight;
        public GameObject btnQuit;
        public GameObject btnGame;
        public GameObject alertPanel;

        public GameObject btnGameNormalState;
        public GameObject btnGameDisableState;
        public GameObject btnCustomer;

        public GameObject objSelectChannel;
        private GameObject objSelect;

        private GameObject btnSureEnter;
        private UILabel labSelect;
        public UIToggle togServer;
        public UIToggle togLocal;
        private UIToggle togSelectResDownload;
        private UIToggle togResA;
        private UIInput inputField;

        private int progressBgWidth;
        private int progressBgWidthHalf;
        private Vector3 progressLightPos;
       
        private List<UIToggle> listObjBtnSelect = new List<UIToggle>();

        private int playIndex = 0;
        private float startLoadTime;
        private bool isCheckFileCompleted = false;
        private bool isStartGamed = false;
        private void OnDestroy()
        {
            Global.isQuitApp = true;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void OnRuntimeMethodLoad()
        {           
#if UNITY_EDITOR
            Application.runInBackground = true;
#endif
        }

        private bool isHaveMoreProgress = false;
        private void Awake()
        {
      
            Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            UnityEngine.Debug.Log("当前进程:" + currentProcess.Id.ToString());
            UnityEngine.Debug.Log(currentProcess.MainWindowHandle.ToString() +
                "  Handle:" + currentProcess.Handle.ToString() +
                "   ProcessorAffinity:" + currentProcess.ProcessorAffinity.ToString() +
                "  dd:" + UserFobidden.PlatformAPI_WIN32.GetCurrentWindowHandle().ToString() +
                "  " + UserFobidden.PlatformAPI_WIN32.FindWindow(null, "Lieyu3D_Installer").ToString());
            Process[] processList = System.Diagnostics.Process.GetProcessesByName(currentProcess.ProcessName);
            UnityEngine.Debug.Log("当前进程:" + processList[0].MainWindowHandle.ToString());
            for (int i = 0; i < processList.Length; i++)
            {
                UnityEngine.Debug.Log("--进程--:" + processList[i].Id.ToString());
                if (processList[i].Id != currentProcess.Id)
                {
                    UnityEngine.Debug.Log("杀进程:" + processList[i].Id.ToString());
                    processList[i].Kill();
                }
            }
            Happy_BuYu.GlobalVO.BY_GlobalMethod.Init();

            Global.Init();
            YooAssetInit.Instance.Init();
            m_versionPanel.SetActive(true);
            m_alertPanel.SetActive(true);
        }
        private void Start()
        {
            m_versionPanel.SetActive(false);
            m_alertPanel.SetActive(false);
            if (isHaveMoreProgress)
            {
                return;
            }
            if (Global.IsTestEve)
            {
                objSelectChannel.SetActive(true);
                labSelect = objSelectChannel.transform.Find("lab_channel").GetComponent<UILabel>();
                objSelect = objSelectChannel.transform.Find("node_select").gameObject;
                UIEventListener.Get(objSelectChannel).onClick = (GameObject go) =>
                {
                    OnBtnSelectChannelClick();
                };
                btnSureEnter = objSelectChannel.transform.Find("btn_sure").gameObject;
                UIEventListener.Get(btnSureEnter).onClick = (GameObject go) =>
                {
                    OnBtnEnterClick();
                };
                for (int i = 0; i < objSelect.transform.childCount; i++)
                {
                    UIToggle tog = objSelect.transform.GetChild(i).GetComponent<UIToggle>();                   
                    EventDelegate.Add(tog.onChange, () =>
                    {
                        OnValueChange(tog);
                    });
                 
                }
                EventDelegate.Add(togServer.onChange, () =>
                {
                    OnTogServerClick();
                });            

                togSelectResDownload = objSelectChannel.transform.Find("tog_SelectDownload").GetComponent<UIToggle>();
                EventDelegate.Add(togSelectResDownload.onChange, () =>
                {
                    OnTogSelectResClick();
                });

                togResA = togSelectResDownload.transform.Find("tog_A").GetComponent<UIToggle>();
                EventDelegate.Add(togResA.onChange, () =>
                {
                    OnTogResAClick();
                });

                inputField = togSelectResDownload.transform.Find("Input").GetComponent<UIInput>();
                EventDelegate.Add(inputField.onChange, () =>
                {
                    OnInputFieldChange();
                });
            }
            else
            {

                StartEnter();
            }
          
        }
        private void OnTogServerClick()
        {
            Global.IsUserSelfServer = togServer.value;
        }
        private void OnTogLocalClick()
        {
            Global.IsLocalTest = togLocal.value;
        }

        private void OnTogSelectResClick()
        {
            Global.IsTestSelectResDownload = togSelectResDownload.value;
            togResA.gameObject.SetActive(togSelectResDownload.value);
            inputField.gameObject.SetActive(togSelectResDownload.value);
        }


        private void OnTogResAClick()
        {
            Global.resDownloadFile = togResA.value ? "A" : "B";
        }

        private void OnInputFieldChange()
        {
            if(string.IsNullOrEmpty(inputField.value))
            {
                Global.resDownloadFile = togResA.value ? "A" : "B";
                return;
            }
            Global.resDownloadFile = inputField.value;
        }

        private void StartEnter()
        {
            GameManager.Instance.Behaviour = this;
            isCheckFileCompleted = false;
            versionLabel.text = "";
            progressBgWidth = m_progressBg.width;
            progressBgWidthHalf = progressBgWidth >> 1;
            progressBarLight.SetActive(false);
            progressLightPos = progressBarLight.transform.localPosition;
            alertPanel.SetActive(true);
            alertPanel.SetActive(false);
            btnGameDisableState.SetActive(true);
            btnGameNormalState.SetActive(false);
            UpdateButtonGameLabel(btnGameNormalState);
            UpdateButtonGameLabel(btnGameDisableState);
            UIEventListener.Get(btnCustomer).onClick = (GameObject go) =>
            {
                OnBtnCustomerClick();
            };
            UIEventListener.Get(btnQuit).onClick = (GameObject go) =>
            {
                Debug.Log(go.name + "," + alertPanel.activeSelf.ToString());
                if (alertPanel.activeSelf) return;
                AlertPanel.Show("您确定要退出吗？", (int type) =>
                {
                    if (type == AlertPanel.YES)
                    {
                        Application.Quit();
                    }
                }, true);
            };

            //检测安装包完整性
            //先检查资源是否下载完成 ，下载完成立马运行Catchfish.exe  缩短等待时间
            startLoadTime = UnityEngine.Time.realtimeSinceStartup;
            global::Common.Util.MonoSingleton<FilesUseable>.GetInstance().StartVerify(LoadUpdateProgress, LoadByPackageResource, LoadResultError);

            if (!string.IsNullOrEmpty(Global.LaunchVersion))
            {
                versionLabel.text = "版本号：" + Global.LaunchVersion;
            }
            else
            {
                versionLabel.text = "";
            }
           
            playIndex = 0;
            Invoke("PlayBg", 2f);
        }
        private void OnBtnEnterClick()
        {          
            objSelectChannel.SetActive(false);
            StartEnter();
        }
        private void OnBtnSelectChannelClick()
        {          
            objSelect.SetActive(true);
        }
        private void OnValueChange(UIToggle item)
        {         
            item.transform.GetComponent<UISprite>().spriteName = item.value ? "btn_hui_da" : "btn_huang_xiao";
            if(item.value)
            {
                Global.CurrChannel =int.Parse( item.name);
                labSelect.text = item.transform.Find("Label").GetComponent<UILabel>().text;
                objSelect.SetActive(false);
            }            
        }
        private void UpdateButtonGameLabel(GameObject target)
        {          
            Transform t = target.transform.Find("Label");
            if (t != null)
            {
                UILabel label = t.GetComponent<UILabel>();
                if (label != null)
                {
                    label.text = "快速游戏";
                }
            }
        }

        private void LoadResultError(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                msg = "文件更新失败，请重启游戏或联系客服";
            }
            AlertPanel.Show(msg, (int type) =>
            {
                if (type == AlertPanel.YES)
                {
                    Global.OpenCustomerServiceAgent();
                    Application.Quit();
                }
            }, false);
        }

        private void PlayBg()
        {
            bool isEvenIndex = playIndex % 2 == 0;
            UITexture outBg = isEvenIndex ? bg0 : bg1;
            UITexture inBg = isEvenIndex ? bg1 : bg0;

            Vector3 pos = inBg.transform.localPosition;
            pos.x = 1440;
            inBg.transform.localPosition = pos;

            Happy_BuYus.Util.TweenUtil.DOLocalMoveX(outBg.transform, -1440, 0.6f);
            Happy_BuYus.Util.TweenUtil.DOLocalMoveX(inBg.transform, 0, 0.6f);

            playIndex++;
            Invoke("PlayBg", 5f);
        }

        private void StartGame()
        {
            Debug.Log("StartGame Call---------------------");
            if (!isCheckFileCompleted || isStartGamed) return;
            Debug.Log("StartGame Exce---------------------");
            CancelInvoke("StartGame");
            if (!AppUpdate.isDotUseLogin)
            {
                SceneManager.LoadScene("BY_Login_QQGame");
                return;
            }
            string gameExePath = Global.GetReourceRoot() + "/Catchfish.run";
            Debug.Log("runApp " + gameExePath);
            Global.RunExe(gameExePath);
            global::Common.Util.MonoSingleton<PreDownloadManger>.GetInstance().StartDownload();
            isStartGamed = true;
            if (global::Common.Util.MonoSingleton<PreDownloadManger>.GetInstance().IsSilentDownLoadZip)
            {
                UserFobidden.PlatformAPI_WIN32.HideMe(null);
            }
        }

        private void LoadByPackageResource()
        {
            Debug.Log("检查资源及下载共耗时：" + (UnityEngine.Time.realtimeSinceStartup - startLoadTime));
            startLoadTime = UnityEngine.Time.realtimeSinceStartup;
            if (AppUpdate.isDotUseYooDownload)
            {
                DownloadMgr downloadMgr = global::Common.Util.MonoSingleton<DownloadMgr>.GetInstance();
                Debug.Log("AppUpdate.moduleNameArray " + AppUpdate.moduleNameArray.Count);
                downloadMgr.StartLoad(AppUpdate.moduleNameArray, LoadUpdateProgress, LoadByModuleRes);
            }
            else
            {
                YooAssetInit.Instance.StartDownload(LoadUpdateProgress, LoadByModuleRes);
            }
        }

        private void LoadByModuleRes()
        {           
            isCheckFileCompleted = true;
            btnGameDisableState.SetActive(false);
            btnGameNormalState.SetActive(true);
            Invoke("StartGame", 1f);           
        }
      
        private void LoadUpdateProgress(float percent, string tips)
        {
            if (percent * m_progressBg.width < m_progress.width)
            {
                m_progress.width = 0;          
            }
            m_progress.width = (int)(percent * m_progressBg.width);
            m_percent.text = tips + "    " + ((int)(percent * 100)).ToString() + "%";
            progressLightPos.x = (progressBgWidth * percent - progressBgWidthHalf);
            progressBarLight.transform.localPosition = progressLightPos;
            progressBarLight.SetActive(percent < 1);
        }
        private void OnBtnCustomerClick()
        {
            Global.OpenCustomerServiceAgent();
        }

    }
}
