using UnityEngine;

namespace Happy_BuYus.Util
{
    public class TweenUtil
    {
        /// <summary>
        /// Moves the local x of target to endValue over duration seconds, frame by frame. A new
        /// move of the same target replaces the running one.
        /// </summary>
        public static void DOLocalMoveX(Transform target, float endValue, float duration)
        {
            LocalMoveX move = target.GetComponent<LocalMoveX>();
            if (move == null)
            {
                move = target.gameObject.AddComponent<LocalMoveX>();
            }
            move.Begin(endValue, duration);
        }

        private class LocalMoveX : MonoBehaviour
        {
            private float from;
            private float to;
            private float duration;
            private float elapsed;
            private bool moving;

            public void Begin(float endValue, float time)
            {
                from = transform.localPosition.x;
                to = endValue;
                duration = time;
                elapsed = 0;
                moving = true;
                if (duration <= 0)
                {
                    Step(0);
                }
            }

            void Update()
            {
                if (moving)
                {
                    Step(Time.deltaTime);
                }
            }

            private void Step(float delta)
            {
                elapsed += delta;
                float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
                Vector3 pos = transform.localPosition;
                pos.x = Mathf.Lerp(from, to, t);
                transform.localPosition = pos;
                moving = t < 1;
            }
        }
    }

    /// <summary>
    /// Steps of the newbie guide recorded by BY_GameRecord.
    /// </summary>
    public enum GameRecordEnum
    {
        None = 0,
    }
}
