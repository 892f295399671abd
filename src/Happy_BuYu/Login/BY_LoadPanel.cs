/*
 * Runs the loading overlay. InitBase caches the child widgets and the progress bar width and shows
 * the launch version. OpenPanel starts, after 2 s, a loop that slides bg0 and bg1 in turn every 5
 * s. LoadUpdateProgress turns a fraction from 0 to 1 into the bar width, a percent label and the
 * position of the light marker.
 */
using Happy_BuYu.Common;
using Happy_BuYu.UITool;
using Happy_BuYus.Util;
using HappyBuyu.Common;
using HappyBuyu.Common.Util;
using Newtonsoft.Json;
using UnityEngine;

namespace Happy_BuYu.Login
{
    public class BY_LoadPanel : BY_SingletonPanel<BY_LoadPanel>
    {
        private GameObject bg0;
        private GameObject bg1;
        private UILabel labPercent;
        private UISprite spProgress;
        private UISprite spProgressBg;
        private GameObject objProgressLight;
        private UILabel labVersion;

        private int progressBgWidth;
        private int progressBgWidthHalf;
        private int playIndex;

        public static void InitPanelInfo()
        {
            s_panelInfo = new BY_SingletonPanelInfo("CenterAnchor", "Login/prefab/BY_LoadPanel");
        }

        public override void InitBase()
        {
            base.InitBase();

            bg0 = transform.Find("bg0").gameObject;
            bg1 = transform.Find("bg1").gameObject;
            labPercent = transform.Find("loadingPart/percent").GetComponent<UILabel>();
            spProgressBg = transform.Find("loadingPart/progress_bg").GetComponent<UISprite>();
            spProgress = transform.Find("loadingPart/progress_bg/progress").GetComponent<UISprite>();
            objProgressLight = transform.Find("loadingPart/progress_bg/progress_light").gameObject;

            labVersion = transform.Find("versionLabel").GetComponent<UILabel>();


            progressBgWidth = spProgressBg.width;
            // Half of the bar width, by shift; for example 600 gives 300.
            progressBgWidthHalf = progressBgWidth >> 1;


            labVersion.text = string.Format("版本号：{0}", Global.LaunchVersion);
        }

        public override void OpenPanel()
        {
            base.OpenPanel();

            playIndex = 0;
            Invoke("PlayBg", 2.0f);
        }

        private void PlayBg()
        {
            // On an even index bg0 slides out to x -1440 while bg1 jumps to 1440 and slides to 0
            // over 0.6 s; on an odd index the roles swap. PlayBg schedules itself again, so the
            // slides keep repeating.
            bool isEven = playIndex % 2 == 0;
            var activeBg = isEven ? bg0 : bg1;
            var inActiveBg = isEven ? bg1 : bg0;

            var localPos = inActiveBg.transform.localPosition;
            localPos.x = 1440f;
            inActiveBg.transform.localPosition = localPos;

            TweenUtil.DOLocalMoveX(activeBg.transform, -1440f, 0.6f);
            TweenUtil.DOLocalMoveX(inActiveBg.transform, 0f, 0.6f);
            playIndex++;
            Invoke("PlayBg", 5.0f);
        }

        public void LoadUpdateProgress(float percent, string tips)
        {
            if (percent * spProgressBg.width < spProgress.width)
            {
                spProgress.width = 0;
            }
            spProgress.width = (int)(percent * spProgressBg.width);
            // For example, percent 0.456 with tips "x" shows "x    45%", because the value is cut
            // down to a whole number.
            labPercent.text = tips + "    " + ((int)(percent * 100)).ToString() + "%";

            var localPos = objProgressLight.transform.localPosition;
            // Measured from the bar's centre: width 600 at 0.25 gives 150 - 300 = -150. The light
            // is hidden once percent reaches 1.
            localPos.x = progressBgWidth * percent - progressBgWidthHalf;
            objProgressLight.transform.localPosition = localPos;
            objProgressLight.SetActive(percent < 1);
        }

    }
}
