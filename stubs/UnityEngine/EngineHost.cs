// The engine stand-in's own host class (not Unity's): what only the program that stands in for the
// engine calls. It steps frames as Unity runs them (Start before the first Update, then FixedUpdate,
// Update, coroutines and invokes, LateUpdate, end-of-frame coroutines, destroys and scene loads),
// registers the scenes and prefabs the editor would hold, presses keys, tilts the phone, sets the
// platform, and shows what the ad and billing SDK stand-in was asked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public readonly record struct SdkCall(string method, object[] args);

    public static class EngineHost
    {
        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float rate;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<(UnityEngine.Object obj, float time)> s_Destroys = new List<(UnityEngine.Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_Building;
        static int s_Loading;
        static bool s_EndOfFrame;
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static string s_PendingScene;
        internal static string s_ActiveScene = string.Empty;

        /// <summary>What Application.platform answers; Android switches the SDK calls on.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>What Input.acceleration answers: the phone's tilt, x to the right.</summary>
        public static Vector3 acceleration;
        /// <summary>Every call the game made to the ad and billing SDK, in order.</summary>
        public static readonly List<SdkCall> sdkCalls = new List<SdkCall>();
        public static bool quitRequested;
        /// <summary>Exceptions the scripts threw inside the frame loop; Unity logs them and goes on.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>Registers the builder that a LoadScene of that name runs.</summary>
        public static void AddScene(string name, Action build) { s_Scenes[name] = build; }

        /// <summary>
        /// Builds a prefab: its objects stay out of the scene (no Awake, no Update) until
        /// instantiated. With a path, Resources.Load finds it there.
        /// </summary>
        public static GameObject Prefab(string path, Func<GameObject> build)
        {
            s_Building++;
            try
            {
                GameObject go = build();
                if (path != null)
                {
                    s_Prefabs[path] = go;
                }
                return go;
            }
            finally
            {
                s_Building--;
            }
        }

        /// <summary>The key is down during the next frame only.</summary>
        public static void Press(KeyCode key) { s_KeysDown.Add(key); }

        public static void Step(float deltaTime = 0.02f)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            RunStarts();
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs once per stepped frame, and only while time is not paused.
                // Unity instead runs it zero or more times a frame, on its own fixed timestep.
                Broadcast("FixedUpdate");
            }
            Broadcast("Update");
            RunCoroutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            RunCoroutines(true);
            foreach (var d in s_Destroys.ToArray())
            {
                if (Time.time >= d.time)
                {
                    s_Destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            }
            if (s_PendingScene != null)
            {
                LoadPendingScene();
            }
            s_KeysDown.Clear();
        }

        /// <summary>Steps frames for that many unscaled seconds.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f) { RunUntil(() => false, seconds, deltaTime); }

        /// <summary>Steps frames until done answers true or the unscaled seconds run out.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds, float deltaTime = 0.02f)
        {
            for (float t = 0; t < maxSeconds - deltaTime / 2; t += deltaTime)
            {
                if (done())
                {
                    return true;
                }
                Step(deltaTime);
            }
            return done();
        }

        /// <summary>Forgets every object, scene, prefab, pref, key, SDK call and the clock.</summary>
        public static void Clear()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                go.m_Components.ForEach(c => c.m_Destroyed = true);
            }
            s_Objects.Clear();
            s_Scenes.Clear();
            s_Prefabs.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_KeysDown.Clear();
            s_PendingScene = null;
            s_ActiveScene = string.Empty;
            SceneManager.ClearHandlers();
            PlayerPrefs.DeleteAll();
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            platform = RuntimePlatform.LinuxPlayer;
            acceleration = Vector3.zero;
            sdkCalls.Clear();
            quitRequested = false;
            exceptions.Clear();
        }

        internal static List<GameObject> WorldObjects() { return s_Objects; }

        internal static void Register(GameObject go)
        {
            if (s_Building > 0)
            {
                go.m_Prefab = true;
            }
            else
            {
                s_Objects.Add(go);
            }
        }

        /// <summary>Awake for every behaviour of an active object not yet awoken, depth first.</summary>
        internal static void Awaken(GameObject go)
        {
            if (go.m_Prefab || go.m_Destroyed || s_Loading > 0 || !go.activeInHierarchy)
            {
                return;
            }
            AwakenTree(go);
        }

        static void AwakenTree(GameObject go)
        {
            if (!go.m_ActiveSelf)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour b && !b.m_Awoken && !b.m_Destroyed)
                {
                    b.m_Awoken = true;
                    Call(b, "Awake", null);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                AwakenTree(child.gameObject);
            }
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour b && !b.m_Destroyed && b.enabled && go.activeInHierarchy)
                    {
                        yield return b;
                    }
                }
            }
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in LiveBehaviours())
                {
                    if (b.m_Awoken && !b.m_Started)
                    {
                        b.m_Started = true;
                        any = true;
                        if (Call(b, "Start", null, out object result) && result is IEnumerator routine)
                        {
                            b.StartCoroutine(routine);
                        }
                    }
                }
            }
        }

        static void Broadcast(string method)
        {
            foreach (MonoBehaviour b in LiveBehaviours())
            {
                if (b.m_Started)
                {
                    Call(b, method, null);
                }
            }
        }

        internal static bool Call(MonoBehaviour b, string method, object arg) { return Call(b, method, arg, out _); }

        /// <summary>
        /// Calls a message method by name, with the argument when it takes one. An exception is
        /// logged and kept, as Unity logs it and goes on.
        /// </summary>
        static bool Call(MonoBehaviour b, string method, object arg, out object result)
        {
            result = null;
            Type type = b.GetType();
            if (!s_Methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                {
                    info = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == method && m.GetParameters().Length <= 1);
                }
                s_Methods[(type, method)] = info;
            }
            if (info == null)
            {
                return false;
            }
            ParameterInfo[] ps = info.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                result = info.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                c.m_Done = true;
                s_Coroutines.Remove(c);
                return;
            }
            object wait = c.m_Routine.Current;
            c.m_Wait = wait;
            c.m_ResumeFrame = Time.frameCount + 1;
            if (wait is WaitForSeconds seconds)
            {
                c.m_ResumeTime = Time.time + seconds.m_Seconds;
            }
            else if (wait is WaitForEndOfFrame && !s_EndOfFrame)
            {
                c.m_ResumeFrame = Time.frameCount;
            }
            else if (wait is IEnumerator nested)
            {
                c.m_Wait = StartCoroutine(c.m_Owner, nested);
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.m_Wait is WaitForEndOfFrame)
            {
                return endOfFrame && Time.frameCount >= c.m_ResumeFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (c.m_Wait is Coroutine child)
            {
                return child.m_Done;
            }
            return Time.frameCount >= c.m_ResumeFrame && (!(c.m_Wait is WaitForSeconds) || Time.time >= c.m_ResumeTime);
        }

        /// <summary>A coroutine stops when its object is destroyed or deactivated, as in Unity.</summary>
        static void RunCoroutines(bool endOfFrame)
        {
            s_EndOfFrame = endOfFrame;
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done)
                {
                    continue;
                }
                MonoBehaviour owner = c.m_Owner;
                if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
                {
                    c.m_Done = true;
                    s_Coroutines.Remove(c);
                }
                else if (Ready(c, endOfFrame))
                {
                    Advance(c);
                }
            }
            s_EndOfFrame = false;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            s_Invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && i.method == method);
        }

        /// <summary>Each due invoke fires at most once a frame, on scaled time.</summary>
        static void RunInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(inv) || Time.time < inv.time)
                {
                    continue;
                }
                if (inv.owner.m_Destroyed || inv.rate < 0)
                {
                    s_Invokes.Remove(inv);
                }
                else
                {
                    inv.time += inv.rate;
                }
                if (!inv.owner.m_Destroyed)
                {
                    Call(inv.owner, inv.method, null);
                }
            }
        }

        internal static void QueueDestroy(UnityEngine.Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null))
            {
                s_Destroys.Add((obj, Time.time + delay));
            }
        }

        static void DestroyNow(UnityEngine.Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject ?? (obj as Transform)?.gameObject;
            if (go != null)
            {
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                c.m_GameObject.m_Components.Remove(c);
                Kill(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.m_Components)
            {
                Kill(c);
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour b && b.m_Awoken && !b.m_Destroyed)
            {
                Call(b, "OnDestroy", null);
            }
            c.m_Destroyed = true;
        }

        static void LoadPendingScene()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy)
                {
                    DestroyNow(go);
                }
            }
            s_ActiveScene = name;
            if (s_Scenes.TryGetValue(name, out Action build))
            {
                s_Loading++;
                try
                {
                    build();
                }
                finally
                {
                    s_Loading--;
                }
                foreach (GameObject go in s_Objects.ToArray())
                {
                    if (go.transform.m_Parent == null)
                    {
                        Awaken(go);
                    }
                }
            }
            try
            {
                SceneManager.RaiseLoaded(name);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        /// <summary>
        /// Instantiate: copies the object's hierarchy and each component's serialized fields
        /// (public or [SerializeField], not delegates), pointing references inside the copied
        /// hierarchy at the copies; arrays and lists are copied too.
        /// </summary>
        internal static UnityEngine.Object Clone(UnityEngine.Object original, Transform parent)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<UnityEngine.Object, UnityEngine.Object> map = new Dictionary<UnityEngine.Object, UnityEngine.Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            copy.name = src.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            Awaken(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component sc in src.m_Components)
            {
                if (!(sc is Transform) && !sc.m_Destroyed)
                {
                    Component c = (Component)Activator.CreateInstance(sc.GetType());
                    c.m_GameObject = go;
                    go.m_Components.Add(c);
                    map[sc] = c;
                }
            }
            foreach (Transform child in src.transform.m_Children)
            {
                Transform t = CopyTree(child.gameObject, map).transform;
                t.m_Parent = go.transform;
                go.transform.m_Children.Add(t);
            }
            return go;
        }

        static void CopyFields(Component src, UnityEngine.Object dst, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)
                        || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            if (value is UnityEngine.Object o)
            {
                return map.TryGetValue(o, out UnityEngine.Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
