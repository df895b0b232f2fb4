// Stand-in for Unity (UnityEngine): the player loop. The host calls EngineLoop.Frame() to run one
// frame: scene loads, Start, fixed steps (FixedUpdate, physics), Update, the game clock, coroutines,
// then the frame's destroys. Messages are found by name, any visibility, the most derived one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
        internal static event Action update;
        internal static event Action fixedUpdate;
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Routine { public IEnumerator body; public float wakeTime; public bool done; }

        public static void Frame()
        {
            Time.frameCount++;
            foreach (AsyncOperation op in operations.Where(o => o.frame < Time.frameCount).ToList())
            {
                operations.Remove(op);
                op.Finish();
            }
            RunStarts();
            while ((Time.fixedSteps + 1) * 0.02 <= Time.frameCount / 60.0 + 1e-9)
            {
                Time.fixedSteps++;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                GuardEach(fixedUpdate);
                Physics2D.Step();
                Time.inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            GuardEach(update);
            GameClock.Advance();
            StepRoutines();
            Input.EndFrame();
            foreach (Object o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
        }

        static IEnumerable<MonoBehaviour> Live() =>
            objects.Where(g => g.activeInHierarchy).ToList()
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        internal static void Broadcast(string msg)
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, msg);
            }
        }

        // sends a message to the behaviours of one object, then to its UniRx triggers
        internal static void Send(GameObject go, string msg, object arg)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Call(mb, msg, arg);
            Guard(() => go.Raise(msg, arg));
        }

        internal static void Call(MonoBehaviour mb, string msg, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), msg);
            if (m == null || mb.destroyed) return;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static MethodInfo Find(Type type, string msg)
        {
            if (methods.TryGetValue((type, msg), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == msg && m.GetParameters().Length <= 1);
            }
            return methods[(type, msg)] = found;
        }

        internal static void Guard(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void GuardEach(Action handlers)
        {
            if (handlers == null) return;
            foreach (Action handler in handlers.GetInvocationList()) Guard(handler);
        }

        // Awake the first time, then OnEnable
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now == was || go.destroyed) return;
            foreach (GameObject g in Subtree(go))
            {
                if (g.activeInHierarchy != now) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now) Wake(mb);
                    else if (mb.enabled && mb.awoken) Call(mb, "OnDisable");
                }
                Guard(() => g.Raise(now ? "OnEnable" : "OnDisable", null));
            }
        }

        // the object and its descendants that follow its activity
        static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
            {
                list.AddRange(list[i].transform.children.Select(c => c.gameObject).Where(g => g.activeSelf));
            }
            return list;
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj) toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) go.SetActive(false);
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                Guard(() => go.Raise("OnDestroy", null));
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                go.transform.SetParentRaw(null);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
                assets.Remove(obj as ScriptableObject);
            }
            if (obj is Collider2D col) Physics2D.colliders.Remove(col);
        }

        // scene load: every root object not kept by DontDestroyOnLoad goes
        internal static void UnloadScene()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) DestroyNow(go);
        }

        /// <summary>
        /// A routine belongs to no object: it ends only when its body finishes, throws, or the
        /// returned handle is disposed, unlike Unity, where deactivating or destroying the owner
        /// stops it.
        /// </summary>
        internal static IDisposable StartRoutine(IEnumerator body)
        {
            var r = new Routine { body = body };
            routines.Add(r);
            Step(r);
            return new Stopper(() => r.done = true);
        }

        static void StepRoutines()
        {
            foreach (Routine r in routines.ToList())
            {
                if (!r.done && Time.time + 1e-5f >= r.wakeTime) Step(r);
            }
            routines.RemoveAll(r => r.done);
        }

        static void Step(Routine r)
        {
            try
            {
                // Only WaitForSeconds delays; any other yield, such as an AsyncOperation or a
                // nested IEnumerator, resumes the next frame, whereas Unity waits for those to
                // finish.
                if (!r.body.MoveNext()) r.done = true;
                else if (r.body.Current is WaitForSeconds w) r.wakeTime = Time.time + w.seconds;
            }
            catch (Exception e)
            {
                r.done = true;
                Debug.LogException(e);
            }
        }

        class Stopper : IDisposable
        {
            readonly Action action;
            public Stopper(Action action) { this.action = action; }
            public void Dispose() => action();
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int frame = Time.frameCount;
        internal Action work;
        public bool isDone { get; private set; }
        public event Action<AsyncOperation> completed;

        internal AsyncOperation(Action work)
        {
            this.work = work;
            EngineLoop.operations.Add(this);
        }

        internal void Finish()
        {
            EngineLoop.Guard(work);
            isDone = true;
            EngineLoop.Guard(() => completed?.Invoke(this));
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame counts as exactly 1/60 s, whereas Unity measures real frame time.
        /// </summary>
        internal const float frameDelta = 1f / 60f;
        internal static bool inFixedStep;
        internal static int fixedSteps;
        /// <summary>
        /// This is always the frame's time, even during fixed steps, where Unity returns fixedTime
        /// instead.
        /// </summary>
        public static float time => (float)(frameCount / 60.0);
        public static int frameCount { get; internal set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float fixedDeltaTime => 0.02f;
    }

    // the game clock that UniRx's timers run on: it moves only as frames run
    internal static class GameClock
    {
        internal static readonly Clock scheduler = new Clock();
        internal static void Advance() => scheduler.AdvanceTo(DateTimeOffset.MinValue + TimeSpan.FromTicks(Time.frameCount * TimeSpan.TicksPerSecond / 60));

        internal class Clock : System.Reactive.Concurrency.HistoricalScheduler
        {
            // an exception in a timer's work is logged, as Unity logs it, and the clock goes on
            public override IDisposable ScheduleAbsolute<TState>(TState state, DateTimeOffset dueTime, Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> action) =>
                base.ScheduleAbsolute(state, dueTime, (s, st) =>
                {
                    try
                    {
                        return action(s, st);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        return System.Reactive.Disposables.Disposable.Empty;
                    }
                });
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            EngineLoop.assets.OfType<T>().Concat(EngineLoop.objects.SelectMany(g => g.components).OfType<T>()).ToArray();

        /// <summary>
        /// Nothing is unloaded; the operation just completes at the next frame, whereas Unity frees
        /// assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(null);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920×1080; Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        public static Vector3 mousePosition { get; set; }

        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        /// <summary>
        /// This is the same as GetAxis here; in Unity, GetAxis is smoothed while GetAxisRaw is not.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => down.Contains(name);

        // the host's side: what the player does
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool hold)
        {
            if (hold) held.Add(name);
            else held.Remove(name);
        }
        public static void PressButton(string name) { down.Add(name); }
        internal static void EndFrame() { down.Clear(); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// This is a fixed folder under the user's home; Unity builds it from the project's company
        /// and product settings.
        /// </summary>
        public static string persistentDataPath =>
            System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "DefaultCompany", "Game");

        /// <summary>
        /// This only sends OnApplicationQuit to running behaviours and keeps going; Unity's Quit
        /// ends the player.
        /// </summary>
        public static void Quit() => EngineLoop.Broadcast("OnApplicationQuit");

        internal static void Log(string message, LogType type)
        {
            // Listeners always get an empty stack trace, where Unity passes the real one.
            if (logMessageReceived != null) logMessageReceived(message, "", type);
            else Console.WriteLine(message);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString(), LogType.Log);
        public static void LogError(object message) => Application.Log(message?.ToString(), LogType.Error);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogException(Exception e) => Application.Log(e.ToString(), LogType.Exception);
        /// <summary>
        /// This draws nothing; in Unity it draws a line in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// The scene loads at once, before this returns; Unity's LoadScene finishes in the next
        /// frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Load(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => new AsyncOperation(() => Load(sceneName));

        /// <summary>
        /// Loading only destroys the old scene's roots and renames the active scene; unlike Unity,
        /// no objects of the new scene are created.
        /// </summary>
        static void Load(string sceneName)
        {
            EngineLoop.UnloadScene();
            active.name = sceneName;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
