// Stand-in for the Unity player's own loop (the engine is not rebuilt here; this class is the
// harness's API, not Unity's): the frame loop and lifecycle calls, coroutines and Invoke, scene
// loading from a table of scene builders with the binding of inspector fields, prefabs, cloning,
// the log, and the typed-command console that stands in for the touch screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        public static bool HasQuit { get; private set; }
        public static List<Exception> Errors = new List<Exception>();
        public static TextWriter LogEcho;                    // also gets every log line when set
        public static TextWriter Out = Console.Out;          // where the console's answers go
        public static List<Texture2D> Textures = new List<Texture2D>();   // every one made, so a test sees it released

        enum Mode { Live, Placing, Asset }
        static Mode mode = Mode.Live;
        internal static List<GameObject> objects = new List<GameObject>();
        static List<GameObject> placed = new List<GameObject>();
        static List<Object> toDestroy = new List<Object>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Invocation> invokes = new List<Invocation>();
        static List<AsyncOperation> loads = new List<AsyncOperation>();
        static Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
        static HashSet<KeyValuePair<Component, string>> keepEmpty = new HashSet<KeyValuePair<Component, string>>();
        static HashSet<GameObject> held = new HashSet<GameObject>();   // pressed by "press", not yet released
        static Dictionary<Tuple<Type, string, bool>, MethodInfo> methods = new Dictionary<Tuple<Type, string, bool>, MethodInfo>();
        static bool inFrame, quitAsked;
        static string levelAsked;

        class Invocation { public MonoBehaviour owner; public string method; public double at; }

        // ---- the harness ----

        public static void Reset(string persistentDataPath)
        {
            objects.Clear(); placed.Clear(); toDestroy.Clear(); coroutines.Clear(); invokes.Clear(); loads.Clear();
            prefabCache.Clear(); keepEmpty.Clear(); held.Clear(); Errors.Clear(); Textures.Clear();
            mode = Mode.Live;
            inFrame = quitAsked = HasQuit = false;
            levelAsked = null;
            Time.Reset();
            Input.Reset();
            Random.InitState(0);
            Application.loadedLevelName = "";
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
        }

        public static void KeepEmpty(Component c, string field) { keepEmpty.Add(new KeyValuePair<Component, string>(c, field)); }

        public static void WriteLog(string line)
        {
            if (LogEcho != null) LogEcho.WriteLine(line);
        }

        public static void LoadScene(string name)
        {
            if (inFrame) levelAsked = name;
            else DoLoad(name);
        }

        internal static void AddLoad(AsyncOperation op) { loads.Add(op); }

        public static void Frames(int n) { for (int i = 0; i < n && !HasQuit; i++) Frame(); }
        public static void RunSeconds(float s) { Frames(Math.Max(1, (int)Math.Ceiling(s / FrameTime - 1e-3))); }

        public static void Quit()
        {
            if (inFrame) { quitAsked = true; return; }
            if (HasQuit) return;
            HasQuit = true;
            ForAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            foreach (GameObject go in objects.ToArray()) if ((object)go.transform.parentT == null) DestroyNow(go);
            objects.RemoveAll(go => go.destroyed);
        }

        static void ForAll(string method, object arg)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c.awoken && !c.destroyed) Call(c, method, arg, arg != null);
        }

        // ---- the frame ----

        public static void Frame()
        {
            if (HasQuit) return;
            inFrame = true;
            Time.BeginFrame();
            Input.BeginFrame();
            Phase("Start");
            float dt = Time.deltaTime;
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Phase("FixedUpdate");
            }
            Time.deltaTime = dt;
            Phase("Update");
            RunInvokes();
            RunCoroutines(false);
            Phase("LateUpdate");
            Render();
            RunCoroutines(true);
            foreach (AsyncOperation op in loads.ToArray())
            {
                // Progress stays 0.5 here until the load completes at the end of its second frame,
                // then jumps to 1 and the level switches as that frame ends; Unity's progress
                // follows the real load.
                op.progress = 0.5f;
                if (--op.framesLeft > 0) continue;
                loads.Remove(op);
                levelAsked = op.level;
                op.progress = 1f;
                op.isDone = true;
            }
            FlushDestroy();
            inFrame = false;
            if (levelAsked != null) { string l = levelAsked; levelAsked = null; DoLoad(l); }
            if (quitAsked) Quit();
        }

        static void Phase(string method)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.enabledCalled || c.destroyed) continue;
                    if (method == "Start") { if (c.started) continue; c.started = true; }
                    else if (!c.started) continue;
                    Call(c, method);
                }
        }

        // Image effects: each enabled camera hands its image to the OnRenderImage of the enabled
        // scripts on its object, as Unity does after LateUpdate; nothing is drawn.
        static void Render()
        {
            foreach (Camera cam in Object.FindObjectsOfType(typeof(Camera)))
            {
                if (!cam.enabled) continue;
                foreach (Component c in cam.gameObject.components.ToArray())
                {
                    MethodInfo m = c.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (m == null || !c.enabledCalled || c.destroyed) continue;
                    // Each call gets two new empty RenderTextures, where Unity passes the camera's
                    // rendered image as the source.
                    try { m.Invoke(c, new object[] { new RenderTexture(), new RenderTexture() }); }
                    catch (TargetInvocationException e) { Error(e.InnerException); }
                }
            }
        }

        // A method by name, public or not, of the most derived class: without parameters, or (for a
        // message that carries a value) with one parameter or none.
        static MethodInfo FindMethod(Type type, string name, bool hasArg)
        {
            Tuple<Type, string, bool> key = Tuple.Create(type, name, hasArg);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (int want = hasArg ? 1 : 0; found == null && want >= 0; want--)
                for (Type t = type; found == null && t != typeof(Object); t = t.BaseType)
                    found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == name && m.GetParameters().Length == want);
            methods[key] = found;
            return found;
        }

        static void Call(Component c, string name) { Call(c, name, null, false); }

        static void Call(Component c, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, hasArg);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                object r = m.Invoke(c, args);
                if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
            }
            catch (Exception e) { Error(e is TargetInvocationException ? e.InnerException : e); }
        }

        static void Error(Exception e)
        {
            Errors.Add(e);
            WriteLog("Exception: " + e);
        }

        // A message is handled as within a frame (the console's input too, as NGUI delivers it from
        // Update): a level or quit asked meanwhile waits for the end of the frame.
        internal static void Send(GameObject go, string method, object value, bool hasValue)
        {
            bool was = inFrame;
            inFrame = true;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Call(c, method, value, hasValue);
            inFrame = was;
        }

        // ---- objects: waking, sleeping, destroying ----

        internal static void Register(GameObject go)
        {
            if (mode == Mode.Asset) { go.asset = true; return; }
            objects.Add(go);
            if (mode == Mode.Placing) placed.Add(go);
        }

        static bool IsLive(GameObject go) { return mode == Mode.Live && !go.asset && !go.destroyed; }

        internal static void WakeComponent(Component c)
        {
            if (!IsLive(c.gameObject) || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.enabledCalled && c.isEnabled && !c.destroyed && c.gameObject.activeInHierarchy) { c.enabledCalled = true; Call(c, "OnEnable"); }
        }

        internal static void DisableComponent(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Call(c, "OnDisable");
        }

        static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) WakeComponent(c);
            foreach (Transform child in go.transform) WakeTree(child.gameObject);
        }

        static void SleepTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) DisableComponent(c);
            foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner.gameObject, go)) co.done = true;
            foreach (Transform child in go.transform) SleepTree(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!IsLive(go) || was == go.activeInHierarchy) return;
            if (was) SleepTree(go);
            else WakeTree(go);
        }

        internal static void Destroy(Object o, bool now)
        {
            if ((object)o == null || o.destroyed) return;
            if (!(o is GameObject) && !(o is Component)) { o.destroyed = true; return; }
            if (now) DestroyNow(o);
            else if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void FlushDestroy()
        {
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            objects.RemoveAll(go => go.destroyed);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            Component comp = o as Component;
            if (comp != null && !(comp is Transform))
            {
                DisableComponent(comp);
                if (comp.awoken) Call(comp, "OnDestroy");
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                return;
            }
            GameObject go = comp != null ? comp.gameObject : (GameObject)o;
            SleepTree(go);
            DestroyTree(go);
            if ((object)go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy) { WriteLog("Error: coroutine not started: " + owner.name + " is inactive"); return null; }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; break; }
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Error(ex); co.done = true; break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.waitFor = y;
                co.frame = Time.frameCount;
                return;
            }
            coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) { co.done = true; coroutines.Remove(co); continue; }
                object w = co.waitFor;
                bool ready;
                // Any value other than these resumes on the next frame's pass, so a WaitForSeconds
                // would not wait out its time as it does in Unity.
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
                else if (w is Coroutine) ready = ((Coroutine)w).done;
                else ready = co.frame < Time.frameCount;
                if (ready) Step(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.now + time });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.at > Time.now || !i.owner.gameObject.activeInHierarchy) continue;
                invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        // ---- scenes, prefabs and the binding of inspector fields ----

        static void DoLoad(string name)
        {
            Action build;
            if (!Scenes.TryGetValue(name, out build)) { WriteLog("Error: no scene named " + name); return; }
            bool was = inFrame;
            inFrame = true;   // a level or quit asked for meanwhile waits for the end of a frame
            foreach (GameObject go in objects.ToArray())
                if ((object)go.transform.parentT == null && !go.keep) DestroyNow(go);
            objects.RemoveAll(go => go.destroyed);
            coroutines.RemoveAll(co => co.owner.destroyed);
            Application.loadedLevelName = name;
            placed = new List<GameObject>();
            mode = Mode.Placing;
            build();
            Bind(placed);
            mode = Mode.Live;
            foreach (GameObject go in placed.ToArray()) WakeTree(go);
            inFrame = was;
        }

        internal static GameObject LoadPrefab(string path)
        {
            GameObject root;
            Func<GameObject> build;
            if (prefabCache.TryGetValue(path, out root) || !Prefabs.TryGetValue(path, out build)) return root;
            Mode was = mode;
            mode = Mode.Asset;
            root = build();
            List<GameObject> all = new List<GameObject>();
            foreach (Component t in root.GetComponentsInChildren(typeof(Transform), true)) all.Add(t.gameObject);
            Bind(all);
            mode = was;
            prefabCache[path] = root;
            return root;
        }

        internal static Object MakeAsset(Type type)
        {
            Mode was = mode;
            mode = Mode.Asset;
            Object o = (Object)Activator.CreateInstance(type, true);
            mode = was;
            return o;
        }

        static bool Serialized(FieldInfo f)
        {
            return f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), false);
        }

        // Fills the null GameObject, Transform and component fields of the placed components, as the
        // scene file would have: with the one placed script of that type, else a new blank child.
        static void Bind(List<GameObject> objs)
        {
            // Unity leaves a field the scene did not set at null. Here each such field, unless
            // Engine.KeepEmpty named it, is filled, and a new component made for it has its own
            // fields bound in turn. A type already made along the same chain is not made again,
            // which stops a type that holds itself from recursing forever. With no placed script
            // of a type, or with two, a blank child is made instead.
            List<Component> placedComps = new List<Component>();
            foreach (GameObject go in objs) placedComps.AddRange(go.components);
            Queue<KeyValuePair<Component, List<Type>>> queue = new Queue<KeyValuePair<Component, List<Type>>>();
            foreach (Component c in placedComps) queue.Enqueue(new KeyValuePair<Component, List<Type>>(c, new List<Type>()));
            Assembly stubs = typeof(Component).Assembly;
            while (queue.Count > 0)
            {
                Component c = queue.Peek().Key;
                List<Type> chain = queue.Dequeue().Value;
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Type ft = f.FieldType;
                        if (!Serialized(f) || (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))) continue;
                        if (f.GetValue(c) != null || keepEmpty.Contains(new KeyValuePair<Component, string>(c, f.Name))) continue;
                        object v = null;
                        if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly != stubs)
                        {
                            List<Component> same = placedComps.FindAll(p => ft.IsInstanceOfType(p));
                            if (same.Count == 1) v = same[0];
                        }
                        if (v == null && !ft.IsAbstract && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour) && !chain.Contains(ft))
                        {
                            GameObject go = new GameObject(f.Name);
                            go.blank = true;
                            go.transform.SetParent(c.transform, false);
                            if (ft == typeof(GameObject)) v = go;
                            else if (ft == typeof(Transform)) v = go.transform;
                            else
                            {
                                Component added = go.AddComponent(ft);
                                List<Type> next = new List<Type>(chain);
                                next.Add(ft);
                                queue.Enqueue(new KeyValuePair<Component, List<Type>>(added, next));
                                v = added;
                            }
                        }
                        if (v != null) f.SetValue(c, v);
                    }
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            Component comp = original as Component;
            GameObject source = comp != null ? comp.gameObject : original as GameObject;
            if ((object)source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject root = CloneTree(source, null, map, sources);
            root.name = source.name + "(Clone)";
            // Every instance field of the copied scripts is carried over, private unserialized
            // ones too, where Unity's Instantiate copies only serialized fields and leaves the
            // rest at their initial values. The copies are made without running a constructor, so
            // field initializers never run on them.
            foreach (Component s in sources)
                for (Type t = s.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!typeof(Delegate).IsAssignableFrom(f.FieldType))   // Unity keeps no delegates in a copy
                            f.SetValue(map[s], Remap(f.GetValue(s), map));
            if (mode == Mode.Live) WakeTree(root);
            return comp != null ? (Object)map[comp] : root;
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject d = new GameObject(s.name);
            d.tag = s.tag;
            d.layer = s.layer;
            d.activeSelfValue = s.activeSelfValue;
            d.blank = s.blank;
            map[s] = d;
            map[s.transform] = d.transform;
            Transform dt = d.transform;
            dt.localPosition = s.transform.localPosition;
            dt.localRotation = s.transform.localRotation;
            dt.localScale = s.transform.localScale;
            if ((object)parent != null) { dt.parentT = parent; parent.children.Add(dt); }
            foreach (Component c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                n.gameObject = d;
                d.components.Add(n);
                map[c] = n;
                sources.Add(c);
            }
            foreach (Transform child in s.transform) CloneTree(child.gameObject, dt, map, sources);
            return d;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            object m;
            if (v == null) return null;
            if (map.TryGetValue(v, out m)) return m;
            Array a = v as Array;
            if (a != null)
            {
                Array n = (Array)a.Clone();
                if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < n.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            Type lt = v.GetType();
            if (lt.IsGenericType && lt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(lt);
                foreach (object x in (IList)v) n.Add(Remap(x, map));
                return n;
            }
            return v;
        }

        // ---- the console ----

        public static void RunConsole(TextReader input, TextWriter output)
        {
            Out = output;
            string line;
            while ((line = input.ReadLine()) != null)
                if (!Command(line)) return;
            Quit();
        }

        // One console line; false once the game has quit.
        public static bool Command(string line)
        {
            if (HasQuit) return false;
            string[] p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) return true;
            string rest = line.Trim().Substring(p[0].Length).Trim();
            GameObject go;
            switch (p[0])
            {
                case "tap":
                case "press":
                case "release":
                    if ((object)(go = Target(rest)) == null) break;
                    if (p[0] != "release") go.SendMessage("OnPress", true);
                    if (p[0] == "press") held.Add(go); else held.Remove(go);
                    if (p[0] == "tap") Frame();
                    if (p[0] != "press") { go.SendMessage("OnPress", false); go.SendMessage("OnClick"); }
                    break;
                case "drag":
                    if (p.Length < 4) { Out.WriteLine("usage: drag NAME DX DY"); break; }
                    if ((object)(go = Target(string.Join(" ", p, 1, p.Length - 3))) == null) break;
                    bool down = held.Contains(go);   // a finger put down by "press" stays down
                    if (!down) go.SendMessage("OnPress", true);
                    go.SendMessage("OnDrag", new Vector2(float.Parse(p[p.Length - 2], CultureInfo.InvariantCulture), float.Parse(p[p.Length - 1], CultureInfo.InvariantCulture)));
                    if (!down) go.SendMessage("OnPress", false);
                    break;
                case "key":
                    KeyCode k;
                    if (p.Length > 1 && Enum.TryParse(p[1], true, out k)) { Input.Press(k); Frame(); }
                    else Out.WriteLine("unknown key: " + rest);
                    break;
                case "wait":
                    RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Quit();
                    return false;
                default:
                    Out.WriteLine("unknown command: " + line.Trim());
                    break;
            }
            Frame();
            return !HasQuit;
        }

        static GameObject Target(string name)
        {
            GameObject go = GameObject.Find(name);
            if ((object)go == null) Out.WriteLine("no active object: " + name);
            return go;
        }

        static void Show()
        {
            Out.WriteLine("scene: " + Application.loadedLevelName);
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Behaviour && !((Behaviour)c).enabled) continue;
                    PropertyInfo pi = c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
                    FieldInfo fi = c.GetType().GetField("text", BindingFlags.Public | BindingFlags.Instance);
                    object text = pi != null && pi.PropertyType == typeof(string) ? pi.GetValue(c) : fi != null && fi.FieldType == typeof(string) ? fi.GetValue(c) : null;
                    if (!string.IsNullOrEmpty((string)text)) Out.WriteLine(PathOf(go.transform) + ": " + text);
                }
            }
        }

        static string PathOf(Transform t) { return (object)t.parentT == null ? t.name : PathOf(t.parentT) + "/" + t.name; }
    }
}
