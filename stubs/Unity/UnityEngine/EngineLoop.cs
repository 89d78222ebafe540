// Stand-in for the Unity player loop: the frame clock, script lifecycle, coroutines, Invoke and deferred Destroy.
// The host and the tests drive it with Step/Run; nothing here is Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class Invocation { public MonoBehaviour owner; public string method; public float time; public float rate; }

        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();

        /// <summary>Exceptions that scripts threw; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Clears the scene, the clock and the prefs kept in memory (for tests).</summary>
        public static void Reset()
        {
            foreach (var r in GameObject.roots.ToArray()) r.DestroyNow();
            GameObject.roots.Clear();
            scripts.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); Exceptions.Clear();
            Time.Reset();
            PlayerPrefs.DeleteAll();
            Resources.Reset();
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            // At least one frame always runs, even for zero seconds; otherwise the time is rounded
            // to a whole number of steps.
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.step));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Runs frames until the condition holds or the real time runs out; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float realSeconds)
        {
            var until = DateTime.UtcNow.AddSeconds(realSeconds);
            // The condition is tested before each frame, so one that already holds returns true
            // without running any frame.
            while (!condition())
            {
                if (DateTime.UtcNow > until) return false;
                Step();
                System.Threading.Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, Invoke, then the destroys due.</summary>
        public static void Step()
        {
            Time.Advance();
            foreach (var s in Live())
                if (!s.started) { s.started = true; var r = Call(s, "Start"); if (r is IEnumerator e) StartCoroutine(s, e); }
            // a script woken during Start gets its own Start first, on the next frame
            foreach (var s in Live()) if (s.started) Call(s, "FixedUpdate"); // one fixed step a frame: the frame is the fixed step
            foreach (var s in Live()) if (s.started) Call(s, "Update");
            foreach (var c in coroutines.ToArray()) Resume(c);
            foreach (var s in Live()) if (s.started) Call(s, "LateUpdate");
            foreach (var inv in invokes.ToArray())
            {
                if (inv.time > Time.time || !invokes.Contains(inv)) continue;
                // A repeating call moves on by at least one frame step, so it fires at most once a
                // frame.
                if (inv.rate < 0) invokes.Remove(inv); else inv.time += Math.Max(inv.rate, Time.step);
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.owner.gameObject.activeInHierarchy) Safe(() => Messages.Call(inv.owner, inv.method, null, false, true));
            }
            FlushDestroys();
        }

        internal static void FlushDestroys()
        {
            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); d.Key.DestroyNow(); }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return scripts.Where(s => !s.destroyed && s.awoken && s.enabled && s.gameObject.activeInHierarchy).ToArray();
        }

        static object Call(MonoBehaviour s, string name)
        {
            object result = null;
            Safe(() => result = Messages.Call(s, name, null, false));
            return result;
        }

        internal static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Exceptions.Add(inner);
                // The log shows only the first stack line with a source location outside
                // UnityEngine, not the whole trace Unity would print.
                var at = (inner.StackTrace ?? "").Split('\n').FirstOrDefault(l => l.Contains(" in ") && !l.Contains("UnityEngine.")) ?? "";
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + " " + at.Trim());
            }
        }

        internal static void ScheduleDestroy(Object obj, float time) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, time)); }

        internal static void Added(Component c)
        {
            var s = c as MonoBehaviour;
            if (s == null) return;
            scripts.Add(s);
            if (c.gameObject.activeInHierarchy) Wake(s);
        }

        static bool loading;

        /// <summary>Loads a scene: the objects it makes wake only when all of them are there, as Unity's scene load does.</summary>
        public static void LoadScene(Action build)
        {
            loading = true;
            try { build(); } finally { loading = false; }
            foreach (var s in scripts.ToArray())
                if (!s.awoken && !s.destroyed && s.gameObject.activeInHierarchy) Wake(s);
        }

        static void Wake(MonoBehaviour s)
        {
            if (loading) return;
            if (!s.awoken) { s.awoken = true; Call(s, "Awake"); }
            if (s.enabled && !s.destroyed) Call(s, "OnEnable");
        }

        internal static void Removed(Component c)
        {
            var s = c as MonoBehaviour;
            if (s == null || !scripts.Contains(s)) return;
            if (s.awoken && s.enabled && s.gameObject.activeInHierarchy) Call(s, "OnDisable");
            if (s.awoken) Call(s, "OnDestroy");
            scripts.Remove(s);
            StopCoroutines(s, x => true);
            invokes.RemoveAll(i => i.owner == s);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var s in go.GetComponentsInChildren<MonoBehaviour>(false))
                if (scripts.Contains(s)) Wake(s);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var s in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!scripts.Contains(s)) continue;
                if (s.awoken && s.enabled) Call(s, "OnDisable");
                StopCoroutines(s, x => true);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            var s = b as MonoBehaviour;
            if (s == null || !scripts.Contains(s)) return;
            if (!s.awoken) { Wake(s); return; }
            Call(s, enabled ? "OnEnable" : "OnDisable");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, bool byName = false)
        {
            var c = new Coroutine { owner = owner, routine = routine, method = byName ? MethodOf(routine) : null }; // StopCoroutine(name) stops only those started by name
            c.stack.Push(routine);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static string MethodOf(IEnumerator routine)
        {
            var n = routine.GetType().Name;
            int a = n.IndexOf('<'), b = n.IndexOf('>');
            return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToArray()) { c.done = true; coroutines.Remove(c); }
        }

        static void Resume(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); return; }
            if (c.waiting != null && c.waiting()) return;
            c.waiting = null;
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more = false;
                Safe(() => more = top.MoveNext());
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is WaitForSeconds w) { float until = Time.time + w.seconds; c.waiting = () => Time.time < until; }
                else if (y is Coroutine inner) c.waiting = () => !inner.done;
                else if (y is AsyncOperation op) c.waiting = () => !op.isDone;
                else if (y is CustomYieldInstruction cy) c.waiting = () => cy.keepWaiting;
                else if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                else c.waiting = NextFrame();
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        static Func<bool> NextFrame()
        {
            int frame = Time.frameCount;
            return () => Time.frameCount == frame;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == owner && i.method == method);
        }
    }

    /// <summary>Calls script methods by name, public or private, with none or one argument, as SendMessage does.</summary>
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        static MethodInfo Find(Type type, string name, object value)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var ms = t.GetMethods(Flags | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                var m1 = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && value != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                      ?? ms.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1))
                      ?? ms.FirstOrDefault();
                if (m1 != null) return m1;
            }
            return null;
        }

        internal static object Call(MonoBehaviour s, string name, object value, bool required, bool invoked = false)
        {
            var m = Find(s.GetType(), name, value);
            if (invoked && (m == null || m.GetParameters().Length > 0)) // Invoke calls a method without parameters only
            {
                Debug.LogError("Trying to Invoke method: " + s.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            if (m == null)
            {
                if (required) Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            return InvokeUnwrapped(m, s, m.GetParameters().Length == 0 ? new object[0] : new[] { value });
        }

        static object InvokeUnwrapped(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            // as Unity's SendMessage: also to scripts that are disabled or on inactive objects
            bool any = false;
            foreach (var s in go.GetComponents<MonoBehaviour>())
            {
                var m = Find(s.GetType(), name, value);
                if (m == null) continue;
                any = true;
                EngineLoop.Safe(() => InvokeUnwrapped(m, s, m.GetParameters().Length == 0 ? new object[0] : new[] { value })); // Unity logs it and goes on
            }
            return any;
        }
    }
}
