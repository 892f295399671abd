using System.Collections;
using UnityEngine;

namespace Common.Util
{
    /// <summary>
    /// Keeps its GameObject hidden and shows it delayTime seconds after start. When the object is
    /// re-enabled after being shown, it hides again and restarts the delay.
    /// </summary>
    public class Delay : MonoBehaviour
    {
        public float delayTime = 1.0f;

        private bool m_bRestartOnEnable = false;

        void Start()
        {
            // Hides the object at start. DelayFunc shows it once delayTime has passed.
            this.gameObject.SetActive(false);
            Invoke("DelayFunc", delayTime);
        }

        void OnEnable()
        {
            // m_bRestartOnEnable is set only after a delayed show or Stop. A later re-enable
            // schedules a fresh delayed show, clears it and hides the object again.
            if (m_bRestartOnEnable)
            {
                Invoke("InvokeDelayFunc1", 0.01f);
                m_bRestartOnEnable = false;
                this.gameObject.SetActive(false);
            }
        }

        private void InvokeDelayFunc1()
        {
            Invoke("DelayFunc", delayTime);
        }

        private IEnumerator InvokeDelayFunc()
        {
            yield return new WaitForEndOfFrame();
            Invoke("DelayFunc", delayTime);
            this.gameObject.SetActive(false);
        }

        private void DelayFunc()
        {
            this.gameObject.SetActive(true);
            // Marks that the next OnEnable should restart the hide-then-show cycle.
            m_bRestartOnEnable = true;
        }

        public void Stop()
        {
            // Cancels pending shows. m_bRestartOnEnable makes the next enable restart the delay.
            CancelInvoke();
            m_bRestartOnEnable = true;
        }
        //子弹子会死亡，回到连发状态，需要回复自身状态，当子弹到达黑洞，需要改变自身状态
        public void ResetActiveState()
        {
            this.gameObject.SetActive(true);
        }
    }
}
