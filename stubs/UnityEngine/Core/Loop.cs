// Stand-in for the Unity player loop (Unity engine): Awake/OnEnable/Start, FixedUpdate every 0.02 s of game time, Update,
// coroutines, LateUpdate, end-of-frame destroys and scene loads. Time runs on the loop's own clock (1/60 s a frame).
// An exception thrown by a message or a coroutine is logged and the loop goes on, as in Unity. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;
        // The host builds a scene's objects by name (returns false for an unknown scene) and tells its build index.
        public static Func<string, bool> SceneBuilder;
        public static Func<string, int> SceneIndex = name => 0;
        public static string CurrentScene = "";
        public static bool QuitRequested;

        internal static int buildDepth;
        internal static bool building { get { return buildDepth > 0; } }
        internal static bool buildingAsset;
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<Component> all = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static string pendingScene;
        static float fixedClock;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            foreach (var go in live.ToList()) go.destroyed = true;
            foreach (var c in all) c.destroyed = true;
            live.Clear(); all.Clear(); coroutines.Clear(); timedDestroys.Clear(); pendingDestroys.Clear();
            pendingScene = null; CurrentScene = ""; QuitRequested = false; fixedClock = 0; buildDepth = 0;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Resources.Reset(); Physics.Reset();
        }

        internal static IEnumerable<GameObject> LiveObjects() { return live.Where(g => !g.destroyed).ToList(); }
        internal static void Register(GameObject go) { live.Add(go); all.Add(go.transform); }
        internal static void RegisterComponent(Component c) { all.Add(c); }

        // ---- building: objects made inside a build get Awake/OnEnable once the whole build is done ----
        public static T Build<T>(Func<T> make, Func<T, IEnumerable<GameObject>> madeObjects)
        {
            buildDepth++;
            T result;
            try { result = make(); }
            finally { buildDepth--; }
            if (!building) foreach (var go in madeObjects(result).ToList()) if (go.activeInHierarchy) Activate(go);
            return result;
        }

        // ---- messages ----
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[(type, name)] = m;
            return m;
        }

        // Calls a message on a component; returns whether it has one. Exceptions are logged, as Unity does.
        public static bool Invoke(Component c, string name, object arg = null, bool withArg = false)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { ConvertArg(arg, ps[0].ParameterType) };
            try
            {
                var result = m.Invoke(c, args);
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return true;
        }
        static object ConvertArg(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg;
            if (type.IsEnum) return Enum.ToObject(type, arg);
            if (arg is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(arg, type);
            return arg;
        }

        internal static void AwakeComponent(Component c)
        {
            if (building || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Invoke(c, "Awake"); }
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.enableSent && IsEnabled(c)) { c.enableSent = true; Invoke(c, "OnEnable"); }
        }
        static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.enabledValue; }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToList()) AwakeComponent(c);
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c.enableSent) { c.enableSent = false; Invoke(c, "OnDisable"); }
            foreach (var co in coroutines) if (co.owner.gameObject == go) co.finished = true;
        }
        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (value) AwakeComponent(b);
            else if (b.enableSent) { b.enableSent = false; Invoke(b, "OnDisable"); }
        }
        // After a re-parenting: objects whose active-in-hierarchy state changed get OnEnable/OnDisable.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || building || go.activeInHierarchy == wasActive) return;
            foreach (var t in go.transform.SelfAndDescendants())
                if (t.gameObject.activeSelf)
                {
                    if (wasActive) Deactivate(t.gameObject); else Activate(t.gameObject);
                }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay <= 0) { if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj); }
            else timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    var g = t.gameObject;
                    foreach (var c in g.components.ToList()) DestroyComponent(c);
                    g.destroyed = true;
                    live.Remove(g);
                }
                go.transform.parentRef?.children.Remove(go.transform);
                go.transform.parentRef = null;
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject in this stub, while Unity
                // refuses to destroy a Transform component and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.enableSent) { c.enableSent = false; Invoke(c, "OnDisable"); }
            if (c.awoken) Invoke(c, "OnDestroy");
            c.destroyed = true;
            all.Remove(c);
            foreach (var co in coroutines) if (co.owner == c) co.finished = true;
        }

        // ---- scenes ----
        public static void LoadScene(string name) { pendingScene = name; }
        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            // Unlike Unity, which leaves the current scene as it is when the requested scene can't
            // be loaded, this stub first destroys every non-persistent root object and sets
            // CurrentScene to the new name, and only then reports the failure.
            foreach (var go in live.Where(g => g.transform.parent == null && !g.persistent && !g.destroyed).ToList()) DestroyNow(go);
            CurrentScene = name;
            if (SceneBuilder == null || !SceneBuilder(name)) Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the host's scene table.");
            int index = SceneIndex(name);
            foreach (var c in all.ToList())
                if (!c.destroyed && c.awoken && c.gameObject.activeInHierarchy && c is MonoBehaviour) Invoke(c, "OnLevelWasLoaded", index, true);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines)
                if (co.owner == owner && (routine == null || co.stack.Contains(routine))) co.finished = true;
        }

        static void Step(Coroutine co)
        {
            co.stepFrame = Time.frameCount;
            co.wait = null;
            while (!co.finished)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.finished = true; return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.finished = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime wr) co.resumeAt = Time.realtimeSinceStartup + wr.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= co.resumeAt;
                case Coroutine other: return other.finished;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case AsyncOperation op: return op.isDone;
                case WaitForEndOfFrame _: case WaitForFixedUpdate _: return false;
                default: return true;
            }
        }

        static void ResumeCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.finished) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.finished = true; continue; }
                if (which(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.finished);
        }

        // ---- the frame ----
        static void ForEach(string message, Func<Component, bool> when)
        {
            foreach (var c in all.ToList())
                if (!c.destroyed && c.gameObject.activeInHierarchy && IsEnabled(c) && when(c)) Invoke(c, message);
        }

        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            ForEach("Start", c => { if (c.started || !c.awoken) return false; c.started = true; return true; });
            while (fixedClock + Time.fixedDeltaTime <= Time.time)
            {
                fixedClock += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                ForEach("FixedUpdate", c => c.started);
                Physics.Simulate(Time.fixedDeltaTime);
                ResumeCoroutines(co => co.wait is WaitForFixedUpdate);
                Time.inFixedStep = false;
            }
            ForEach("Update", c => c.started);
            ResumeCoroutines(co => co.stepFrame != Time.frameCount && Ready(co));
            foreach (var d in timedDestroys.Where(d => d.Key <= Time.time).ToList()) { timedDestroys.Remove(d); ScheduleDestroy(d.Value, 0); }
            ForEach("LateUpdate", c => c.started);
            ResumeCoroutines(co => co.wait is WaitForEndOfFrame);
            foreach (var obj in pendingDestroys.ToList()) DestroyNow(obj);
            pendingDestroys.Clear();
            if (pendingScene != null) LoadSceneNow(pendingScene);
        }

        public static void RunSeconds(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameTime - 0.001f);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int stepFrame;
        internal bool finished;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    /// <summary>
    /// Unity's WaitForSecondsRealtime derives from CustomYieldInstruction and exposes a waitTime
    /// property; here it is a plain YieldInstruction that the loop checks against
    /// realtimeSinceStartup itself.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal int doneFrame;
        public bool allowSceneActivation = true;
        /// <summary>
        /// isDone depends only on the frame count, so a new operation with doneFrame 0 is done at
        /// once, and progress jumps from 0 to 1. allowSceneActivation is never read here, while
        /// Unity holds a load at progress 0.9 for as long as it is false.
        /// </summary>
        public bool isDone { get { return Time.frameCount >= doneFrame; } }
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
