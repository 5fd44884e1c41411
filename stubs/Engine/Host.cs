// Stand-in for the Unity player loop (not Unity's API): the start and the tests drive the engine
// through Host. It keeps the scene, runs one frame at a time (Awake, Start, Update, coroutines,
// Invoke, OnGUI, collision and trigger messages, end-of-frame destroys and level loads), sends
// messages by reflection and makes the deep copies of Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene one frame per Step, in a fixed order. Each frame starts every new behaviour,
    /// then runs FixedUpdate and Update, due invocations, waiting coroutines and OnGUI, then sends
    /// collision messages, and finally carries out the queued destroys and level loads. Awake calls
    /// are held while an Instantiate copy or a level is being built, and they run once the whole
    /// hierarchy exists. Instantiate copies each component, remapping references that point inside
    /// the copied hierarchy to the new objects and giving every copy its own Material.
    /// </summary>
    public static class Host
    {
        static List<GameObject> scene = new List<GameObject>();
        static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static int holdAwake;
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Invocation> invocations = new List<Invocation>();
        static List<Object> destroys = new List<Object>();
        static List<KeyValuePair<string, bool>> levels = new List<KeyValuePair<string, bool>>();
        static HashSet<long> touching = new HashSet<long>();
        static Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
        internal static Vector2? finger;

        /// <summary>Set by the start: builds the objects of a level (the scenes are not written).</summary>
        public static Action<string> LevelBuilder;
        /// <summary>Runs at the start of every frame (the network stand-in delivers its messages here).</summary>
        public static Action FrameStarted;
        /// <summary>Exceptions thrown by scripts; like the engine, the frame goes on after one.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static int frameCount;

        class Invocation { public MonoBehaviour target; public string method; public float time; public float repeat; }

        public static IEnumerable<GameObject> SceneObjects { get { return scene.FindAll(go => !go.destroyed); } }

        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            MakeAsset(go);
            return go;
        }

        public static void SetTouch(Vector2? position) { finger = position; }

        /// <summary>Text typed on the on-screen keyboard or into the text field.</summary>
        public static string typedText
        {
            set { GUI.typed = value; iPhoneKeyboard.Type(value); }
        }

        public static void Reset()
        {
            foreach (GameObject go in scene.ToArray()) DestroyNow(go);
            scene.Clear(); pendingAwake.Clear(); coroutines.Clear(); invocations.Clear(); destroys.Clear(); levels.Clear(); touching.Clear(); Errors.Clear();
            holdAwake = 0; finger = null; frameCount = 0; GUI.typed = null;
            Time.Reset();
            Input.Update();
        }

        internal static void Register(GameObject go) { scene.Add(go); }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            scene.Remove(go);
            foreach (Transform child in go.transform.Children()) MakeAsset(child.gameObject);
        }

        internal static GameObject GameObjectOf(Object o) { return o is GameObject ? (GameObject)o : o is Component ? ((Component)o).gameObject : null; }

        static bool Live(MonoBehaviour mb) { return mb && mb.gameObject && !mb.gameObject.isAsset && mb.gameObject.active; }

        // ---------------------------------------------------------------- Awake

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.isAsset) return;
            if (holdAwake > 0) pendingAwake.Add(mb);
            else if (c.gameObject.active) Awake(mb);
        }

        internal static void Activated(GameObject go)
        {
            if (holdAwake > 0 || go.isAsset) return;
            foreach (Component c in go.components.ToArray()) { MonoBehaviour mb = c as MonoBehaviour; if (mb && !mb.awoken && go.activeInHierarchy) Awake(mb); }
            foreach (Transform child in go.transform.Children()) if (child.gameObject.activeSelf) Activated(child.gameObject);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake", null, false);
        }

        static void Hold() { holdAwake++; }

        static void Release()
        {
            if (--holdAwake > 0) return;
            while (pendingAwake.Count > 0)
            {
                MonoBehaviour mb = pendingAwake[0];
                pendingAwake.RemoveAt(0);
                if (Live(mb)) Awake(mb);
            }
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (methods.TryGetValue(key, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(o => o.GetParameters().Length == m.GetParameters().Length)) list.Add(m);
            return methods[key] = list.ToArray();
        }

        /// <summary>Calls the method on one behaviour, as SendMessage does; a method that returns
        /// IEnumerator is started as a coroutine. Returns whether a receiver was found.</summary>
        internal static bool Call(Component c, string name, object value, bool hasValue)
        {
            MethodInfo chosen = null;
            object[] args = null;
            foreach (MethodInfo m in Methods(c.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && hasValue && (value == null || ps[0].ParameterType.IsInstanceOfType(value) || value is IConvertible && ps[0].ParameterType.IsPrimitive))
                {
                    chosen = m;
                    args = new object[] { value == null || ps[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, ps[0].ParameterType) };
                    break;
                }
                if (ps.Length == 0) { chosen = m; args = new object[0]; }
                else if (!hasValue && chosen == null) { chosen = m; args = new object[] { ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null }; }
            }
            if (chosen == null) return false;
            try
            {
                object result = chosen.Invoke(c, args);
                if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
            }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
            return true;
        }

        internal static void Fail(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        internal static bool Send(GameObject go, string name, object value, bool hasValue)
        {
            if (!go || !go.active) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) received |= Call(c, name, value, hasValue);
            return received;
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            co.resumeAt = -1;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Fail(e); co.stack.Clear(); break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                else co.waitFor = y ?? frameCount;
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            if (co.resumeAt >= 0) return Time.time >= co.resumeAt;
            if (co.waitFor is Coroutine) return ((Coroutine)co.waitFor).done;
            if (co.waitFor is WWW) return ((WWW)co.waitFor).isDone;
            return !(co.waitFor is int) || (int)co.waitFor < frameCount;
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invocations.Add(new Invocation { target = target, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invocations.RemoveAll(i => i.target == (object)target && i.method == method);
        }

        // ---------------------------------------------------------------- destroy, instantiate, levels

        internal static void Destroy(Object obj)
        {
            if (obj) destroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform.Children()) DestroyNow(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            Transform parent = go.transform.parent;
            if (!ReferenceEquals(parent, null)) parent.children.Remove(go.transform);
            scene.Remove(go);
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = GameObjectOf(original);
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            Hold();
            try
            {
                GameObject root = Clone(source, map, pairs);
                root.name = source.name + "(Clone)";
                Func<object, object> remap = null;
                remap = v =>
                {
                    object m;
                    if (v != null && map.TryGetValue(v, out m)) return m;
                    if (v is Material) return ((Material)v).Copy();
                    if (v is Object[]) { Array a = (Array)((Array)v).Clone(); for (int i = 0; i < a.Length; i++) a.SetValue(remap(a.GetValue(i)), i); return a; }
                    return v;
                };
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    p.Key.CopyTo(p.Value, remap);
                    if (p.Key is Behaviour) ((Behaviour)p.Value).enabled = ((Behaviour)p.Key).enabled;
                }
                return original is GameObject ? root : (Object)map[original];
            }
            finally { Release(); }
        }

        static GameObject Clone(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.active = source.active;
            map[source] = go;
            foreach (Component c in source.components)
            {
                Component copy = c is Transform ? go.transform : go.AddComponent(c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transform.Children())
                Clone(child.gameObject, map, pairs).transform.parent = go.transform;
            return go;
        }

        internal static void LoadLevel(string name, bool additive) { levels.Add(new KeyValuePair<string, bool>(name, additive)); }

        static void LoadLevels()
        {
            while (levels.Count > 0)
            {
                KeyValuePair<string, bool> level = levels[0];
                levels.RemoveAt(0);
                if (!level.Value)
                    foreach (GameObject go in scene.ToArray())
                        if (!go.transform.root.gameObject.kept) DestroyNow(go);
                Application.loadedLevelName = level.Key;
                Hold();
                try { if (LevelBuilder != null) LevelBuilder(level.Key); }
                finally { Release(); }
            }
        }

        // ---------------------------------------------------------------- the frame

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in scene.ToArray())
                if (go.active && !go.destroyed)
                    foreach (Component c in go.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb && mb.awoken && mb.enabled) list.Add(mb);
                    }
            return list;
        }

        /// <summary>Runs one frame of deltaTime seconds (scaled by Time.timeScale).</summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            Time.Advance(deltaTime);
            Input.Update();
            if (FrameStarted != null) FrameStarted();
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.started && Live(mb)) { mb.started = true; Call(mb, "Start", null, false); }
            foreach (MonoBehaviour mb in behaviours)
                if (Live(mb) && mb.enabled) { Call(mb, "FixedUpdate", null, false); Call(mb, "Update", null, false); }
            foreach (Invocation inv in invocations.ToArray())
            {
                if (inv.time > Time.time || !invocations.Contains(inv)) continue;
                inv.time += Math.Max(inv.repeat, 0.0001f);
                if (Live(inv.target)) Call(inv.target, inv.method, null, false);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !Live(co.owner)) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
            // OnGUI is called once per frame, after coroutines, while Unity calls it for each GUI
            // event and so at least twice a frame.
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Call(mb, "OnGUI", null, false);
            Collisions();
            foreach (Object d in destroys) DestroyNow(d);
            destroys.Clear();
            LoadLevels();
        }

        static bool Listens(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour && (Methods(c.GetType(), "OnCollisionEnter").Length > 0 || Methods(c.GetType(), "OnTriggerEnter").Length > 0)) return true;
            return false;
        }

        /// <summary>OnCollisionEnter / OnTriggerEnter when two colliders start to overlap (in x and y:
        /// the game is flat), at least one of them on an object whose script listens.</summary>
        static void Collisions()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in scene)
            {
                Collider c = go.active ? go.collider : null;
                if (c && c.enabled) colliders.Add(c);
            }
            HashSet<long> now = new HashSet<long>();
            List<Collider[]> entered = new List<Collider[]>();
            // Only the start of an overlap is reported: no OnCollisionStay or OnCollisionExit is
            // sent. Unlike Unity, no Rigidbody is needed, so any two enabled colliders raise the
            // message as soon as one of them has a listening script.
            foreach (Collider a in colliders)
            {
                if (!Listens(a.gameObject)) continue;
                Bounds ab = a.bounds;
                foreach (Collider b in colliders)
                {
                    if (a == b) continue;
                    Bounds bb = b.bounds;
                    if (ab.min.x > bb.max.x || ab.max.x < bb.min.x || ab.min.y > bb.max.y || ab.max.y < bb.min.y) continue;
                    int ia = a.GetHashCode(), ib = b.GetHashCode();
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    if (now.Add(key) && !touching.Contains(key)) entered.Add(new Collider[] { a, b });
                }
            }
            touching = now;
            foreach (Collider[] pair in entered)
            {
                bool trigger = pair[0].isTrigger || pair[1].isTrigger;
                for (int i = 0; i < 2; i++)
                {
                    Collider self = pair[i], other = pair[1 - i];
                    if (!self || !other) continue;
                    if (trigger) Send(self.gameObject, "OnTriggerEnter", other, true);
                    else Send(self.gameObject, "OnCollisionEnter", new Collision(other), true);
                }
            }
        }
    }
}
