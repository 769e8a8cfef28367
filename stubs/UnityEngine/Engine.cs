// Stand-in for the Unity engine: the player loop that the host drives. Frames, the script
// lifecycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable), coroutines, destroys and
// scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        static readonly List<KeyValuePair<string, Action>> buildList = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static bool suspended;
        static int pendingScene = -1;
        internal static int activeScene = -1;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Adds a scene to the build list; its index is the order of registration.</summary>
        public static void RegisterScene(string name, Action build) { buildList.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>Sets the folder of the saved data; PlayerPrefs are read from it anew.</summary>
        public static void SetPersistentDataPath(string path) { Application.persistentDataPath = path; PlayerPrefs.Reload(); }

        /// <summary>The values the remote settings service answers with.</summary>
        public static void SetRemoteSettings(Dictionary<string, bool> values) { RemoteSettings.Set(values); }

        /// <summary>The screen's size in pixels (1080 x 1920 unless the host sets another).</summary>
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        internal static string SceneName(int index) { return index >= 0 && index < buildList.Count ? buildList[index].Key : string.Empty; }
        internal static int SceneIndex(string name) { return buildList.FindIndex(s => s.Key == name); }
        internal static void RequestScene(int index)
        {
            if (index < 0 || index >= buildList.Count) { Debug.LogWarning("Scene " + index + " is not in the build list"); return; }
            pendingScene = index;
        }

        /// <summary>Unloads the current scene (but DontDestroyOnLoad objects) and builds the named one.</summary>
        public static void LoadScene(string name)
        {
            int index = SceneIndex(name);
            if (index < 0) throw new ArgumentException("Scene " + name + " is not in the build list");
            LoadScene(index);
        }

        static void LoadScene(int index)
        {
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            activeScene = index;
            int first = objects.Count;
            suspended = true;
            try { buildList[index].Value(); }
            finally { suspended = false; }
            foreach (var go in objects.Skip(first).ToList())
                foreach (var c in go.components.ToList())
                    if (c is Behaviour b) SyncBehaviour(b);
        }

        /// <summary>Runs one frame of unscaledDeltaTime seconds.</summary>
        public static void RunFrame(float unscaledDeltaTime)
        {
            // Unlike Unity's player loop, a frame here has no FixedUpdate, physics step, rendering
            // or OnGUI. It runs queued calls, Start, Update, coroutines, LateUpdate, end-of-frame
            // coroutines, destroys and then any pending scene load.
            Time.Advance(unscaledDeltaTime);
            var calls = nextFrame.ToList();
            nextFrame.Clear();
            foreach (var a in calls) Guard(a);
            RunStarts();
            foreach (var b in behaviours.ToList()) if (b.running && b.started) Call(b, "Update");
            StepCoroutines(false);
            RunStarts();
            foreach (var b in behaviours.ToList()) if (b.running && b.started) Call(b, "LateUpdate");
            StepCoroutines(true);
            var dead = pendingDestroy.ToList();
            pendingDestroy.Clear();
            foreach (var o in dead) DestroyNow(o);
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(o => o.destroyed);
            if (pendingScene >= 0)
            {
                int s = pendingScene;
                pendingScene = -1;
                LoadScene(s);
            }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToList();
                pendingStart.Clear();
                foreach (var b in list)
                {
                    if (b.started || !b.running || b.destroyed) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var mb in behaviours.OfType<MonoBehaviour>().ToList())
            {
                foreach (var co in mb.coroutines.ToList())
                    if (!co.done && co.Ready(endOfFrame)) co.Step();
                mb.coroutines.RemoveAll(c => c.done);
            }
        }

        /// <summary>Sends a message such as OnApplicationPause(true) to every running behaviour.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (var b in behaviours.ToList()) if (b.running) Call(b, method, args);
        }

        internal static void Sync(GameObject go)
        {
            if (suspended || go.destroyed) return;
            foreach (var c in go.components.ToList()) if (c is Behaviour b) SyncBehaviour(b);
            foreach (var child in go.transform.children.ToList()) Sync(child.gameObject);
        }

        internal static void SyncBehaviour(Behaviour b)
        {
            if (suspended || b.destroyed || b.go == null) return;
            bool active = b.go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed) return;
                active = b.go.activeInHierarchy;
            }
            bool should = active && b.enabled && b.awoken;
            if (should && !b.running)
            {
                b.running = true;
                Call(b, "OnEnable");
                if (!b.started) pendingStart.Add(b);
            }
            else if (!should && b.running)
            {
                b.running = false;
                Call(b, "OnDisable");
            }
            if (!active && b is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                var p = go.transform._parent;
                if (p != null) p.children.Remove(go.transform);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.running) { b.running = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                if (b is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            c.destroyed = true;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        /// <summary>Calls a message method as Unity does: looked up by name on the most derived type that declares it.</summary>
        internal static void Call(Behaviour target, string method, params object[] args)
        {
            var m = FindMethod(target.GetType(), method, args.Length);
            if (m == null) return;
            try { m.Invoke(target, args); }
            catch (Exception e) { Report(e); }
        }

        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            string key = type.FullName + ":" + name + ":" + argc;
            if (methodCache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Runs a call on the next frame, before any Start or Update.</summary>
        internal static void OnNextFrame(Action action) { nextFrame.Add(action); }

        /// <summary>Every live game object, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects { get { return objects.Where(o => !o.destroyed); } }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;
        int waitFrame;
        float resumeAt;

        internal Coroutine(IEnumerator routine) { stack.Push(routine); }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (wait)
            {
                case null: return Time.frameCount > waitFrame;
                case WaitForSeconds _: return Time.time >= resumeAt;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= resumeAt;
                case AsyncOperation a: return a.isDone;
                case Coroutine other: return other.done;
                // Any yielded object not handled above resumes on the next frame. There is no
                // fixed-update step here to wait for, unlike Unity.
                default: return Time.frameCount > waitFrame;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); done = true; return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                wait = cur;
                waitFrame = Time.frameCount;
                if (cur is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (cur is WaitForSecondsRealtime r) resumeAt = Time.realtimeSinceStartup + r.waitTime;
                return;
            }
        }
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

    /// <summary>
    /// Unlike Unity, where this class derives from CustomYieldInstruction and has keepWaiting, it
    /// is a plain YieldInstruction that only Coroutine.Ready understands.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> done = () => true;
        internal Func<float> progressOf = () => 1f;
        public bool isDone { get { return done(); } }
        public float progress { get { return progressOf(); } }
        /// <summary>
        /// Setting this to false changes nothing here, because isDone never reads it. In Unity,
        /// false holds a scene load unfinished until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
    }
}
