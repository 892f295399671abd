using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Util;

/// <summary> 定时器执行方法 </summary>
public delegate void TimerCallback();

/// <summary> 定时器执行方法(带过去参数) </summary>
public delegate void TimerArgCallback(System.Object param);

namespace Common.Util
{
/// <summary> 时间管理事件</summary>
public class TimerManager :MonoSingleton<TimerManager>
{
    /// <summary>
    /// One scheduled callback. Instances are recycled through the manager's pool, so Init must
    /// reset every field a previous use could have left.
    /// </summary>
    public class TimerEvent
    {
        /// <summary>
        /// Ids start above 10000 and only increase, so a recycled event gets a new id. An id kept
        /// from its earlier use no longer matches it.
        /// </summary>
        private static int eventUUID = 10000;

        //----------------------------------------------------------------
        public int m_id;                            // 事件唯一ID标识
        public TimerArgCallback m_fun;              // 事件触发后，执行的方法（有参数）
        public TimerCallback m_fun_NoneArg;         // 事件触发后，执行的方法（无参数）
        public bool VALID_ENABLE { get; set; }      // 事件是否激活
        public bool PAUSE_ENABLE { get; set; }      // 事件是否暂停
        public object m_param;                      // 事件回调方法执行时需要的参数
        public int m_loops;                         // 事件执行次数
        public bool m_bRealTime;                    // 事件是否基于真实时间(true基于真实时间, false可能与游戏的时间速度设置有关联)
        public float m_interval;                    // 间隔时间
        public float m_dueTime;                     // 事件下次执行时间
        public float m_executeCount;                // 事件执行次数

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="fun">事件回到（带参数）</param>
        /// <param name="param">参数</param>
        /// <param name="firstDelay">第一回调执行时间</param>
        /// <param name="interval">触发时间间隔</param>
        /// <param name="loops">循环次数</param>
        /// <param name="bRealTime">是否基于真实时间</param>
        /// <returns>拥有唯一ID的事件标识符</returns>
        public int Init(TimerArgCallback fun, System.Object param, float firstDelay, float interval, int loops, bool bRealTime)

        {
            // On rejected input Init returns 0 and leaves the fields unchanged. Valid ids are
            // always above 10000.
            if (fun == null)
            {
                Debug.LogWarning("TimerEvent Init Error: func == null");
                return 0;
            }
            // -1 means run forever. A positive value is the number of runs. Values below -1 are
            // refused.
            if (loops < -1)
            {
                Debug.LogWarning("TimerEvent init Error: loops = " + loops);
                return 0;
            }

            m_fun = fun;
            // Only one of the two callback fields is set. The other is cleared, so a recycled
            // event cannot fire a stale delegate.
            m_fun_NoneArg = null;
            m_param = param;
            m_interval = interval;
            m_loops = loops;
            m_bRealTime = bRealTime;

            this.m_id = ++eventUUID;
            VALID_ENABLE = true;
            PAUSE_ENABLE = false;
            // The due time is an absolute timestamp on the chosen clock. For example, firstDelay 2
            // at Time.time 10 gives a due time of 12.
            if (bRealTime)
            {
                m_dueTime = Time.realtimeSinceStartup + firstDelay;
            }
            else
            {
                m_dueTime = Time.time + firstDelay;
            }

            return this.m_id;
        }

        /// <summary>
        /// 初始化（无参数回调）
        /// </summary>
        /// <param name="fun">回调方法</param>
        /// <param name="firstDelay">回调执行第一时间 （单位：秒）</param>
        /// <param name="interval">间隔时间 （单位：秒）</param>
        /// <param name="loops">触发次数 </param>
        /// <param name="bRealTime">是否基于真实时间
        /// true基于真实时间, false可能与游戏的时间速度设置有关联</param>
        /// <returns></returns>
        public int Init(TimerCallback fun, System.Object param, float firstDelay, float interval, int loops, bool bRealTime)
        {
            if (fun == null)
            {
                Debug.LogWarning("TimerEvent Init Error: func == null");
                return 0;
            }
            if (loops < -1)
            {
                Debug.LogWarning("TimerEvent init Error: loops = " + loops);
                return 0;
            }

            // Mirror of the overload above, with the no-argument delegate set and the argument
            // delegate cleared.
            m_fun = null;
            m_fun_NoneArg = fun;
            m_param = param;
            m_interval = interval;
            m_loops = loops;
            m_bRealTime = bRealTime;

            this.m_id = ++eventUUID;
            VALID_ENABLE = true;
            PAUSE_ENABLE = false;
            if (bRealTime)
            {
                m_dueTime = Time.realtimeSinceStartup + firstDelay;
            }
            else
            {
                m_dueTime = Time.time + firstDelay;
            }

            return this.m_id;
        }


        /// <summary>
        /// 事件触发更新
        /// </summary>
        /// <param name="deltaTime"></param>
        public void HandleUpdate(float deltaTime)
        {
            // Invalid events are skipped here and returned to the pool by the manager's
            // LateUpdate.
            if (VALID_ENABLE)
            {
                //如果，中途被暂停，那么，事件含有条件的预期时间也得往后偏移
                if (PAUSE_ENABLE)
                {
                    // While paused, the due time moves forward by each frame's delta on the
                    // timer's own clock, so the remaining wait is kept across the pause.
                    m_dueTime += m_bRealTime ? Time.unscaledDeltaTime : deltaTime;
                    return;
                }

                //执行事件触发后的回调，
                //执行的逻辑，有可能为了弥补系统帧顿挫，可能外层循环不止执行一次
                m_executeCount = 0;
                // Loops to catch up when more than one interval has passed since the last frame.
                // For example, a 0.1 s timer after a 0.35 s stall fires three times in one frame.
                // A callback that cancels or pauses the timer ends the catch-up.
                while (VALID_ENABLE && !PAUSE_ENABLE && ((m_bRealTime && Time.realtimeSinceStartup >= m_dueTime) || (!m_bRealTime && Time.time >= m_dueTime)))
                {
                    // An exception in one callback is logged and does not stop the timer or the
                    // other events.
                    try
                    {
                        m_fun?.Invoke(m_param);
                        m_fun_NoneArg?.Invoke();
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("TimerManager执行异常，请检查！：" + ex.Message + "\n" + ex.StackTrace);
                    }

                    //如果，触发次数大于0，那么，每次执行完，次数就减1
                    if (m_loops > 0)
                    {
                        // With loops 3, the event runs three times and is then invalidated. With
                        // loops -1 or 0 this branch is skipped, so the event repeats without end.
                        if (--m_loops <= 0)
                        {
                            VALID_ENABLE = false;
                            return;
                        }
                    }

                    //如果，触发间隔=0，表示只执行一次的定时器，那么，就不许再执行
                    if (m_interval <= 0)
                    {
                        break;
                    }
                    else
                    {
                        m_dueTime = m_dueTime + m_interval;
                    }

                    // Caps the catch-up at 21 runs per frame, so a long stall cannot flood
                    // callbacks. The remaining backlog carries over to later frames.
                    if (++m_executeCount > 20)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Live events. Cancelled or finished ones stay here until the next LateUpdate moves them to
    /// m_poolList.
    /// </summary>
    private List<TimerEvent> m_activeList = new List<TimerEvent>();
    private List<TimerEvent> m_poolList = new List<TimerEvent>();
    private TimerEvent m_newEvent = null;

    //此参数为给定次数，帧循环中，最大可以处理事件的个数。（可以用来平衡突发的怪物AI逻辑效率问题）
    private int m_maxEventPerFrame = 500;
    /// <summary>
    /// The batch count is reset at the start of every LateUpdate. The iterator keeps the next
    /// index to visit when the cap ends a frame's pass, and is -1 once a pass has reached the start.
    /// </summary>
    private int m_eventBatch = 0;
    private int m_eventIterator = -1;

    /// <summary>
    /// 添加事件（首次延迟等于间隔时间）
    /// </summary>
    /// <param name="fun">时间回调方法</param>
    /// <param name="interval">事件执行间隔时间 （单位：秒）</param>
    /// <param name="loops">执行次数,-1永久执行</param>
    /// <param name="useRealTime">true基于真实判断时间, false可能与游戏的时间速度设置有关联</param>
    /// <returns></returns>
    public int AddEvent(TimerCallback fun, float interval, int loops = 1, bool useRealTime = false)
    {
        // This overload uses the interval as the first delay. Interval 2 first fires after 2 s,
        // then every 2 s.
        return Schedule(fun, null, interval, interval, loops, useRealTime);
    }

    /// <summary>
    /// 添加事件 （该方法无须掉协程，但有些前提条件 注：也是推荐使用）
    /// </summary>
    /// <param name="fun">回调方法</param>
    /// <param name="delay">回调执行第一时间 （单位：秒）</param>
    /// <param name="interval">间隔时间 （单位：秒）</param>
    /// <param name="loops">触发次数，-1永久执行</param>
    /// <param name="useRealTime">true基于真实判断时间, false可能与游戏的时间速度设置有关联</param>
    /// <returns></returns>
    public int AddEvent(TimerCallback fun, float delay, float interval, int loops = 1, bool useRealTime = false)
    {
        return Schedule(fun, null, delay, interval, loops, useRealTime);
    }

    /// <summary>
    /// 添加事件 <-----------带有参数---------------->
    /// </summary>
    /// <param name="fun"></param>
    /// <param name="param"></param>
    /// <param name="interval"></param>
    /// <param name="loops"></param>
    /// <param name="useRealTime"></param>
    /// <returns></returns>
    public int AddEventWithParam(TimerArgCallback fun, System.Object param, float interval, int loops = 1, bool useRealTime = false)
    {
        return Schedule(fun, param, interval, interval, loops, useRealTime);
    }


    /// <summary>
    /// 帧循环最后一次调用（方便其他模块执行，当一些耗时的非逻辑性的刷新表现）
    /// </summary>
    /// <param name="fun"></param>
    public void AddEndOfFrameEvent(TimerCallback fun)
    {
        // Zero delay makes the event due at once, so it runs in the next LateUpdate pass, at the
        // end of a frame.
        Schedule(fun, null, 0.0f, 0.0f, 1, false);
    }

    /// <summary>
    /// 帧循环第一次调用（方便其他模块执行一些逻辑）
    /// </summary>
    /// <param name="fun"></param>
    public void AddNextFrameEvent(TimerCallback fun)
    {
        // The small delay makes the event due after the current time, so it cannot run in the pass
        // already under way.
        Schedule(fun, null, 0.001f, 0.0f, 1, false);
    }


    /// <summary>
    /// 暂停某个定时器
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool PauseEvent(int id)
    {
        // Pause, resume and cancel find only events still in the active list. A cancelled event
        // can still be found until LateUpdate pools it.
        TimerEvent ev = FindEvent(id);
        if (ev == null)
        {
            return false;
        }
        ev.PAUSE_ENABLE = true;
        return true;
    }

    /// <summary>
    /// 重新运行某个定时器
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool ResumeEvent(int id)
    {
        TimerEvent ev = FindEvent(id);
        if (ev == null)
        {
            return false;
        }
        ev.PAUSE_ENABLE = false;
        return true;
    }


    /// <summary>
    /// 取消某个定时器
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool CancelEvent(int id)
    {
        TimerEvent ev = FindEvent(id);
        if (ev == null)
        {
            return false;
        }
        // Cancelling only flags the event. It is removed and pooled during the next LateUpdate.
        ev.VALID_ENABLE = false;
        return true;
    }

    /// <summary>
    /// 清理所有事件
    /// </summary>
    public void ClearAllEvent()
    {
        // Flags every event. The list itself is emptied over the following LateUpdate calls.
        foreach (TimerEvent _event in m_activeList)
        {
            _event.VALID_ENABLE = false;
        }
    }

    private int Schedule(TimerArgCallback fun, System.Object param, float firstDelay, float interval, int loops, bool useRealTime)
    {
        // Takes a pooled event if one exists, otherwise allocates a new one. Returns the id Init
        // assigned.
        if (m_poolList.Count > 0)
        {
            m_newEvent = m_poolList[0];
            m_poolList.Remove(m_newEvent);
        }
        else
        {
            m_newEvent = new TimerEvent();
        }
        m_newEvent.Init(fun, param, firstDelay, interval, loops, useRealTime);
        m_activeList.Add(m_newEvent);
        return m_newEvent.m_id;
    }

    private int Schedule(TimerCallback fun, System.Object param, float firstDelay, float interval, int loops, bool useRealTime)
    {
        if (m_poolList.Count > 0)
        {
            m_newEvent = m_poolList[0];
            m_poolList.Remove(m_newEvent);
        }
        else
        {
            m_newEvent = new TimerEvent();
        }
        m_newEvent.Init(fun, param, firstDelay, interval, loops, useRealTime);
        m_activeList.Add(m_newEvent);
        return m_newEvent.m_id;
    }


    /// <summary>
    /// 查找事件
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private TimerEvent FindEvent(int id)
    {
        // A linear search over the active list. It returns null for an unknown or already pooled
        // id.
        TimerEvent ret = null;
        foreach (TimerEvent _event in m_activeList)
        {
            if (_event.m_id != id)
            {
                continue;
            }

            ret = _event;
            break;
        }
        return ret;
    }

    /// <summary>
    /// 循环
    /// </summary>
    void LateUpdate()
    {
        // Walks the list from the end, so RemoveAt does not shift entries not yet visited. New
        // events added by callbacks sit past the start index and wait for the next pass.
        this.m_eventBatch = 0;
        if (this.m_eventIterator < 0)
        {
            this.m_eventIterator = this.m_activeList.Count - 1;
        }

        // At most m_maxEventPerFrame live events run per frame. Events at lower indices beyond the
        // cap wait for the next frame, which goes on from where this one stopped.
        while ((this.m_activeList.Count > 0) && (this.m_eventIterator >= 0) && (this.m_eventBatch < this.m_maxEventPerFrame))
        {
            if (!this.m_activeList[this.m_eventIterator].VALID_ENABLE)
            {
                m_poolList.Add(this.m_activeList[this.m_eventIterator]);
                this.m_activeList.RemoveAt(this.m_eventIterator);
            }
            else
            {
                this.m_activeList[this.m_eventIterator].HandleUpdate(Time.deltaTime);
                this.m_eventBatch++;
            }
            this.m_eventIterator--;
        }
    }
}
}
