// Stand-in for the Unity engine (not the engine itself): the player loop that a host runs frame by frame.
// Each frame: pending scene load, Start, Update, coroutines, LateUpdate, end-of-frame coroutines, then Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static string pendingScene;
        internal static int Building;
        internal static Scene ActiveScene = new Scene("Boot");

        /// <summary>Set by Application.Quit; the host stops its loop.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Exceptions thrown by game messages and coroutines; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Where Application.persistentDataPath points; the host may set it.</summary>
        public static string PersistentDataPath;
        /// <summary>What SystemInfo.deviceUniqueIdentifier answers; the host may set it.</summary>
        public static string DeviceId;
        /// <summary>The folder that holds Resources/ and Scenes/ (the built game's folder by default).</summary>
        public static string DataPath = AppContext.BaseDirectory;

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static IEnumerable<GameObject> Roots() { return roots.ToArray(); }
        internal static void Track(Behaviour b) { behaviours.Add(b); }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) kept.Add(go.transform.root.gameObject);
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            var stack = new Stack<Transform>();
            var result = new List<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i].transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t.destroyed) continue;
                result.Add(t.gameObject);
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
            return result;
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var g in Subtree(child.gameObject)) yield return g;
        }

        /// <summary>Awake (once) and OnEnable for every behaviour that has just become active.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (var g in Subtree(go))
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.ComponentList.ToArray())
                    if (c is Behaviour b && !b.destroyed && g.activeInHierarchy) Activate(b);
            }
        }

        internal static void Activate(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var g in Subtree(go))
                foreach (var c in g.ComponentList.ToArray())
                    if (c is Behaviour b) Disable(b);
        }

        /// <summary>
        /// This stub stops the behaviour's coroutines on every disable, including setting enabled
        /// to false. Unity leaves them running when only the script is disabled, and stops them
        /// only when its GameObject is deactivated or the script is destroyed.
        /// </summary>
        internal static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            StopCoroutines(b);
            Call(b, "OnDisable");
        }

        static MethodInfo FindMessage(Type type, string name, int args)
        {
            Dictionary<string, MethodInfo> byName;
            if (!messageCache.TryGetValue(type, out byName)) messageCache[type] = byName = new Dictionary<string, MethodInfo>();
            string key = name + "/" + args;
            MethodInfo m;
            if (byName.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name && candidate.GetParameters().Length == args && !candidate.IsGenericMethodDefinition) { m = candidate; break; }
            byName[key] = m;
            return m;
        }

        static void Call(Behaviour b, string message)
        {
            if (!(b is MonoBehaviour mb)) return;
            CallMessage(mb, message, null, false);
        }

        /// <summary>Calls a message method by name; an exception is logged and the loop goes on, as in the engine.</summary>
        internal static void CallMessage(MonoBehaviour mb, string message, object arg, bool withArg)
        {
            MethodInfo m = FindMessage(mb.GetType(), message, withArg ? 1 : 0);
            if (m == null && !withArg) return;
            if (m == null) { m = FindMessage(mb.GetType(), message, 0); withArg = false; if (m == null) return; }
            try
            {
                object result = m.Invoke(mb, withArg ? new[] { arg } : null);
                if (result is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
        }

        internal static void LogException(Exception ex)
        {
            Exceptions.Add(ex);
            Console.Error.WriteLine("[Exception] " + ex);
        }

        /// <summary>Delivers OnApplicationPause(paused) to every active behaviour, as the engine does when the app leaves or returns to the foreground.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var b in behaviours.ToArray())
                if (b.enableCalled && !b.destroyed && b is MonoBehaviour mb) CallMessage(mb, "OnApplicationPause", paused, true);
        }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            if (pendingScene != null) LoadPendingScene();

            foreach (var b in behaviours.ToArray())
                if (b.enableCalled && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours.ToArray())
                if (b.enableCalled && b.started && !b.destroyed)
                {
                    if (b is MonoBehaviour) Call(b, "Update");
                    else b.EngineUpdate();
                }
            ResumeCoroutines(false);
            foreach (var b in behaviours.ToArray())
                if (b.enableCalled && b.started && !b.destroyed) Call(b, "LateUpdate");
            ResumeCoroutines(true);
            ProcessDestroyQueue();
        }

        /// <summary>Runs frames in real time at Application.targetFrameRate until the game quits or until() answers true.</summary>
        public static void Run(Func<bool> until)
        {
            var frame = Stopwatch.StartNew();
            double last = 0;
            while (!QuitRequested && (until == null || !until()))
            {
                double now = frame.Elapsed.TotalSeconds;
                RunFrame((float)Math.Max(now - last, 0.001));
                last = now;
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                double wait = last + 1.0 / fps - frame.Elapsed.TotalSeconds;
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        /// <summary>Destroys every object and forgets all state, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            foreach (var go in roots.ToArray()) DestroyNow(go);
            roots.Clear(); kept.Clear(); behaviours.Clear(); running.Clear(); destroyQueue.Clear();
            Exceptions.Clear();
            pendingScene = null;
            QuitRequested = false;
            ActiveScene = new Scene("Boot");
            Resources.ClearCache();
            SceneManager.ClearHandlers();
            Time.Reset();
        }

        // ---- scenes ----

        internal static void RequestScene(string name) { pendingScene = name; }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            Scene old = ActiveScene;
            foreach (var go in roots.ToArray())
                if (!kept.Contains(go)) DestroyNow(go);
            SceneManager.RaiseUnloaded(old);
            ActiveScene = new Scene(name);
            var created = Descriptions.LoadScene(name);
            foreach (var go in created) if (go.activeInHierarchy) Activate(go);
            SceneManager.RaiseLoaded(ActiveScene);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroyQueue()
        {
            var due = destroyQueue.FindAll(kv => kv.Value <= Time.time);
            destroyQueue.RemoveAll(kv => kv.Value <= Time.time);
            foreach (var kv in due) DestroyNow(kv.Key);
        }

        /// <summary>
        /// Given a Transform, this stub destroys the Transform's whole GameObject. Unity refuses to
        /// destroy a Transform component, logs an error and leaves the object in place.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in Subtree(go))
                    foreach (var c in g.ComponentList.ToArray()) DestroyComponent(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                kept.Remove(go);
                foreach (var g in Subtree(go)) { g.destroyed = true; g.transform.destroyed = true; }
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.ComponentList.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                Disable(b);
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            if (!(c is Transform)) c.destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive GameObject and logs an error. This
            // stub has no such check: the routine runs at once up to its first yield, and
            // ResumeCoroutines then stops it if its owner is not enabled.
            var co = new Coroutine(owner, routine);
            owner.coroutines.Add(co);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            running.Remove(co);
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (var co in owner.coroutines.ToArray()) StopCoroutine(co);
            owner.coroutines.Clear();
        }

        static void Step(Coroutine co)
        {
            try
            {
                while (co.stack.Count > 0)
                {
                    IEnumerator top = co.stack.Peek();
                    if (!top.MoveNext()) { co.stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                    co.wait = y;
                    co.yieldFrame = Time.frameCount;
                    if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                    return;
                }
            }
            catch (Exception ex) { LogException(ex); }
            co.done = true;
            running.Remove(co);
            co.owner.coroutines.Remove(co);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                // A coroutine whose owner is only disabled is stopped here as well. Unity stops it
                // only when the owner's GameObject is deactivated or the owner is destroyed.
                if (co.owner.destroyed || !co.owner.enableCalled) { StopCoroutine(co); continue; }
                object w = co.wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt;
                else if (w is Coroutine other) ready = other.done;
                else if (w is CustomYieldInstruction cy) ready = !cy.keepWaiting;
                else ready = Time.frameCount > co.yieldFrame;
                if (ready) Step(co);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
