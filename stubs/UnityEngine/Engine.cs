// Stand-in for the Unity engine's player loop: the scene's objects, Unity's message order
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), Invoke, coroutines,
// deferred Destroy and scene loading. The player and the tests drive it with Tick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        private static readonly List<GameObject> s_roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        private static string s_pendingScene;
        private static bool s_firstSceneLoaded;

        /// <summary>Exceptions thrown by game code during messages, coroutines and invokes (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Set by Application.Quit; the player's loop ends.</summary>
        public static bool QuitRequested { get; set; }

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static string ActiveSceneName { get; private set; } = "";

        /// <summary>Folder holding Resources/ and Scenes/: the build output.</summary>
        public static string BasePath { get; set; } = AppContext.BaseDirectory;

        /// <summary>Destroys every object and forgets all state: a fresh player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_roots.ToArray()) DestroyNow(go);
            s_roots.Clear();
            s_behaviours.Clear();
            s_invokes.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_pendingScene = null;
            Exceptions.Clear();
            QuitRequested = false;
            ActiveSceneName = "";
            Input.Clear();
        }

        // ---------------------------------------------------------------- frame loop

        public static void Tick(float dt)
        {
            frameCount++;
            deltaTime = dt;
            time += dt;
            Input.BeginFrame();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (Runs(mb) && !mb.m_started)
                {
                    mb.m_started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (Runs(mb) && mb.m_started) Call(mb, "Update");
            }
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (Runs(mb) && mb.m_started) Call(mb, "LateUpdate");
            }
            RunCoroutines(true);
            foreach (Object o in s_destroyQueue.ToArray()) DestroyNow(o);
            s_destroyQueue.Clear();
            s_behaviours.RemoveAll(b => b.m_destroyed);
            Input.EndFrame();
            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                LoadScene(scene);
            }
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        // ---------------------------------------------------------------- scenes

        public static void RequestScene(string name) { s_pendingScene = name; }

        /// <summary>Replaces every object not kept by DontDestroyOnLoad with the scene's view and wakes it.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in s_roots.ToArray())
            {
                if (!go.m_keepOnLoad) DestroyNow(go);
            }
            string path = Path.Combine(BasePath, "Scenes", name + ".view");
            if (!File.Exists(path)) throw new FileNotFoundException("No scene view " + path);
            ActiveSceneName = name;
            List<GameObject> created = ViewReader.Read(File.ReadAllText(path), true);
            foreach (GameObject go in created)
            {
                if (go.activeInHierarchy) WakeObject(go);
            }
            if (!s_firstSceneLoaded)
            {
                s_firstSceneLoaded = true;
                RunLoadMethods();
            }
        }

        private static void RunLoadMethods()
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic || asm.GetName().Name.StartsWith("System") || asm.GetName().Name.StartsWith("Microsoft")) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) Guard(() => m.Invoke(null, null));
                    }
                }
            }
        }

        // ---------------------------------------------------------------- object tree

        internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }

        /// <summary>Every object of the scene, parents before children.</summary>
        public static List<GameObject> AllObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in s_roots.ToArray()) AddSubtree(root, list);
            return list;
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(go, list);
            return list;
        }

        private static void AddSubtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.m_transform.m_children.ToArray()) AddSubtree(c.gameObject, list);
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform p = go.transform.m_parent; p != null; p = p.m_parent) path = p.gameObject.name + "/" + path;
            return path;
        }

        /// <summary>GameObject.Find: an active object by name, or by a path that its own path ends with.</summary>
        internal static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string key = rooted ? name.Substring(1) : name;
            foreach (GameObject go in AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                string path = PathOf(go);
                if (key.Contains('/'))
                {
                    if (path == key || (!rooted && path.EndsWith("/" + key))) return go;
                }
                else if (go.name == key) return go;
            }
            return null;
        }

        // ---------------------------------------------------------------- messages

        internal static void ApplyActivation(List<GameObject> subtree, List<bool> before)
        {
            for (int i = 0; i < subtree.Count; i++)
            {
                GameObject go = subtree[i];
                bool now = go.activeInHierarchy;
                if (!before[i] && now) WakeComponents(go);
                else if (before[i] && !now) SleepComponents(go);
            }
        }

        private static void WakeObject(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                if (go.activeInHierarchy) WakeComponents(go);
            }
        }

        private static void WakeComponents(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
            }
        }

        private static void SleepComponents(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                StopAllCoroutines(mb);
                if (mb.m_enabledCalled)
                {
                    mb.m_enabledCalled = false;
                    Call(mb, "OnDisable");
                }
            }
        }

        /// <summary>Awake once, then OnEnable when the behaviour is enabled and still active.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!s_behaviours.Contains(mb)) s_behaviours.Add(mb);
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.m_enabledCalled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_enabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else if (mb.m_enabledCalled)
            {
                mb.m_enabledCalled = false;
                Call(mb, "OnDisable");
            }
        }

        private static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            string key = type.FullName + ":" + name + ":" + (argType == null ? "" : argType.FullName);
            lock (s_methods)
            {
                if (s_methods.TryGetValue(key, out MethodInfo cached)) return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType)))
                    {
                        found = m;
                        break;
                    }
                }
            }
            lock (s_methods) { s_methods[key] = found; }
            return found;
        }

        private static void Call(MonoBehaviour mb, string name) { CallMessage(mb, name, null); }

        /// <summary>Calls a message method by name; with an argument a one-parameter method takes it.</summary>
        internal static void CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, arg?.GetType());
            if (m == null) return;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            Guard(() => m.Invoke(mb, args));
        }

        /// <summary>Runs game code; an exception is logged and kept, as Unity logs it and goes on.</summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Exceptions.Add(e);
                Debug.LogException(e);
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void QueueDestroy(Object obj)
        {
            if (!Object.IsNull(obj) && !s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                List<GameObject> subtree = Subtree(go);
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.m_components.ToArray()) DestroyComponent(c);
                }
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                s_roots.Remove(go);
                foreach (GameObject g in subtree) g.m_destroyed = true;
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform here destroys its whole GameObject, unlike Unity, which
                // refuses to destroy a Transform component and logs an error instead.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                s_invokes.RemoveAll(e => e.owner == mb);
                if (mb.m_enabledCalled)
                {
                    mb.m_enabledCalled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.m_awoken) Call(mb, "OnDestroy");
            }
            c.m_destroyed = true;
        }

        // ---------------------------------------------------------------- Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, method = method, time = time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(e => e.owner == owner && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Exists(e => e.owner == owner && e.method == method);
        }

        private static void RunInvokes()
        {
            List<InvokeEntry> due = s_invokes.Where(e => e.time <= time).OrderBy(e => e.time).ToList();
            foreach (InvokeEntry e in due)
            {
                if (!s_invokes.Contains(e)) continue;
                if (e.owner.m_destroyed)
                {
                    s_invokes.Remove(e);
                    continue;
                }
                if (e.repeat < 0) s_invokes.Remove(e);
                else e.time += Math.Max(e.repeat, 0.0001f);
                Call(e.owner, e.method);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            c.done = true;
            s_coroutines.Remove(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.owner == owner && c.routine == routine) StopCoroutine(c);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.owner == owner) StopCoroutine(c);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.m_destroyed)
                {
                    StopCoroutine(c);
                    continue;
                }
                if (Ready(c, endOfFrame)) Advance(c);
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds s) return time >= c.resumeTime;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            return frameCount > c.yieldFrame;
        }

        /// <summary>Runs the coroutine until it yields something to wait for; a yielded IEnumerator runs nested first.</summary>
        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    c.done = true;
                    s_coroutines.Remove(c);
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool moved = false, threw = true;
                Guard(() => { moved = top.MoveNext(); threw = false; });
                if (threw) StopCoroutine(c);
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFor = y;
                c.yieldFrame = frameCount;
                if (y is WaitForSeconds s) c.resumeTime = time + s.seconds;
                return;
            }
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Transform parent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneTree(go, parent);
            if (original is Component comp)
            {
                GameObject copy = CloneTree(comp.gameObject, parent);
                int index = comp.gameObject.m_components.IndexOf(comp);
                return copy.m_components[index];
            }
            // Any other Object is copied shallowly with MemberwiseClone, so its reference fields
            // such as lists stay shared with the original, unlike Unity's Instantiate, which
            // builds a serialised copy.
            MethodInfo mc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return (Object)mc.Invoke(original, null);
        }

        private static GameObject CloneTree(GameObject src, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject dst = CopyObject(src, map);
            dst.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            }
            List<GameObject> subtree = Subtree(dst);
            foreach (GameObject g in subtree) g.m_inScene = parent == null || parent.gameObject.m_inScene;
            if (parent != null)
            {
                dst.transform.m_parent = parent;
                parent.m_children.Add(dst.transform);
            }
            else AddRoot(dst);
            foreach (GameObject g in subtree)
            {
                if (g.activeInHierarchy) WakeComponents(g);
            }
            return dst;
        }

        private static GameObject CopyObject(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, false);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.m_activeSelf = src.m_activeSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = dst;
                dst.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_children)
            {
                GameObject childCopy = CopyObject(child.gameObject, map);
                childCopy.transform.m_parent = dst.transform;
                dst.transform.m_children.Add(childCopy.transform);
            }
            return dst;
        }

        /// <summary>Copies what Unity serialises: public and [SerializeField] fields of plain types, object references remapped into the copy.</summary>
        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = f.GetValue(src);
                    if (TryCopyValue(f.FieldType, value, map, out object copied)) f.SetValue(dst, copied);
                }
            }
        }

        private static bool TryCopyValue(Type type, object value, Dictionary<Object, Object> map, out object copied)
        {
            copied = value;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || (type.IsValueType && !type.IsGenericType)) return true;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value != null && map.TryGetValue((Object)value, out Object mapped)) copied = mapped;
                return true;
            }
            Type element = type.IsArray ? type.GetElementType() : (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null);
            // A field of any other reference type, such as a [Serializable] class, is left at the
            // value the new component's constructor gave it, unlike Unity, which copies such
            // serialised classes by value.
            if (element == null || value == null) return false;
            IList source = (IList)value;
            IList list = type.IsArray ? Array.CreateInstance(element, source.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < source.Count; i++)
            {
                if (!TryCopyValue(element, source[i], map, out object item)) return false;
                if (type.IsArray) list[i] = item; else list.Add(item);
            }
            copied = list;
            return true;
        }
    }
}
