// Stand-in for Unity's engine: the player loop. The host registers scene builders and runs frames; scripts' messages are
// found by name through reflection, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public static string DataPath = "save";
        public static Action<float> TweenTick;
        public static Action<string> Log = Console.WriteLine;
        public static bool QuitRequested;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string name, double left)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double left)> timedDestroys = new List<(Object, double)>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static int pendingScene = -1;
        static AsyncOperation pendingOp;
        static bool deferActivation;
        static long serials;
        static double fixedAccumulator;

        public static int CurrentScene { get; private set; } = -1;

        // A fresh engine: every object is destroyed (OnDisable, OnDestroy), so scripts leave static events.
        public static void Reset()
        {
            deferActivation = false;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentRef == null) DestroyNow(go);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            timedDestroys.Clear();
            pendingDestroys.Clear();
            scenes.Clear();
            pendingScene = -1;
            pendingOp = null;
            deferActivation = false;
            fixedAccumulator = 0;
            CurrentScene = -1;
            TweenTick = null;
            QuitRequested = false;
            Time.ResetClock();
            Input.EndFrame();
            Physics.Reset();
            PlayerPrefs.Reload();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);

        internal static int SceneIndex(string name)
        {
            foreach (var kv in scenes)
            {
                if (kv.Value.name == name) return kv.Key;
            }
            throw new ArgumentException("Scene '" + name + "' is not registered");
        }

        internal static void RequestScene(int index, AsyncOperation op)
        {
            if (!scenes.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not registered");
            pendingScene = index;
            pendingOp = op;
        }

        public static void LoadSceneNow(int index)
        {
            pendingScene = -1;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentRef == null && !go.keepOnLoad) DestroyNow(go);
            }
            CurrentScene = index;
            deferActivation = true;
            try
            {
                scenes[index].build();
            }
            finally
            {
                deferActivation = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.InScene && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray()) Activate(c);
                }
            }
            Time.timeSinceLevelLoad = 0;
        }

        public static IEnumerable<T> Live<T>() where T : class
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.InScene) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && c is T t) yield return t;
                }
            }
        }

        public static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.InScene) yield return go;
            }
        }

        // A prefab asset: never gets messages, not found by Find or Live, copied by Instantiate.
        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        internal static void Register(GameObject go)
        {
            go.serial = ++serials;
            objects.Add(go);
        }

        internal static void Instantiated(GameObject root)
        {
            foreach (GameObject g in Subtree(root))
            {
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour mb) behaviours.Add(mb);
                }
            }
            if (!deferActivation && root.InScene && root.activeInHierarchy)
            {
                foreach (GameObject g in Subtree(root))
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (Component c in g.components.ToArray()) Activate(c);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (!deferActivation && c.gameObject.InScene && c.gameObject.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabledFlag && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Call(b, "OnDisable");
            }
            if (b is MonoBehaviour mb)
            {
                foreach (Coroutine co in mb.coroutines) co.done = true;
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (deferActivation || !go.InScene) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (GameObject g in Subtree(go))
            {
                if (now && !g.activeInHierarchy) continue;
                if (!now && !g.activeSelfFlag && g != go) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (now) Activate(c); else Deactivate(c);
                }
            }
        }

        static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            void Walk(Transform t)
            {
                list.Add(t.gameObject);
                foreach (Transform ch in t.children.ToArray()) Walk(ch);
            }
            Walk(go.transform);
            return list;
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (deferActivation || b.gameObject == null || !b.gameObject.InScene || !b.gameObject.activeInHierarchy) return;
            if (b.enabledFlag)
            {
                Activate(b);
            }
            else if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            if (t <= 0) pendingDestroys.Add(obj); else timedDestroys.Add((obj, t));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.transform.parentRef != null)
                {
                    go.transform.parentRef.children.Remove(go.transform);
                    go.transform.parentRef = null;
                }
                List<GameObject> all = Subtree(go);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray()) Deactivate(c);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is Behaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component comp && !(obj is Transform))
            {
                Deactivate(comp);
                if (comp is Behaviour b && b.awoken) Call(b, "OnDestroy");
                comp.destroyed = true;
                comp.gameObject?.components.Remove(comp);
            }
            else
            {
                // A Transform lands here and is only marked destroyed, unlike Unity, which refuses
                // to destroy a Transform with an error and leaves it in place.
                obj.destroyed = true;
            }
        }

        static bool Runs(Behaviour b) => !b.destroyed && b.enabledFlag && b.gameObject.InScene && b.gameObject.activeInHierarchy;

        public static void Frame()
        {
            Time.BeginFrame();
            if (pendingScene >= 0 && (pendingOp == null || pendingOp.allowSceneActivation))
            {
                AsyncOperation op = pendingOp;
                LoadSceneNow(pendingScene);
                if (op != null) op.isDone = true;
            }
            StartPass();
            fixedAccumulator += Time.deltaTime;
            // Fixed steps run until the accumulator drains, with no cap, unlike Unity, where
            // Time.maximumDeltaTime limits how much one long frame can catch up.
            while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Pass("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = dt;
            }
            StartPass();
            Pass("Update");
            CoroutinePass();
            InvokePass();
            TweenTick?.Invoke(Time.deltaTime);
            Pass("LateUpdate");
            for (int i = timedDestroys.Count - 1; i >= 0; i--)
            {
                var td = timedDestroys[i];
                td.left -= Time.deltaTime;
                if (td.left <= 1e-6)
                {
                    timedDestroys.RemoveAt(i);
                    pendingDestroys.Add(td.obj);
                }
                else
                {
                    timedDestroys[i] = td;
                }
            }
            while (pendingDestroys.Count > 0)
            {
                Object o = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        static void StartPass()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !mb.awoken || !Runs(mb)) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
            }
        }

        static void Pass(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Runs(mb)) Call(mb, message);
            }
        }

        // OnApplicationFocus and OnApplicationPause, as a phone sends them when the app leaves or comes back.
        public static void SendFocus(bool focus)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!Runs(mb)) continue;
                if (focus)
                {
                    Call(mb, "OnApplicationPause", false);
                    Call(mb, "OnApplicationFocus", true);
                }
                else
                {
                    Call(mb, "OnApplicationFocus", false);
                    Call(mb, "OnApplicationPause", true);
                }
            }
        }

        /// <summary>
        /// A missing receiver is skipped silently and the argument count must match, unlike Unity's
        /// SendMessage, which by default logs an error when nothing receives and also calls a
        /// receiver that takes no parameters.
        /// </summary>
        internal static void Send(GameObject go, string method, object[] args)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, method, args);
            }
        }

        internal static void SendPhysics(GameObject go, string method, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                // Disabled behaviours get nothing here, unlike Unity, which also sends collision
                // and trigger messages to disabled MonoBehaviours.
                if (c is MonoBehaviour mb && Runs(mb)) Call(mb, method, arg);
            }
        }

        static MethodInfo Find(Type type, string name, int argCount)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsAbstract)
                    {
                        m = mi;
                        break;
                    }
                }
                if (m != null) break;
            }
            methodCache[(type, name)] = m;
            return m;
        }


        public static object Call(Component c, string name, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            // An inactive owner still starts and steps the routine here, unlike Unity, which logs
            // an error and starts no coroutine on an inactive GameObject.
            if (routine == null || mb.destroyed) return null;
            Coroutine co = new Coroutine { owner = mb, root = routine };
            co.stack.Push(routine);
            mb.coroutines.RemoveAll(c => c.done);
            mb.coroutines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.waitFor = null;
            co.waitLeft = 0;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                {
                    co.waitLeft = w.seconds;
                    co.waitRealtime = false;
                }
                else if (y is WaitForSecondsRealtime wr)
                {
                    co.waitLeft = wr.seconds;
                    co.waitRealtime = true;
                }
                co.waitFor = y;
                return;
            }
        }

        static void CoroutinePass()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (co.lastFrame == Time.frameCount || !co.owner.gameObject.activeInHierarchy) continue;
                object w = co.waitFor;
                if (w is WaitForSeconds || w is WaitForSecondsRealtime)
                {
                    co.waitLeft -= co.waitRealtime ? Time.unscaledDeltaTime : Time.deltaTime;
                    if (co.waitLeft > 1e-5) continue;
                }
                else if (w is Coroutine other && !other.done) continue;
                else if (w is AsyncOperation op && !op.isDone) continue;
                Step(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time) => invokes.Add((mb, name, time));

        internal static void CancelInvoke(MonoBehaviour mb, string name) =>
            invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));

        static void InvokePass()
        {
            for (int i = 0; i < invokes.Count; i++)
            {
                var inv = invokes[i];
                inv.left -= Time.deltaTime;
                invokes[i] = inv;
            }
            foreach (var inv in invokes.ToArray())
            {
                if (inv.left > 1e-5) continue;
                invokes.Remove(inv);
                if (!inv.mb.destroyed) Call(inv.mb, inv.name);
            }
        }

        public static void Quit()
        {
            // Only the flag for the host is set: unlike Unity, no OnApplicationQuit is sent, and
            // frames go on for as long as the host calls Frame.
            QuitRequested = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitFor;
        internal double waitLeft;
        internal bool waitRealtime;
        internal int lastFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Derived from YieldInstruction here, while Unity's is a CustomYieldInstruction polled through
    /// keepWaiting.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
}
