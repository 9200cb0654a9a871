// Stand-in for Unity's engine (UnityEngine): the frame loop the host drives, messages, activation, destruction, coroutines, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();       // creation order, prefabs included
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static GameObject prefabRoot;

        // ---- host-facing ----

        public static GameObject PrefabRoot
        {
            get
            {
                if (prefabRoot == null) { prefabRoot = new GameObject("Prefabs"); prefabRoot.SetActive(false); }
                return prefabRoot;
            }
        }

        public static IEnumerable<GameObject> RootObjects
        {
            get { return objects.Where(g => !g.destroyed && g.tf.par == null && !ReferenceEquals(g, prefabRoot)).ToList(); }
        }

        public static bool QuitRequested { get; internal set; }
        public static void SetTouch(int fingerId, Vector2 screenPosition) { Input.SetTouch(fingerId, screenPosition); }
        public static void LiftTouches() { Input.LiftAll(); }
        public static void PressKey(KeyCode key) { Input.Press(key); }
        public static void PressKey(string name) { Input.Press(Input.KeyFromName(name)); }

        // Raised at the end of Reset, so stand-ins that keep static state start clean too.
        public static event Action ResetEvent;

        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            foreach (var c in coroutines) c.stopped = true;
            objects.Clear(); behaviours.Clear(); cameras.Clear(); colliders.Clear(); coroutines.Clear(); doomed.Clear();
            prefabRoot = null;
            Physics2D.contacts.Clear();
            Time.Reset();
            Input.Clear();
            Application.targetFrameRate = -1;
            QuitRequested = false;
            Social.Active = null;
            PlayerPrefs.Unload();
            if (ResetEvent != null) ResetEvent();
        }

        public static void Step(float unscaledDeltaTime)
        {
            Time.Advance(Math.Max(0f, unscaledDeltaTime));
            Input.BeginFrame();
            // After ten passes any Start still pending waits for the next Step; Unity sets no such
            // limit.
            for (int pass = 0; pass < 10; pass++) // Start may create objects whose Start runs this frame too
            {
                var todo = behaviours.Where(b => b.live && !b.started).ToArray();
                if (todo.Length == 0) break;
                foreach (var b in todo)
                {
                    if (!b.live || b.started) continue;
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            }
            // Only Update is sent per frame here; Unity also sends FixedUpdate and LateUpdate, and
            // its 2D trigger messages come from the physics step before Update rather than after
            // it as below.
            foreach (var b in behaviours.ToArray()) if (b.live && b.started) Send(b, "Update");
            Physics2D.StepTriggers();
            RunCoroutines();
            DestroyPending();
        }

        // ---- registration and lookup ----

        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else if (c is Camera cam) cameras.Add(cam);
            else if (c is Collider2D col) colliders.Add(col);
        }

        internal static Object Find(Type type)
        {
            foreach (var g in objects)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) return g;
                foreach (var c in g.components) if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a component type");
            if (typeof(Transform).IsAssignableFrom(type))
                return type.IsInstanceOfType(g.tf) ? g.tf : ReplaceTransform(g, type);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && !t.IsAbstract && g.GetComponent(t) == null) AddComponent(g, t);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(g, c);
            if (g.activeInHierarchy)
            {
                if (c is ParticleSystem ps && ps.playOnAwake) ps.Restart();
                Wake(c);
            }
            return c;
        }

        static Transform ReplaceTransform(GameObject g, Type type)
        {
            Transform old = g.tf, t = (Transform)Activator.CreateInstance(type, true);
            t.lp = old.lp; t.lr = old.lr; t.ls = old.ls; t.par = old.par;
            t.children.AddRange(old.children);
            foreach (var child in t.children) child.par = t;
            if (old.par != null) old.par.children[old.par.children.IndexOf(old)] = t;
            t.go = g;
            g.components[g.components.IndexOf(old)] = t;
            g.tf = t;
            old.destroyed = true;
            return t;
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // Calls a Unity message declared on the script or a base class (any access level); exceptions are logged as Unity does.
        internal static object Send(MonoBehaviour mb, string message, object argument = null)
        {
            var key = (mb.GetType(), message);
            if (!messages.TryGetValue(key, out var method)) messages[key] = method = FindMessage(key.Item1, message);
            if (method == null) return null;
            try { return method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(all))
                {
                    if (m.Name != message || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 || ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Collider2D))) return m;
                }
            return null;
        }

        // ---- activation ----

        // Runs a change that may alter activeInHierarchy below root: every flag changes first, then the messages run
        // (OnDisable for what went inactive, then Awake/OnEnable for what became active, depth first).
        internal static void ChangeActivity(GameObject root, Action change)
        {
            var tree = new List<GameObject>();
            root.Collect(tree, true);
            var was = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            var on = new List<GameObject>();
            var off = new List<GameObject>();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now && !was[i]) on.Add(tree[i]);
                else if (!now && was[i]) off.Add(tree[i]);
            }
            foreach (var g in off)
            {
                foreach (var c in g.components.ToArray()) Sleep(c);
                foreach (var c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    else if (c is ParticleSystem ps) ps.Clear();
                }
            }
            foreach (var g in on)
                foreach (var c in g.components)
                    if (c is ParticleSystem ps && ps.playOnAwake) ps.Restart();
            foreach (var g in on)
                foreach (var c in g.components.ToArray()) Wake(c);
        }

        // Brings a behaviour up to date with an active object: Awake once, then OnEnable if enabled.
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.live && !mb.destroyed && mb.go.activeInHierarchy) { mb.live = true; Send(mb, "OnEnable"); }
        }

        internal static void Sleep(Component c)
        {
            if (c is MonoBehaviour mb && mb.live) { mb.live = false; Send(mb, "OnDisable"); }
        }

        // ---- destruction (at the end of the frame) ----

        internal static void Destroy(Object o)
        {
            if (o == null) return;
            if (o is Transform) { Debug.LogError("Destroying the Transform of " + o.name + " is not permitted; destroy the GameObject"); return; }
            if (!doomed.Contains(o)) doomed.Add(o);
        }

        static void DestroyPending()
        {
            if (doomed.Count == 0) return;
            while (doomed.Count > 0)
            {
                var batch = doomed.ToArray();
                doomed.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var tree = new List<GameObject>();
                g.Collect(tree, true);
                foreach (var x in tree) foreach (var c in x.components.ToArray()) Sleep(c);
                foreach (var x in tree)
                    foreach (var c in x.components.ToArray())
                        if (c is MonoBehaviour mb)
                        {
                            mb.StopAllCoroutines();
                            if (mb.awoken) Send(mb, "OnDestroy");
                        }
                if (g.tf.par != null) g.tf.par.children.Remove(g.tf);
                foreach (var x in tree)
                {
                    x.destroyed = true;
                    foreach (var c in x.components) c.destroyed = true;
                }
            }
            else if (o is Component c)
            {
                Sleep(c);
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException("routine");
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb };
            c.stack.Add(routine);
            mb.routines.Add(c);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.stopped = true;
            c.owner.routines.Remove(c);
        }

        // Runs the coroutine to its next yield and records what it waits for.
        static void Resume(Coroutine c)
        {
            while (!c.stopped && !c.finished)
            {
                var top = c.stack[c.stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.stack.Clear(); more = false; }
                if (c.stopped) return;
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.RemoveAt(c.stack.Count - 1);
                    if (c.stack.Count > 0) continue;
                    c.finished = true;
                    c.owner.routines.Remove(c);
                    foreach (var w in c.waiters.ToArray()) Resume(w);
                    c.waiters.Clear();
                    return;
                }
                object y = top.Current;
                c.frame = Time.frameCount;
                if (y is IEnumerator nested) { c.stack.Add(nested); continue; }
                if (y is Coroutine other)
                {
                    if (other.finished) continue;
                    c.kind = 2;
                    other.waiters.Add(c);
                    return;
                }
                if (y is WaitForSeconds wait) { c.kind = 1; c.resumeAt = Time.now + wait.seconds; return; }
                // WaitForEndOfFrame also falls here and waits for the next frame, whereas Unity
                // resumes it at the end of the current frame.
                c.kind = 0; // null and anything else: next frame
                return;
            }
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.stopped || c.finished || c.frame >= Time.frameCount) continue;
                if (c.kind == 0 || c.kind == 1 && Time.now + 1e-6 >= c.resumeAt) Resume(c);
            }
            coroutines.RemoveAll(c => c.stopped || c.finished);
        }

        // ---- Instantiate: clone the hierarchy, copy serialised fields, remap references into the clone ----

        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
            var src = original as GameObject ?? (original as Component)?.go;
            // Any Object other than a Material, GameObject or Component throws here, whereas
            // Unity's Instantiate also clones non-scene objects such as ScriptableObjects.
            if (src == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = Build(src, map);
            root.name = src.name + "(Clone)";
            root.tf.lp = src.tf.position;
            root.tf.lr = src.tf.rotation;
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
            if (src.selfActive) root.SetActive(true);
            return map[original];
        }

        // Makes the clone's objects and components (inactive, no messages yet).
        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.selfActive = false;
            map[src] = g;
            if (src.tf.GetType() != g.tf.GetType()) ReplaceTransform(g, src.tf.GetType());
            map[src.tf] = g.tf;
            g.tf.lp = src.tf.lp; g.tf.lr = src.tf.lr; g.tf.ls = src.tf.ls;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(g, copy);
                map[c] = copy;
            }
            foreach (var child in src.tf.children)
            {
                var cg = Build(child.go, map);
                cg.tf.par = g.tf;
                g.tf.children.Add(cg.tf);
                cg.selfActive = child.go.selfActive;
            }
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Public and [SerializeField] instance fields of serialisable types, base classes included.
        static FieldInfo[] SerialisedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var found = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(all))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
                        && !f.Name.StartsWith("<") && Serialisable(f.FieldType))
                        found.Add(f);
            return fieldCache[type] = found.ToArray();
        }

        static bool Serialisable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialisable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialisable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerialisedFields(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field of a [Serializable] class stays null in the clone, whereas Unity's
            // serialiser has no null for such classes and gives the clone a fresh default
            // instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (depth > 10) return null; // as Unity, serialisation stops at a fixed depth
            if (v is Array a)
            {
                var e = t.GetElementType();
                if (e.IsPrimitive || e.IsEnum || e == typeof(string) || e.IsValueType && e.Namespace == "UnityEngine") return a.Clone();
                var copy = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            object clone = t.IsValueType ? v // v is a fresh box here
                : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }
    }
}
