// Stands in for Unity's engine: the host side. It keeps the loaded scene, builds scenes through registered
// builders, holds keys and axes, and runs frames in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly HashSet<string> wasHeld = new HashSet<string>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        static bool loading;
        static long frame;
        static double now, fixedNow;

        /// <summary>The loaded scene's objects in creation order; prefabs are not among them.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>The scene's objects go; the builder makes the new ones, which then wake.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            Physics.Reset();
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            foreach (var g in objects.ToList())
                if (g.activeInHierarchy) g.components.ForEach(Wake);
        }

        /// <summary>Takes an object and its children out of the scene: it is never updated, found or hit.</summary>
        public static void MakePrefab(GameObject g)
        {
            objects.Remove(g);
            foreach (var child in g.transform.children) MakePrefab(child.gameObject);
        }

        public static void Hold(string name) => Input.held.Add(name);
        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        public static void ReleaseAll() { Input.held.Clear(); Input.axes.Clear(); wasHeld.Clear(); }

        /// <summary>Each frame: time, pending Starts, FixedUpdate and the physics step per 0.02 s of scaled time, Update, then due coroutines and Invokes, then a requested scene load.</summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                frame++;
                // Every frame lasts a fixed 0.02 s of scaled time, whereas Unity measures the real
                // time each frame took.
                Time.deltaTime = 0.02f * Time.timeScale;
                now += 0.02 * Time.timeScale;
                Time.time = (float)now;
                Input.down.Clear();
                Input.down.UnionWith(Input.held.Except(wasHeld));
                RunStarts();
                while (fixedNow + 0.02 <= now + 1e-9)
                {
                    fixedNow += 0.02;
                    float dt = Time.deltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Broadcast("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    foreach (var agent in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<NavMeshAgent>()).ToList())
                        agent.Step(Time.fixedDeltaTime);
                    Time.deltaTime = dt;
                }
                Broadcast("Update");
                foreach (var co in coroutines.ToList())
                {
                    if (!coroutines.Contains(co) || frame < co.wakeFrame || now + 1e-9 < co.wakeTime) continue;
                    if (!Resume(co)) coroutines.Remove(co);
                }
                foreach (var inv in invokes.Where(v => now + 1e-9 >= v.due).ToList())
                {
                    invokes.Remove(inv);
                    Send(inv.owner, inv.method, null);
                }
                wasHeld.Clear();
                wasHeld.UnionWith(Input.held);
                if (pendingScene != null) LoadScene(pendingScene);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = Behaviours().Where(b => b.awoken && !b.started).ToList();
                if (due.Count == 0) return;
                foreach (var b in due)
                    if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start", null); }
            }
        }

        /// <summary>Enabled behaviours on active objects; callers copy it before any message runs.</summary>
        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled);

        static void Broadcast(string message)
        {
            foreach (var b in Behaviours().ToList())
                if (b.started && b.isActiveAndEnabled) Send(b, message, null);
        }

        internal static void Join(GameObject g) => objects.Add(g);

        internal static void Wake(Component c)
        {
            if (loading || !(c is MonoBehaviour b)) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake", null); }
            if (b.enabled) Send(b, "OnEnable", null);
        }

        internal static void Activated(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            g.components.ToList().ForEach(Wake);
            foreach (var child in g.transform.children.ToList()) Activated(child.gameObject);
        }

        /// <summary>Coroutines and Invokes end with their object's activity.</summary>
        internal static void Deactivated(GameObject g)
        {
            // No OnDisable is sent here, while Unity sends OnDisable to each enabled behaviour
            // whose object goes inactive.
            coroutines.RemoveAll(co => !co.owner.gameObject.activeInHierarchy);
            invokes.RemoveAll(v => !v.owner.gameObject.activeInHierarchy);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (Resume(co)) coroutines.Add(co);
            return co;
        }

        static bool Resume(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) return false;
            }
            catch (Exception e) { LogException(e); return false; }
            // Any yielded value other than WaitForSeconds waits just one frame, a yielded
            // Coroutine included, whereas Unity waits for a yielded Coroutine to finish.
            if (co.routine.Current is WaitForSeconds w) { co.wakeTime = now + w.seconds; co.wakeFrame = 0; }
            else { co.wakeTime = 0; co.wakeFrame = frame + 1; }
            return true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, now + delay));

        internal static void SendAll(GameObject g, string message, object arg)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Send(b, message, arg);
        }

        /// <summary>Calls a message by name, private or public; an exception is logged and the frame goes on.</summary>
        internal static void Send(MonoBehaviour b, string message, object arg)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == message && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (Exception e) { LogException(e); }
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg;
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        static void LogException(Exception e) => Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CopyTree(root, map, null);
            // Every instance field of each cloned component is copied, private, non-serialized and
            // dictionary fields too, except those declared on MonoBehaviour itself; Unity's
            // Instantiate copies only serialized fields and leaves the rest at their initial
            // values.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (t != typeof(MonoBehaviour)) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            if (copy.activeInHierarchy) Activated(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map, Transform parent)
        {
            // The copy keeps the source's name, whereas Unity appends "(Clone)" to the name of the
            // instantiated root.
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.SetParent(parent, false);
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(clone);
                map[c] = clone;
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, map, g.transform);
            return g;
        }

        /// <summary>A reference into the original's hierarchy points at the clone's counterpart; arrays and lists are copied.</summary>
        static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out object m) ? m : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) copy.Add(Remap(item, map));
                    return copy;
                case IDictionary dict:
                    return Activator.CreateInstance(dict.GetType(), dict);
                default: return value;
            }
        }
    }
}
