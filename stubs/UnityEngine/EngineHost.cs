// Stand-in for the engine's player loop and scene loading (engine not available here): the hooks that the host
// and the tests drive (Step, Run, Reset, RegisterScene, PressKey, Log, OnFrame) and the bookkeeping behind
// GameObject, MonoBehaviour, coroutines, Invoke and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs the simulated player loop. One Step is one frame of FrameTime simulated seconds:
    /// pending scene loads, Start, FixedUpdate, Update, Invokes, coroutines, OnFrame, LateUpdate,
    /// end-of-frame coroutines, destroys.
    /// </summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        private const double Epsilon = 1e-4;

        /// <summary>Invoked once per frame after Update (DOTween ticks here).</summary>
        public static event Action OnFrame;

        /// <summary>Every Debug.Log/LogWarning/LogError/LogException message, appended; the host drains it.</summary>
        public static readonly List<string> Log = new List<string>();

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Invocation> s_Invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static readonly List<string> s_Loaded = new List<string>();
        private static readonly List<KeyValuePair<string, LoadSceneMode>> s_PendingLoads = new List<KeyValuePair<string, LoadSceneMode>>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static string s_BuildingScene;
        private static string s_ActiveScene;
        private static HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        private sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
        }

        // ---- hooks for the host and the tests ----

        /// <summary>
        /// One frame, run with the player loop as the current task scheduler, so a task continuation
        /// (ContinueWith) made during the frame comes back on the player loop as on Unity's main thread.
        /// </summary>
        public static void Step() => ServiceStandIns.PlayerLoopTasks.Run(Frame);

        private static void Frame()
        {
            Time.Advance();
            s_Keys = s_Pressed;
            s_Pressed = new HashSet<KeyCode>();

            RunPendingLoads();
            RunStarts();
            if (Time.timeScale > 0f)
            {
                // FixedUpdate runs exactly once per frame whenever timeScale is above zero. Unity
                // instead runs it zero or more times per frame, once per fixedDeltaTime of scaled
                // time. So at timeScale 0.5, or with a fixed step shorter than FrameTime, the
                // count per frame differs from Unity.
                RunMessage("FixedUpdate");
            }
            RunMessage("Update");
            RunInvokes();
            RunCoroutines(false);
            try
            {
                OnFrame?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            RunMessage("LateUpdate");
            RunCoroutines(true);
            RunDestroys();

            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>Steps until that much unscaled simulated time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - Epsilon);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Destroys every object, unloads the scenes and clears time, keys, Invokes, coroutines, queued service callbacks and the log.</summary>
        public static void Reset()
        {
            s_PendingLoads.Clear();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null)
                {
                    go.DestroyNow();
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Loaded.Clear();
            s_ActiveScene = null;
            s_BuildingScene = null;
            s_Pressed.Clear();
            s_Keys.Clear();
            Time.ResetClock();
            PlayerPrefs.Forget();
            ServiceStandIns.PlayerLoopTasks.Clear();
            Log.Clear();
        }

        /// <summary>Registers the builder of a scene; LoadScene of that name runs it.</summary>
        public static void RegisterScene(string name, Action build) => s_Builders[name] = build;
        internal static bool HasScene(string name) => name != null && s_Builders.ContainsKey(name);

        /// <summary>Live (not destroyed) objects in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            for (int i = 0; i < s_Objects.Count; i++)
            {
                if (!s_Objects[i].m_Destroyed)
                {
                    yield return s_Objects[i];
                }
            }
        }

        public static IReadOnlyList<string> LoadedScenes => s_Loaded;

        /// <summary>Input.GetKeyDown/GetKey answer true for this key during the next frame only.</summary>
        public static void PressKey(KeyCode key) => s_Pressed.Add(key);

        // ---- scenes ----

        internal static string SceneForNewObjects => s_BuildingScene ?? s_ActiveScene ?? "";

        internal static void RequestLoad(string name, LoadSceneMode mode)
        {
            if (!s_Builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded");
                return;
            }
            s_PendingLoads.Add(new KeyValuePair<string, LoadSceneMode>(name, mode));
        }

        private static void RunPendingLoads()
        {
            var loads = s_PendingLoads.ToArray();
            s_PendingLoads.Clear();
            foreach (var load in loads)
            {
                if (load.Value == LoadSceneMode.Single)
                {
                    foreach (GameObject go in s_Objects.ToArray())
                    {
                        if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_SceneName != DontDestroyScene)
                        {
                            go.DestroyNow();
                        }
                    }
                    s_Loaded.Clear();
                    Time.LevelLoaded();
                }
                s_Loaded.Add(load.Key);
                if (load.Value == LoadSceneMode.Single || s_ActiveScene == null)
                {
                    s_ActiveScene = load.Key;
                }
                string previous = s_BuildingScene;
                s_BuildingScene = load.Key;
                try
                {
                    s_Builders[load.Key]();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    s_BuildingScene = previous;
                }
                SceneManager.RaiseSceneLoaded(new Scene(load.Key), load.Value);
            }
        }

        internal static void Unload(string name)
        {
            if (!s_Loaded.Remove(name))
            {
                return;
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_SceneName == name)
                {
                    Object.Destroy(go);
                }
            }
            if (s_ActiveScene == name)
            {
                s_ActiveScene = s_Loaded.Count > 0 ? s_Loaded[0] : null;
            }
        }

        // ---- objects and messages ----

        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static void Register(MonoBehaviour mb) => s_Behaviours.Add(mb);

        /// <summary>A parameterless instance method by name, public or private, in the type or its script bases (cached).</summary>
        private static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            return s_Methods[(type, name)] = found;
        }

        /// <summary>Sends a message (a method by name) to the behaviour, if its type has it.</summary>
        private static object Call(MonoBehaviour mb, string message) => Call(mb, FindMethod(mb.GetType(), message));

        private static object Call(MonoBehaviour mb, MethodInfo method)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                // This method calls Awake without checking activeInHierarchy, and only the
                // OnEnable step below checks it. Unity holds Awake back until the object is first
                // active in the hierarchy.
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_Running && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                Enable(mb);
            }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (!mb.m_Running)
            {
                mb.m_Running = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (mb.m_Running)
            {
                mb.m_Running = false;
                Call(mb, "OnDisable");
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable down the tree when its active-in-hierarchy state changed.</summary>
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                Activate(go);
            }
            else if (wasActive && !now)
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy)
                {
                    AwakeAndEnable(mb);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    StopCoroutines(mb, null, null);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        /// <summary>OnDestroy (if it ever woke), and its coroutines and Invokes end.</summary>
        internal static void Destroyed(MonoBehaviour mb)
        {
            if (mb.m_Destroyed)
            {
                return;
            }
            StopCoroutines(mb, null, null);
            CancelInvoke(mb, null);
            if (mb.m_Awoken)
            {
                Call(mb, "OnDestroy");
            }
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                for (int i = 0; i < s_Behaviours.Count; i++)
                {
                    MonoBehaviour mb = s_Behaviours[i];
                    if (mb.m_Running && !mb.m_Started && !mb.m_Destroyed)
                    {
                        mb.m_Started = true;
                        any = true;
                        if (Call(mb, "Start") is IEnumerator routine && mb.isActiveAndEnabled)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
            }
        }

        private static void RunMessage(string message)
        {
            int count = s_Behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                if (mb.m_Running && mb.m_Started && !mb.m_Destroyed)
                {
                    Call(mb, message);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
        {
            s_Invokes.Add(new Invocation { Owner = mb, Method = method, Due = Time.s_Time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(i => i.Owner == (object)mb && (method == null || i.Method == method));
        }

        private static void RunInvokes()
        {
            var due = s_Invokes.FindAll(i => Time.s_Time >= i.Due - Epsilon);
            s_Invokes.RemoveAll(due.Contains);
            foreach (Invocation inv in due)
            {
                if (inv.Owner.m_Destroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(inv.Owner.GetType(), inv.Method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
                }
                Call(inv.Owner, m);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            co.m_Stack.Add(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Coroutine which, IEnumerator routine)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == (object)owner && (which == null || co == which) && (routine == null || co.m_Routine == routine))
                {
                    co.m_Done = true;
                }
            }
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator e = co.m_Stack[co.m_Stack.Count - 1];
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.RemoveAt(co.m_Stack.Count - 1);
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                switch (e.Current)
                {
                    case WaitForSeconds w:
                        co.m_Wait = Coroutine.WaitKind.ScaledTime;
                        co.m_Until = Time.s_Time + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_Wait = Coroutine.WaitKind.EndOfFrame;
                        return;
                    case Coroutine other:
                        if (other.m_Done)
                        {
                            continue;
                        }
                        co.m_Wait = Coroutine.WaitKind.Coroutine;
                        co.m_WaitFor = other;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Add(nested);
                        continue;
                    // Any yielded value not matched above resumes on the next frame, whatever it
                    // is. Unity gives some yield instructions their own waits; for example,
                    // WaitForFixedUpdate resumes after the next FixedUpdate.
                    default: // null and anything else: the next frame
                        co.m_Wait = Coroutine.WaitKind.NextFrame;
                        co.m_Until = Time.frameCount + 1;
                        return;
                }
            }
        }

        /// <summary>A coroutine ran to its end: those waiting for it go on at once.</summary>
        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            foreach (Coroutine waiter in s_Coroutines.ToArray())
            {
                if (!waiter.m_Done && waiter.m_Wait == Coroutine.WaitKind.Coroutine && waiter.m_WaitFor == co)
                {
                    waiter.m_WaitFor = null;
                    Advance(waiter);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            int count = s_Coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine co = s_Coroutines[i];
                if (co.m_Done)
                {
                    continue;
                }
                if (!Object.IsAlive(co.m_Owner))
                {
                    co.m_Done = true;
                    continue;
                }
                bool ready = co.m_Wait switch
                {
                    Coroutine.WaitKind.EndOfFrame => endOfFrame,
                    Coroutine.WaitKind.NextFrame => !endOfFrame && Time.frameCount >= co.m_Until,
                    Coroutine.WaitKind.ScaledTime => !endOfFrame && Time.s_Time >= co.m_Until - Epsilon,
                    _ => false,
                };
                if (ready)
                {
                    Advance(co);
                }
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, delay)));
        }

        private static void RunDestroys()
        {
            var due = s_Destroys.FindAll(d => Time.s_Time >= d.Value - Epsilon);
            s_Destroys.RemoveAll(d => Time.s_Time >= d.Value - Epsilon);
            foreach (var d in due)
            {
                Object.DestroyImmediate(d.Key);
            }
        }
    }
}
