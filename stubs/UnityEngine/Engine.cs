// Stand-in for the Unity engine's player loop and its host side: scene loading, the frame
// (Start, collisions, Start of what they woke, Update, invokes, coroutines, delayed calls,
// destroys), messages sent by name, Instantiate's copy of an object tree, and the settings a host
// gives (input, network, frame length).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal long resumeFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledSent;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, due = Engine.time + time, rate = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, due = Engine.time + time, rate = repeatRate }); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(c => c.owner == (object)this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(c => c.owner == (object)this && c.method == methodName); }
    }

    /// <summary>The host's side of the stand-in: scenes, frames, input and network.</summary>
    public static class Engine
    {
        internal class Call { internal MonoBehaviour owner; internal string method; internal double due; internal float rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<double, Object>> destroys = new List<KeyValuePair<double, Object>>();
        static readonly List<KeyValuePair<double, Action>> delayed = new List<KeyValuePair<double, Action>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int suspended;
        static string pendingScene;
        internal static string activeScene = string.Empty;
        internal static double time;
        internal static long frame;
        /// <summary>How many scene loads have run.</summary>
        public static int scenesLoaded { get; private set; }
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool pointerHeld;
        internal static Vector3 pointer;

        /// <summary>Switches the device's network off; when false, the machine's interfaces decide.</summary>
        public static bool networkOff;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Destroys the scene's objects and builds the named scene; then every Awake and OnEnable runs.</summary>
        public static void LoadScene(string name)
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            delayed.Clear();
            activeScene = name;
            scenesLoaded++;
            suspended++;
            try { scenes[name](); }
            finally { suspended--; }
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) Activate(go);
        }

        /// <summary>Key down for the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>Holds the pointer at an offset from where the press began; null releases it.</summary>
        public static void HoldPointer(Vector2? offset)
        {
            pointerHeld = offset.HasValue;
            if (offset.HasValue) pointer = offset.Value;
        }

        /// <summary>One frame: Start, collisions, Start of what they woke, Update, invokes, coroutines, then delayed calls, destroys and a scene load.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            frame++;
            StartNew();
            Physics2D.Step();
            foreach (var mb in StartNew())
                if (Runs(mb) && mb.started) Send(mb, "Update");
            foreach (var call in invokes.ToArray())
            {
                if (call.due > time + 1e-6 || !invokes.Contains(call)) continue;
                if (call.rate > 0) call.due += call.rate; else invokes.Remove(call);
                if (call.owner) Send(call.owner, call.method); else invokes.Remove(call);
            }
            foreach (var co in coroutines.ToArray())
            {
                if (!coroutines.Contains(co)) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.resumeAt <= time + 1e-6 && co.resumeFrame <= frame) Resume(co);
            }
            keysDown.Clear();
            foreach (var d in delayed.ToArray())
                if (d.Key <= time + 1e-6) { delayed.Remove(d); d.Value(); }
            foreach (var d in destroys.ToArray())
                if (d.Key <= time + 1e-6) { destroys.Remove(d); DestroyNow(d.Value); }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        /// <summary>Calls Start on each behaviour that is active and not started yet; returns all behaviours.</summary>
        static MonoBehaviour[] StartNew()
        {
            var scripts = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var mb in scripts)
                if (Runs(mb) && !mb.started) { mb.started = true; Send(mb, "Start"); }
            return scripts;
        }

        static bool Runs(MonoBehaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static void RequestScene(string name) { pendingScene = name; }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { coroutines.Remove(co); return; }
            var wait = co.routine.Current as WaitForSeconds;
            // Any yielded value but WaitForSeconds, a nested IEnumerator or Coroutine included,
            // only waits until the next frame, unlike Unity, which waits for a yielded routine or
            // coroutine to finish before resuming.
            co.resumeAt = wait != null ? time + wait.seconds : 0;
            co.resumeFrame = wait != null ? 0 : frame + 1;
        }

        /// <summary>Calls the most derived method of that name, private ones included; an exception is logged.</summary>
        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            Type type = mb.GetType();
            MethodInfo m;
            if (!methods.TryGetValue((type, name, args.Length), out m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[(type, name, args.Length)] = m;
            }
            if (m == null) return;
            try
            {
                var routine = m.Invoke(mb, args) as IEnumerator;
                if (routine != null) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        static void LogException(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

        internal static void Added(Component c)
        {
            foreach (var f in Serialized(c.GetType()))
                if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            if (c.gameObject.activeInHierarchy) Activate(c.gameObject, c);
        }

        /// <summary>Awake once, then OnEnable, for each script of a tree that has become active.</summary>
        internal static void Activate(GameObject go, Component only = null)
        {
            if (suspended > 0) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (only != null && mb != only || !go.activeInHierarchy || mb.destroyed) continue;
                if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
                if (mb.enabled && !mb.enabledSent && go.activeInHierarchy) { mb.enabledSent = true; Send(mb, "OnEnable"); }
            }
            if (only == null)
                foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                coroutines.RemoveAll(c => c.owner == (object)mb);
                if (mb.enabledSent) { mb.enabledSent = false; Send(mb, "OnDisable"); }
            }
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        /// <summary>Runs the action after t seconds, before that frame's destroys; a scene load drops it.</summary>
        internal static void After(float t, Action action) { delayed.Add(new KeyValuePair<double, Action>(time + t, action)); }

        internal static void Destroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<double, Object>(time + t, obj));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var c = obj as Component;
            if (c != null)
            {
                // Only OnDisable is sent when a script is destroyed, here and through Deactivate
                // for a whole object; OnDestroy is never sent, unlike Unity, which calls it on
                // each destroyed script.
                if (c is MonoBehaviour && ((MonoBehaviour)c).enabledSent) Send((MonoBehaviour)c, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            var go = (GameObject)obj;
            if (go.activeInHierarchy) Deactivate(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly)
                        yield return f;
        }

        /// <summary>Copies the whole tree; fields that point into it point to the copy's counterpart.</summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            suspended++;
            GameObject copy;
            try
            {
                copy = CopyTree(src, map);
                foreach (var pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform))
                        foreach (var f in Serialized(pair.Key.GetType())) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                copy.name = src.name + "(Clone)";
                copy.transform.localPosition = position ?? src.transform.position;
                copy.transform.localRotation = rotation ?? src.transform.rotation;
                copy.transform.localScale = src.transform.lossyScale;
            }
            finally { suspended--; }
            Activate(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
                if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
            foreach (var child in src.transform.children)
            {
                Transform t = CopyTree(child.gameObject, map).transform;
                t.parent = go.transform;
                t.localPosition = child.localPosition;
                t.localRotation = child.localRotation;
                t.localScale = child.localScale;
            }
            return go;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value is Object && map.TryGetValue(value, out mapped)) return mapped;
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
