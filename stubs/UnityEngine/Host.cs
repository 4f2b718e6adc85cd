// Stand-in for the game engine's player loop: it creates and wakes objects, sends the script messages each
// frame, runs coroutines and destroys objects. Its public members are the host controls that example/ and the
// tests use in place of the engine's editor and scene files (see the README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        /// The default frame length: 1/64 s, exact in binary, so that timers add up without drift.
        public const float Step = 1f / 64;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Component> waking = new List<Component>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int building, prefabs;
        internal static bool MakingPrefab => prefabs > 0;
        internal static string CurrentScene;

        /// What Debug wrote, for a host to read.
        public static readonly List<(LogType type, string message)> Logs = new List<(LogType, string)>();

        /// Starts a new world, as a new play session does: every object, scene, tween and input is gone and the
        /// game's static fields are back at their defaults.
        public static void Reset()
        {
            Objects.Clear(); behaviours.Clear(); coroutines.Clear(); doomed.Clear(); waking.Clear(); Logs.Clear();
            building = prefabs = 0;
            CurrentScene = null;
            Time.Reset();
            Input.Reset();
            LayerMask.ResetNames();
            Screen.width = 1920;
            Screen.height = 1080;
            ResetPhysics(); ResetScenes(); ResetAudio(); ResetRendering(); ResetUI(); ResetTweens(); ResetCameras();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Assembly-CSharp"))
                foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }

        static partial void ResetPhysics();
        static partial void ResetScenes();
        static partial void ResetAudio();
        static partial void ResetRendering();
        static partial void ResetUI();
        static partial void ResetTweens();
        static partial void ResetCameras();
        static partial void StepPhysics();
        static partial void StepTweens();
        static partial void StepNavigation();

        /// Builds a scene in code: the objects made inside exist with their fields set before any of them wakes.
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) WakeAll();
        }

        /// Makes a prefab: an object outside every scene that gets no messages until Instantiate copies it in.
        public static GameObject Prefab(string name, Action<GameObject> build = null)
        {
            prefabs++;
            try
            {
                var prefab = new GameObject(name);
                build?.Invoke(prefab);
                return prefab;
            }
            finally { prefabs--; }
        }

        /// Sets a serialized field by name, as the inspector does, and returns the target for chaining.
        public static T Set<T>(this T target, string field, object value)
        {
            FieldInfo f = Serializer.Field(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
            f.SetValue(target, Serializer.Convert(value, f.FieldType));
            return target;
        }

        /// Reads a field by name, for a host that checks what a script holds.
        public static object Get(this object target, string field) => Serializer.Field(target.GetType(), field).GetValue(target);

        public static void Press(KeyCode key) => Input.Press(key);
        public static void Release(KeyCode key) => Input.Release(key);

        /// Presses a key for one frame, then releases it in the next.
        public static void Tap(KeyCode key)
        {
            Input.Press(key);
            Frame();
            Input.Release(key);
            Frame();
        }

        /// Names a layer, as the project's tag and layer settings do, for LayerMask.NameToLayer.
        public static void Layer(int index, string name) => LayerMask.SetLayerName(index, name);

        public static void Mouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        public static void Axis(string name, float value) => Input.SetAxis(name, value);

        /// Runs one frame of the given length.
        public static void Frame(float dt = Step)
        {
            Time.Advance(dt);
            foreach (MonoBehaviour b in Live()) if (!b.started && b.onEnabled) { b.started = true; Run(b, Call(b, "Start")); }
            // FixedUpdate runs exactly once per frame here, where Unity runs it zero or more times
            // per frame to keep a fixed time step.
            foreach (MonoBehaviour b in Live()) if (b.started && b.onEnabled) Call(b, "FixedUpdate");
            StepPhysics();
            foreach (MonoBehaviour b in Live()) if (b.started && b.onEnabled) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToArray()) if (c.Ready()) Resume(c);
            StepTweens();
            StepNavigation();
            foreach (MonoBehaviour b in Live()) if (b.started && b.onEnabled) Call(b, "LateUpdate");
            DestroyDoomed();
            Input.EndFrame();
        }

        public static void Frames(int count, float dt = Step)
        {
            for (int i = 0; i < count; i++) Frame(dt);
        }

        /// Runs frames for the given time in seconds.
        public static void Run(float seconds, float dt = Step) => Frames((int)Math.Ceiling(seconds / dt - 1e-6), dt);

        static MonoBehaviour[] Live() => behaviours.Where(b => !b.destroyed).ToArray();

        static void Run(MonoBehaviour b, object result)
        {
            if (result is IEnumerator routine) StartCoroutine(b, routine);
        }

        /// Sends a script message found by reflection, private or declared in a base class; an exception is logged.
        internal static object Call(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.isPrefab) return;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (building > 0) waking.Add(c);
            else if (c is Behaviour b) Wake(b);
        }

        static void WakeAll()
        {
            Component[] all = waking.ToArray();
            waking.Clear();
            foreach (Behaviour b in all.OfType<Behaviour>()) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour m) Call(m, "Awake");
            }
            if (b.enabled && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnabled = true;
                if (b is MonoBehaviour m) Call(m, "OnEnable");
            }
        }

        static void Disable(Behaviour b)
        {
            if (!b.onEnabled) return;
            b.onEnabled = false;
            if (b is MonoBehaviour m) Call(m, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject.isPrefab || building > 0) return;
            if (b.enabled) Wake(b);
            else Disable(b);
        }

        internal static void ActivityChanged(GameObject go, bool active)
        {
            if (go.isPrefab || building > 0) return;
            foreach (GameObject g in go.Subtree().ToArray())
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
                {
                    if (active) Wake(b);
                    else
                    {
                        Disable(b);
                        StopCoroutines(c => c.owner == b);
                    }
                }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !doomed.Contains(obj)) doomed.Add(obj);
        }

        static void DestroyDoomed()
        {
            while (doomed.Count > 0)
            {
                Object obj = doomed[0];
                doomed.RemoveAt(0);
                if (obj.destroyed) continue;
                // A Transform given on its own falls through to the last branch and is only marked
                // destroyed, while Unity refuses to destroy a Transform and logs an error.
                if (obj is GameObject go)
                {
                    foreach (GameObject g in go.Subtree().Reverse().ToArray())
                    {
                        foreach (Component c in g.components.ToArray()) Remove(c);
                        g.destroyed = true;
                        Objects.Remove(g);
                    }
                    go.transform.parentTransform?.children.Remove(go.transform);
                }
                else if (obj is Component c && c is not Transform)
                {
                    Remove(c);
                    c.gameObject.components.Remove(c);
                }
                else obj.destroyed = true;
            }
        }

        static void Remove(Component c)
        {
            if (c is Behaviour b)
            {
                Disable(b);
                if (b.awoken && b is MonoBehaviour m) Call(m, "OnDestroy");
                StopCoroutines(x => x.owner == b);
            }
            c.destroyed = true;
            if (c is MonoBehaviour mb) behaviours.Remove(mb);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner?.gameObject?.name}' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(which).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void Resume(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); StopCoroutines(x => x == c); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) StopCoroutines(x => x == c);
                    continue;
                }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.Wait(top.Current);
                return;
            }
        }
    }
}
