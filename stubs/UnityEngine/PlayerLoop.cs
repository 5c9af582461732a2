/*
 * Stand-in for the engine's player loop. A host (examples/Player) fills the scene table, loads a
 * scene and calls Frame. Each frame: native messages due now (UnitySendMessage and the stand-ins'
 * later answers), Start of new scripts (an IEnumerator Start runs as a coroutine), Update, the
 * coroutines, OnGUI, the destroys asked for during the frame, then a pending
 * Application.LoadLevel, which destroys every root not kept by DontDestroyOnLoad and builds the
 * named scene. A destroyed script gets OnDestroy first. A coroutine runs to its first yield when
 * started and goes on from the next frame. Messages are found by name, private too, on the most
 * derived class declaring them. An exception in a message or coroutine is logged with its stack
 * and the frame goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal bool done;
    }

    public static class PlayerLoop
    {
        sealed class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public readonly Coroutine handle = new Coroutine();
            public object waitFor;
            public int startFrame;
        }

        /// <summary>The scene table: scene name to the code that builds its objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Routine> s_routines = new List<Routine>();
        static readonly List<KeyValuePair<int, Action>> s_posted = new List<KeyValuePair<int, Action>>();
        static readonly List<Object> s_destroyLater = new List<Object>();
        static readonly Queue<Touch[]> s_touchFrames = new Queue<Touch[]>();
        static readonly Queue<KeyCode> s_keys = new Queue<KeyCode>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static List<Component> s_awakeLater;
        static string s_pendingLevel;

        public static int FrameCount { get; private set; }
        public static string LoadedLevel { get; private set; }
        public static bool QuitRequested { get; internal set; }

        /// <summary>Live scene objects, oldest first.</summary>
        public static IEnumerable<GameObject> Objects { get { return s_objects.Where(o => !o.destroyed).ToList(); } }

        #region Host side
        /// <summary>Builds the scene now, as when the player starts.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in s_objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
            Action build;
            if (!Scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            LoadedLevel = name;
            Deferring(build);
        }

        /// <summary>A touch at a screen point (pixels, origin bottom left): down next frame, up the frame after.</summary>
        public static void Tap(Vector2 screenPoint)
        {
            s_touchFrames.Enqueue(new[] { new Touch { fingerId = 0, position = screenPoint, phase = TouchPhase.Began } });
            s_touchFrames.Enqueue(new[] { new Touch { fingerId = 0, position = screenPoint, phase = TouchPhase.Ended } });
        }

        /// <summary>A key press seen by Input.GetKeyDown on the next frame.</summary>
        public static void PressKey(KeyCode key) { s_keys.Enqueue(key); }

        /// <summary>Runs the action at the start of a later frame (1: the next one).</summary>
        public static void Post(Action action, int frames = 1)
        {
            s_posted.Add(new KeyValuePair<int, Action>(FrameCount + Math.Max(1, frames), action));
        }

        /// <summary>How Java code calls a script: the named object's method, on the next frame.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            Post(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go == null) Debug.Log("UnitySendMessage: object " + objectName + " not found!");
                else go.SendMessage(methodName, message);
            });
        }

        public static void Frame()
        {
            FrameCount++;
            Input.current = s_touchFrames.Count > 0 ? s_touchFrames.Dequeue() : new Touch[0];
            Input.keysDown = s_keys.Count > 0 ? s_keys.Dequeue() : KeyCode.None;

            List<KeyValuePair<int, Action>> due = s_posted.Where(p => p.Key <= FrameCount).ToList();
            s_posted.RemoveAll(p => p.Key <= FrameCount);
            foreach (KeyValuePair<int, Action> p in due) Guard(p.Value);

            for (bool more = true; more;)
            {
                more = false;
                foreach (MonoBehaviour mb in Behaviours().Where(b => !b.started).ToList())
                {
                    if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    more = true;
                    object result = Invoke(mb, "Start");
                    if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
                }
            }

            foreach (MonoBehaviour mb in Behaviours().Where(b => b.started).ToList())
                if (Runs(mb)) Invoke(mb, "Update");

            foreach (Routine r in s_routines.ToList())
            {
                if (r.owner.destroyed) { s_routines.Remove(r); continue; }
                if (r.startFrame == FrameCount) continue;
                Coroutine c = r.waitFor as Coroutine;
                WWW w = r.waitFor as WWW;
                if ((c != null && !c.done) || (w != null && !w.isDone)) continue;
                r.waitFor = null;
                Step(r);
            }

            GUI.BeginFrame();
            foreach (MonoBehaviour mb in Behaviours().Where(b => b.started).ToList())
                if (Runs(mb)) { GUI.owner = mb; Invoke(mb, "OnGUI"); }
            GUI.EndFrame();

            foreach (Object o in s_destroyLater.ToList()) DestroyNow(o);
            s_destroyLater.Clear();

            if (s_pendingLevel != null)
            {
                string level = s_pendingLevel;
                s_pendingLevel = null;
                LoadScene(level);
            }
        }

        /// <summary>Runs OnApplicationQuit on every live script.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours().ToList()) Invoke(mb, "OnApplicationQuit");
        }
        #endregion

        #region Engine side
        internal static void RequestLoad(string name) { s_pendingLevel = name; }

        internal static void Register(GameObject go) { s_objects.Add(go); }

        /// <summary>Awake runs at once, or after the scene (or clone) being built is complete.</summary>
        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            if (s_awakeLater != null) s_awakeLater.Add(c);
            else Invoke((MonoBehaviour)c, "Awake");
        }

        internal static void Deferring(Action build)
        {
            List<Component> outer = s_awakeLater;
            s_awakeLater = new List<Component>();
            List<Component> toAwake = s_awakeLater;
            try { build(); }
            finally { s_awakeLater = outer; }
            foreach (Component c in toAwake) Added(c);
        }

        internal static List<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            if (type == typeof(GameObject)) found.AddRange(Objects.Cast<Object>());
            else foreach (GameObject go in Objects) found.AddRange(go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>());
            return found;
        }

        internal static void DestroyLater(Object obj) { if (!s_destroyLater.Contains(obj)) s_destroyLater.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                if (go.transform.parent != null) go.transform.parent = null;
                foreach (MonoBehaviour part in go.components.OfType<MonoBehaviour>().ToList()) Invoke(part, "OnDestroy");
                foreach (Component part in go.components) part.destroyed = true;
                s_objects.Remove(go);
            }
            else if (c is Transform) { DestroyNow(c.gameObject); return; }
            else if (c != null) { if (c is MonoBehaviour) Invoke((MonoBehaviour)c, "OnDestroy"); c.gameObject.components.Remove(c); }
            obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner, startFrame = FrameCount };
            r.stack.Push(routine);
            Step(r);
            if (!r.handle.done) s_routines.Add(r);
            return r.handle;
        }

        /// <summary>Runs the routine to its next yield; a nested IEnumerator runs inside it.</summary>
        static void Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); r.stack.Clear(); break; }
                if (!moved) { r.stack.Pop(); continue; }
                if (top.Current is IEnumerator) { r.stack.Push((IEnumerator)top.Current); continue; }
                r.waitFor = top.Current;
                return;
            }
            r.handle.done = true;
            s_routines.Remove(r);
        }

        internal static bool Send(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo m = Find(mb.GetType(), methodName, -1);
            if (m == null) return false;
            Guard(() => m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }));
            return true;
        }

        static object Invoke(MonoBehaviour mb, string message)
        {
            MethodInfo m = Find(mb.GetType(), message, 0);
            object result = null;
            if (m != null) Guard(() => result = m.Invoke(mb, null));
            return result;
        }

        /// <summary>
        /// The method on the most derived class declaring it; argCount -1 takes 0 or 1 parameters (a
        /// message's argument may be ignored by a method without one).
        /// </summary>
        static MethodInfo Find(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name)
                    .FirstOrDefault(m => argCount < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == argCount);
            return s_methods[key] = found;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return s_objects.ToList().SelectMany(go => go.components.ToList()).OfType<MonoBehaviour>().Where(mb => !mb.destroyed);
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { LogException(e); }
        }

        static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.LogException(e);
        }
        #endregion
    }
}
