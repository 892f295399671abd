/*
 * Gives UI panels a shared base. InitBase uses reflection to bind public UI fields to child
 * components with the same name and type, and wires pointer events on any bound object that has a
 * collider. It then builds optional position, scale and alpha tweens from subclass hooks.
 * EnterScene and LeaveScene play those tweens forward or in reverse. Each tween's finish callback,
 * reached by method name, reports to CheckFinal, which settles a status that gates every forwarded
 * event. BY_SingletonPanel<T> loads one instance per T from a Resources path, runs InitBase on it
 * and parents it under a named anchor. A timed list re-enables colliders after a delay while a
 * subclass calls OnUpdateLianDian each frame.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Happy_BuYu.UITool
{
    /// <summary>
    /// InitBase invokes this once its fields are bound, before any tween is created.
    /// </summary>
    public delegate void InitFinalCallBackNew(BY_BasePanelNew go);

    public class BY_BasePanelNew : MonoBehaviour
    {
        public ShowPanelInLayer showPanelInLayer;

        /// <summary>
        /// Both arrays are filled by InitBase and only read there.
        /// </summary>
        private Component[] m_arrComponents;
        private FieldInfo[] m_arrFields;

        /// <summary>
        /// Stays ALREADY_LEAVE_SCREEN until EnterScene, unless InitBase builds no tween, in which
        /// case it becomes ALREADY_ENTER_SCREEN at once.
        /// </summary>
        protected PanelStatus m_status = PanelStatus.ALREADY_LEAVE_SCREEN;
        private InitFinalCallBackNew m_initCallBack;

        private UIEventListener.VoidDelegate m_mouseClickCallBack;
        private UIEventListener.BoolDelegate m_mouseHoverCallBack;
        private UIEventListener.BoolDelegate m_mousePressCallBack;
        private UIEventListener.VectorDelegate m_mouseDragCallBack;
        private UIEventListener.ObjectDelegate m_mouseDropCallBack;

        protected TweenScale m_tweenScale;
        protected TweenPosition m_tweenPosition;
        protected TweenAlpha m_tweenAlpha;

        /// <summary>
        /// True means that channel has nothing pending. EnterScene and LeaveScene clear the flag
        /// for each tween they play, and the matching Call*Tween sets it again.
        /// </summary>
        private bool m_moveFinal = true;
        private bool m_alphaFinal = true;
        private bool m_scaleFinal = true;
        
        //缩放的动画曲线
        protected AnimationCurve m_scaleCurve;

        //移动的动画曲线
        protected AnimationCurve m_moveCurve;
        //显示的动画曲线
        protected AnimationCurve m_alphaCurve;

        #region 运营需求
        /// <summary>
        /// Records a collider that AddLianDianListener disabled, the seconds left before
        /// OnUpdateLianDian re-enables it, and an optional action to run at that moment.
        /// </summary>
        private class LianDianInfo {
            public BoxCollider boxCollider;
            public Action action;
            public float time;
        }
        private List<LianDianInfo> listLianDian = new List<LianDianInfo>();
        #endregion

        #region Override Tween Methods
        protected virtual void OnClick(GameObject go) { }
        protected virtual void OnHover(GameObject go, bool bState) { }
        protected virtual void OnPress(GameObject go, bool state) { }
        protected virtual void OnDrag(GameObject go, Vector2 delta) { }
        protected virtual void OnDrop(GameObject go, GameObject draggedObject) { }

        /// <summary>
        /// A subclass returns true to request a tween and may overwrite the ref values. InitBase
        /// passes offsets 0, alphas 1 and 1, scales 1, duration 1 and Linear, and shares duration
        /// and method across the calls, so a value set in one hook carries into the next unless
        /// overwritten.
        /// </summary>
        protected virtual bool SetMoveTween(ref float offsetX, ref float offsetY, ref float duration, ref UITweener.Method method) { return false; }
        protected virtual bool SetAlphaTween(ref float startAlpha, ref float endAlpha, ref float duration, ref UITweener.Method method) { return false; }
        protected virtual bool SetAlphaTweenSpine(ref float startAlpha, ref float endAlpha, ref float duration, ref UITweener.Method method) { return false; }
        protected virtual bool SetScaleTween(ref float scaleX, ref float scaleY, ref float duration, ref UITweener.Method method) { return false; }
        #endregion

        #region Public Methods
        public virtual bool CheckShowPanel() { return false; }
        public bool IsActive() { return this.gameObject.activeSelf; }

        public virtual void InitBase()
        {
            // Without arguments this returns only active components, which is why HandleInitBase
            // tries to activate the panel first.
            m_arrComponents = this.gameObject.GetComponentsInChildren<Component>();
            // GetFields() without binding flags returns public fields only, so private or
            // protected fields are never auto-bound.
            m_arrFields = this.GetType().GetFields();

            int iFieldsLen = m_arrFields.Length;

            Dictionary<string, Component> dictComponent = new Dictionary<string, Component>();
            int iComponentLen = m_arrComponents.Length;
            string _strName;
            Component _comTemp;
            for (int i = 0; i < iComponentLen; ++i)
            {
                _comTemp = m_arrComponents[i];
                if (_comTemp == null)
                    continue;

                // The key is the GameObject name plus the full type name. When several components
                // share a key, the first one found wins.
                _strName = _comTemp.name + "_" + (_comTemp.GetType()).ToString();

                if (!dictComponent.ContainsKey(_strName))
                {
                    dictComponent.Add(_strName, _comTemp);
                }
            }

            FieldInfo _fieldInfo;

            for (int i = 0; i < iFieldsLen; ++i)
            {
                _fieldInfo = m_arrFields[i];

                // Only fields whose type name begins with "UI", or is exactly
                // LotteryLabScrollUtil, take part.
                if (_fieldInfo.FieldType.Name.Substring(0, 2) != "UI" && _fieldInfo.FieldType.Name != "LotteryLabScrollUtil")
                    continue;

                // A field already set, for example in the inspector, is left as it is.
                if (_fieldInfo.GetValue(this) != null)
                    continue;

                // To match, the field name must equal the GameObject name and the declared field
                // type must equal the component's exact type. A field declared as a base type
                // finds nothing.
                _strName = _fieldInfo.Name + "_" + _fieldInfo.FieldType.ToString();

                if (dictComponent.ContainsKey(_strName))
                {
                    _comTemp = dictComponent[_strName];

                    _fieldInfo.SetValue(this, _comTemp);

                    //add click listener
                    if (_comTemp.gameObject.GetComponent<BoxCollider>() != null)
                    {
                    	AddClick(_comTemp.gameObject);
                    }
                    if (_comTemp.gameObject.GetComponent<PolygonCollider2D>() != null)
                    {
                        AddClick(_comTemp.gameObject);
                    }
                }
            }

            // Runs before any tween exists, so the callback sees the bound fields but not the
            // tweens.
            if (m_initCallBack != null)
                m_initCallBack(this);

            //------------- Init Tween -----------
            float offX = 0, offY = 0;
            float startAlpha = 1, endAlpha = 1;
            float scaleX = 1, scaleY = 1;
            float duration = 1;
            UITweener.Method method = UITweener.Method.Linear;

            //检查 初始化 移动
            if (SetMoveTween(ref offX, ref offY, ref duration, ref method))
            {
                // The current local position is the resting target. For example, with the panel at
                // (0,0) and a hook returning offX 0 and offY -600, the tween runs from (0,-600) to
                // (0,0), and the panel is moved to (0,-600) to wait there.
                Vector3 posTo = this.gameObject.transform.localPosition;
                m_tweenPosition = this.gameObject.AddComponent<TweenPosition>();
                m_tweenPosition.from = new Vector3(posTo.x + offX, posTo.y + offY, posTo.z);
                m_tweenPosition.to = posTo;
                m_tweenPosition.duration = duration;
                m_tweenPosition.method = method;
                m_tweenPosition.enabled = false;
                m_tweenPosition.eventReceiver = this.gameObject;
                // The tween calls this method by name on eventReceiver, so renaming CallMoveTween
                // stops the move from ever being reported as finished.
                m_tweenPosition.callWhenFinished = "CallMoveTween";
                m_tweenPosition.ResetToBeginning();
                this.gameObject.transform.localPosition = m_tweenPosition.from;
            }

            //检查初始化 缩放
            if (SetScaleTween(ref scaleX, ref scaleY, ref duration, ref method))
            {
                m_tweenScale = this.gameObject.AddComponent<TweenScale>();
                // Scales from the hook's values up to the current scale. The curve overshoots to
                // 1.060 at 0.433 of the time before settling at 1.
                m_tweenScale.from = new Vector3(scaleX, scaleY, 0);
                m_tweenScale.to = this.gameObject.transform.localScale;
                m_tweenScale.duration = duration;
                m_tweenScale.method = method;
                m_tweenScale.animationCurve = getScaleCurve();
                m_tweenScale.enabled = false;
                m_tweenScale.eventReceiver = this.gameObject;
                m_tweenScale.callWhenFinished = "CallScaleTween";
                m_tweenScale.ResetToBeginning();
                this.gameObject.transform.localScale = m_tweenScale.from;
            }

            //检查初始化 显示
            if (SetAlphaTween(ref startAlpha, ref endAlpha, ref duration, ref method))
            {
                // The alpha value is set to startAlpha immediately, so the panel starts at that
                // alpha before EnterScene runs.
                m_tweenAlpha = this.gameObject.AddComponent<TweenAlpha>();
                m_tweenAlpha.from = startAlpha;
                m_tweenAlpha.to = endAlpha;
                m_tweenAlpha.duration = duration;
                m_tweenAlpha.method = method;
                m_tweenAlpha.enabled = false;
                m_tweenAlpha.value = startAlpha;
                m_tweenAlpha.eventReceiver = this.gameObject;
                m_tweenAlpha.callWhenFinished = "CallAlphaTween";
                m_tweenAlpha.animationCurve = getAlphaCurve();
                m_tweenAlpha.ResetToBeginning();
            }

            //检查初始化 显示
            if (SetAlphaTweenSpine(ref startAlpha, ref endAlpha, ref duration, ref method))
            {
                // Shares m_tweenAlpha with the plain alpha tween. If both hooks return true, only
                // the component created here is kept in the field and played.
                m_tweenAlpha = this.gameObject.AddComponent<TweenAlphaSpine>();
                m_tweenAlpha.from = startAlpha;
                m_tweenAlpha.to = endAlpha;
                m_tweenAlpha.duration = duration;
                m_tweenAlpha.method = method;
                m_tweenAlpha.enabled = false;
                m_tweenAlpha.value = startAlpha;
                m_tweenAlpha.eventReceiver = this.gameObject;
                m_tweenAlpha.callWhenFinished = "CallAlphaTween";
                m_tweenAlpha.animationCurve = getAlphaCurve();
                m_tweenAlpha.ResetToBeginning();
            }

            //**************************状态改变****************
            if (m_tweenPosition == null && m_tweenScale == null && m_tweenAlpha == null)
                m_status = PanelStatus.ALREADY_ENTER_SCREEN;
        }

        /// <summary>
        /// Each register method keeps one delegate and replaces the previous one.
        /// </summary>
        public void registerStartFinal(InitFinalCallBackNew initCallBack) { m_initCallBack = initCallBack; }

        public void registerMouseClick(UIEventListener.VoidDelegate mouseClickCallBack) { m_mouseClickCallBack = mouseClickCallBack; }
        public void registerMouseHover(UIEventListener.BoolDelegate mouseHoverCallBack) { m_mouseHoverCallBack = mouseHoverCallBack; }
        public void RegisterEventPressCallBack(UIEventListener.BoolDelegate mousePressCallBack) { m_mousePressCallBack = mousePressCallBack; }
        public void RegisterEventDragCallBack(UIEventListener.VectorDelegate mouseDragCallBack) { m_mouseDragCallBack = mouseDragCallBack; }
        public void RegisterEventDropCallBack(UIEventListener.ObjectDelegate mouseDropCallBack) { m_mouseDropCallBack = mouseDropCallBack; }

        //入场
        public void EnterScene()
        {
            // Only a fully left panel may enter, so repeated calls during an animation are
            // ignored; an entered one, as a panel without tweens is from InitBase on, is only
            // shown.
            if (m_status != PanelStatus.ALREADY_LEAVE_SCREEN)
            {
                if (m_status == PanelStatus.ALREADY_ENTER_SCREEN)
                    this.gameObject.SetActive(true);
                return;
            }

            this.gameObject.SetActive(true);
            m_status = PanelStatus.ENTERING_SCREEN;

            m_moveFinal = true;
            m_alphaFinal = true;
            m_scaleFinal = true;

            if (m_tweenScale != null)
            {
                m_scaleFinal = false;
                m_tweenScale.PlayForward();
            }

            if (m_tweenPosition != null)
            {
                m_moveFinal = false;
                m_tweenPosition.PlayForward();
            }

            if (m_tweenAlpha != null)
            {
                m_alphaFinal = false;
                m_tweenAlpha.PlayForward();
            }

            // Without tweens no callback comes, so the panel settles here.
            CheckFinal();
        }

        //退场
        public void LeaveScene()
        {
            // Only a fully entered panel can leave. A call made while it is entering or already
            // leaving does nothing.
            if (m_status != PanelStatus.ALREADY_ENTER_SCREEN)
                return;

            // Activated so the reverse tweens can run; CheckFinal hides the panel once they end.
            this.gameObject.SetActive(true);
            m_status = PanelStatus.LEAVEING_SCREEN;

            m_moveFinal = true;
            m_alphaFinal = true;
            m_scaleFinal = true;

            if (m_tweenScale != null)
            {
                // Reversing runs each tween back to its from value, for example back to the offset
                // position. Its finish callback then reports through Call*Tween as on entry.
                m_tweenScale.PlayReverse();
                m_scaleFinal = false;
            }

            if (m_tweenPosition != null)
            {
                m_tweenPosition.PlayReverse();
                m_moveFinal = false;
            }

            if (m_tweenAlpha != null)
            {
                m_tweenAlpha.PlayReverse();
                m_alphaFinal = false;
            }

            CheckFinal();
        }

        /// <summary>
        /// Builds a new curve on each call and stores it in m_scaleCurve before returning it.
        /// </summary>
        protected virtual AnimationCurve getScaleCurve() {

            return m_scaleCurve = new AnimationCurve(new UnityEngine.Keyframe(0.000f, 0.000f), new UnityEngine.Keyframe(0.433f, 1.060f), new UnityEngine.Keyframe(0.587f, 0.973f), new UnityEngine.Keyframe(0.732f, 1.014f), new UnityEngine.Keyframe(0.880f, 1.001f), new UnityEngine.Keyframe(1.000f, 1.000f));
        }

        protected virtual AnimationCurve getAlphaCurve() {

            // A straight ramp from 0 to 1.
            return m_scaleCurve = new AnimationCurve(new UnityEngine.Keyframe(0.000f, 0.000f), new UnityEngine.Keyframe(1.000f, 1.000f));
        }

        /// <summary>
        /// Reached by name from the position tween's finish event, in both directions.
        /// </summary>
        protected virtual void CallMoveTween(TweenPosition tweenPosition)
        {
            m_moveFinal = true;
            CheckFinal();
        }

        protected virtual void CallScaleTween(TweenScale tweenScale)
        {
            m_scaleFinal = true;
            CheckFinal();
        }

        protected virtual void CallAlphaTween(TweenAlpha tweenAlpha)
        {
            m_alphaFinal = true;
            CheckFinal();
        }

        /// <summary>
        /// 直接显示 面板
        /// </summary>
        public virtual void OpenPanel()
        {
            // Shows the panel without tweens or a status change, so events still depend on the
            // current status.
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// 直接隐藏 面板
        /// </summary>
        public virtual void HidePanel()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs after each tween finishes and at the end of EnterScene and LeaveScene; only when
        /// the last one is done does the status settle, and a leaving panel is then hidden.
        /// </summary>
        void CheckFinal()
        {
            // Nothing happens until all three channels have finished. The last callback to arrive
            // performs the transition.
            if (m_moveFinal && m_scaleFinal && m_alphaFinal)
            {
                if (m_status == PanelStatus.ENTERING_SCREEN)
                    m_status = PanelStatus.ALREADY_ENTER_SCREEN;

                if (m_status == PanelStatus.LEAVEING_SCREEN)
                {
                    m_status = PanelStatus.ALREADY_LEAVE_SCREEN;
                    this.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Assigns rather than adds, so any handlers already on this object's listener are
        /// replaced. Every event is then routed through the status-gated Event* methods.
        /// </summary>
        public void AddClick(GameObject gameObject)
        {
        	var event_listener = UIEventListener.Get(gameObject);
            event_listener.onClick = EventClick;
            event_listener.onHover = EventHover;
            event_listener.onPress = EventPress;
            event_listener.onDrag = EventDrag;
            event_listener.onDrop = EventDrop;
        }
        /// <summary>
        /// A collider already in the list keeps its first timer, and the new request is ignored.
        /// Otherwise the collider is disabled now. For example, with time 0.5 at 60 frames per
        /// second, it comes back after about 30 OnUpdateLianDian calls.
        /// </summary>
        public void AddLianDianListener(BoxCollider box, float time = 0.5f, Action action = null) {
            for (int i = 0; i < listLianDian.Count; i++) {
                if (listLianDian[i].boxCollider == box)
                    return;
            }
            LianDianInfo info = new LianDianInfo { boxCollider = box, action = action,time = time };
            box.enabled = false;
            listLianDian.Add(info);
        }
        protected void EventClick(GameObject go)
        {
            // Input that arrives while the panel is entering, leaving or gone is dropped. When it
            // passes, the virtual override runs before the registered delegate.
            if (m_status != PanelStatus.ALREADY_ENTER_SCREEN)
                return;

            OnClick(go);

            if (m_mouseClickCallBack != null)
                m_mouseClickCallBack(go);
        }

        protected void EventHover(GameObject go, bool state)
        {
            if (m_status != PanelStatus.ALREADY_ENTER_SCREEN)
                return;

            OnHover(go, state);

            if (m_mouseHoverCallBack != null)
                m_mouseHoverCallBack(go, state);
        }

        protected void EventPress(GameObject go, bool state)
        {
            if (m_status != PanelStatus.ALREADY_ENTER_SCREEN)
                return;

            OnPress(go, state);

            if (m_mousePressCallBack != null)
                m_mousePressCallBack(go, state);
        }

        protected void EventDrag(GameObject go, Vector2 delta)
        {
            if (m_status != PanelStatus.ALREADY_ENTER_SCREEN)
                return;

            OnDrag(go, delta);

            if (m_mouseDragCallBack != null)
                m_mouseDragCallBack(go, delta);
        }

        protected void EventDrop(GameObject go, GameObject draggedObject)
        {
            if (m_status != PanelStatus.ALREADY_ENTER_SCREEN)
                return;

            OnDrop(go, draggedObject);

            if (m_mouseDropCallBack != null)
                m_mouseDropCallBack(go, draggedObject);

        }

        protected virtual void OnEnable()
        {
            // Reports to BY_PanelManager on every activation. Check receives true here and false
            // from RefreshElementDepth.
            BY_PanelManager.Check(this.transform, true);
        }

        protected virtual void OnDisable()
        {
            // Every deactivation, including the one in CheckFinal, reports to
            // BY_PanelManager.Close.
            BY_PanelManager.Close(this.transform);
        }

        public void RefreshElementDepth()
        {
            BY_PanelManager.Check(this.transform, false);
        }

        public void SetActive(bool activeEnable)
        {
            // Does nothing on an unparented object. In GetInstance, HandleInitBase runs before
            // SetParent, so a fresh instance keeps the prefab's active state through InitBase.
            if (this.transform.parent != null)
                this.gameObject.SetActive(activeEnable);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Applies the layer to the whole hierarchy by depth-first recursion.
        /// </summary>
        protected static void SetLayer(Transform tr, int layer)
        {
            tr.gameObject.layer = layer;

            if (tr.childCount > 0)
                foreach (Transform child in tr)
                    SetLayer(child, layer);
        }

        protected static void SetParent<T>(T instance, BY_SingletonPanelInfo panelInfo) where T : BY_BasePanelNew
        {
            // Acts only once. Later calls leave an already parented panel alone.
            if (instance.transform.parent == null)
            {
                // Looks the anchor up by object name. If no such object exists, the panel stays
                // unparented and a later GetInstance call tries again.
                GameObject goTemp = GameObject.Find(panelInfo.m_anchor);

                if (goTemp != null)
                {
                    // Assigning transform.parent keeps the world pose, so the local values are
                    // saved here and restored after reparenting, which keeps the prefab's local
                    // layout under the anchor.
                    Vector3 posTemp = instance.transform.localPosition;
                    Quaternion quaTemp = instance.transform.localRotation;
                    Vector3 sclTemp = instance.transform.localScale;

                    SetLayer(instance.transform, goTemp.gameObject.layer);

                    instance.transform.parent = goTemp.transform;
                    instance.gameObject.SetActive(false);

                    instance.transform.localPosition = posTemp;
                    instance.transform.localRotation = quaTemp;
                    instance.transform.localScale = sclTemp;
                }
            }
        }

        protected static void HandleInitBase<T>(T instance) where T : BY_BasePanelNew
        {
            instance.SetActive(true);

            instance.InitBase();
            instance.SetActive(false);
        }

        #endregion

        /// <summary>
        /// Needs a per-frame call from a subclass; without it, disabled colliders never come back.
        /// Expired entries are collected first and removed after the loop so the indices stay valid
        /// while iterating.
        /// </summary>
        protected void OnUpdateLianDian() {
            if (listLianDian.Count > 0) {
                listTem.Clear();
                for (int i = 0; i < listLianDian.Count; i++) {
                    LianDianInfo info = listLianDian[i];
                    info.time -= Time.deltaTime;
                    if (info.time <= 0) {
                        info.boxCollider.enabled = true;
                        info.action?.Invoke();
                        listTem.Add(info);
                    }
                }
                for (int i = 0; i < listTem.Count; i++) {
                    listLianDian.Remove(listTem[i]);
                }
            }
        }
        /// <summary>
        /// Scratch list reused by OnUpdateLianDian to avoid allocating each frame.
        /// </summary>
        private List<LianDianInfo> listTem = new List<LianDianInfo>();

        #region Enum
        public enum PanelStatus
        {
            ENTERING_SCREEN,
            ALREADY_ENTER_SCREEN,

            LEAVEING_SCREEN,
            ALREADY_LEAVE_SCREEN
        }
        #endregion
    }


    /// <summary>
    /// Holds the name of the anchor object passed to GameObject.Find and the path passed to
    /// Resources.Load.
    /// </summary>
    public class BY_SingletonPanelInfo
    {
        public string m_anchor;
        public string m_path;

        public BY_SingletonPanelInfo(string anchor, string path)
        {
            m_anchor = anchor;
            m_path = path;
        }
    }

    /// <summary>
    /// 单件面板基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BY_SingletonPanel<T> : BY_BasePanelNew where T : BY_BasePanelNew
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each T keeps its own
        /// instance and info.
        /// </summary>
        protected static T s_ist = null;
        protected static BY_SingletonPanelInfo s_panelInfo = null;

        public static T GetInstance()
        {
            if (s_ist == null)
            {
                // 先调用初始化方法 InitPanelInfo 初始化 s_panelInfo
                MethodInfo mi = typeof(T).GetMethod("InitPanelInfo", BindingFlags.Public | BindingFlags.Static);
                mi.Invoke(null, null);

                // 产生新的物体叫 s_panelInfo.m_path
                GameObject goPrefab = Resources.Load<GameObject>(s_panelInfo.m_path);

                GameObject goTemp = UnityEngine.Object.Instantiate(goPrefab);
                // Names the clone after the last path segment, for example "UI/Panels/ShopPanel"
                // gives "ShopPanel".
                goTemp.name = s_panelInfo.m_path.Substring(s_panelInfo.m_path.LastIndexOf('/') + 1);

                // Uses the component already on the prefab if there is one, and adds a new one
                // otherwise.
                s_ist = goTemp.GetComponent<T>();

                if (s_ist == null)
                    s_ist = goTemp.AddComponent<T>();

                // 执行 **T **类的 InitBase 方法来进行初始化
                HandleInitBase<T>(s_ist);
            }

            // Runs on every call, so a panel created before its anchor existed is parented once
            // the anchor appears.
            SetParent<T>(s_ist, s_panelInfo);

            return s_ist;
        }

        public static bool CheckHaveInstance()
        {
            return s_ist != null;
        }

        public static bool CheckIsActive()
        {
            // Unity's overloaded null check also catches an instance whose object was destroyed.
            return s_ist != null && s_ist.gameObject != null && s_ist.gameObject.activeSelf;
        }

        /// <summary>
        /// 销毁实例
        /// </summary>
        public static void ReleaseInstance()
        {
            if (s_ist == null)
                return;

            // Destroy takes effect at the end of the frame, while s_ist is cleared at once, so the
            // next GetInstance builds a fresh instance.
            UnityEngine.MonoBehaviour.Destroy(s_ist.gameObject);
            s_ist = null;
        }
    }
}
