// Stand-in for Unity's player loop and scene loading, and the driver that the host example and
// the tests use to run it (Unity has no such class). Time is simulated: every frame is FrameTime
// long. A frame: Start for scripts not started yet, Update, due Invokes, due
// coroutines, then the objects Destroy was called on go, then requested scenes load.
// Awake and OnEnable run when a script is added to an active object or its object becomes active;
// before Awake, every public or [SerializeField] field left null gets its blank object (a child
// named after the field, or for a game script type the scene's existing one), strings "" and
// arrays/lists empty, as a blank scene would hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game time of one frame (Time.deltaTime).</summary>
        public const float FrameTime = 0.02f;

        /// <summary>The scene names the game asked SceneManager for, in order.</summary>
        public static readonly List<string> SceneRequests = new List<string>();

        /// <summary>Exceptions thrown by scripts (messages, Invokes, coroutines); each is also logged.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static int frame;
        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Ticked = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        private static readonly List<Object> s_ToDestroy = new List<Object>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> s_SceneLoads = new List<KeyValuePair<string, AsyncOperation>>();
        private static readonly List<Component> s_Loaded = new List<Component>();
        private static bool s_Loading;
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        private static readonly Dictionary<KeyValuePair<Type, bool>, FieldInfo[]> s_Fields = new Dictionary<KeyValuePair<Type, bool>, FieldInfo[]>();

        private class InvokeCall
        {
            public MonoBehaviour owner;
            public string method;
            public int due;
            public int every;
        }

        /// <summary>The live root objects, in the order they became roots.</summary>
        public static GameObject[] Roots { get { return s_Roots.ToArray(); } }

        /// <summary>Sets what loading the scene of that name builds (its root objects and components).</summary>
        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        /// <summary>Loads a scene now: the roots not kept by DontDestroyOnLoad go, the scene is built,
        /// then its fields are filled and its active scripts get Awake/OnEnable.</summary>
        public static void LoadScene(string name)
        {
            Action build = s_Scenes[name];
            foreach (GameObject root in s_Roots.ToArray())
                if (!root._dont_destroy)
                    DestroyNow(root);
            s_Loading = true;
            try
            {
                build();
                for (int i = 0; i < s_Loaded.Count; i++)
                    Fill(s_Loaded[i]);
            }
            finally
            {
                s_Loading = false;
            }
            Component[] added = s_Loaded.ToArray();
            s_Loaded.Clear();
            foreach (Component c in added)
                if (c is MonoBehaviour mb)
                    RefreshBehaviour(mb);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        /// <summary>Runs frames until that much game time has passed.</summary>
        public static void RunSeconds(float seconds)
        {
            RunFrames(Frames(seconds, 0));
        }

        /// <summary>Destroys every object (OnDestroy runs), drops pending work, sets the time to 0 and
        /// starts Random anew. The registered scenes stay.</summary>
        public static void Reset()
        {
            foreach (GameObject root in s_Roots.ToArray())
                DestroyNow(root);
            s_Roots.Clear();
            s_Ticked.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_ToDestroy.Clear();
            s_SceneLoads.Clear();
            s_Loaded.Clear();
            s_Loading = false;
            frame = 0;
            // Unity seeds Random differently on each run; restarting it from seed 0 makes every
            // run after Reset draw the same sequence.
            Random.InitState(0);
            SceneRequests.Clear();
            Errors.Clear();
        }

        private static void Frame()
        {
            frame++;
            foreach (MonoBehaviour mb in s_Ticked.ToArray())
            {
                if (mb._enabled && !mb._started && !mb._destroyed)
                {
                    mb._started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in s_Ticked.ToArray())
                if (mb._enabled && mb._started && !mb._destroyed)
                    Send(mb, "Update");

            foreach (InvokeCall call in s_Invokes.ToArray())
            {
                if (call.due > frame || !s_Invokes.Contains(call))
                    continue;
                if (call.every > 0)
                    call.due += call.every;
                else
                    s_Invokes.Remove(call);
                Call(call.owner, Method(call.owner.GetType(), call.method));
            }

            foreach (Coroutine co in s_Coroutines.ToArray())
                if (!co._done && co.Ready(frame))
                    co.Step();
            s_Coroutines.RemoveAll(co => co._done);

            while (s_ToDestroy.Count > 0)
            {
                Object[] doomed = s_ToDestroy.ToArray();
                s_ToDestroy.Clear();
                foreach (Object o in doomed)
                    DestroyNow(o);
            }

            while (s_SceneLoads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = s_SceneLoads[0];
                s_SceneLoads.RemoveAt(0);
                // An unregistered name throws KeyNotFoundException here, out of RunFrames, where
                // Unity only logs an error that the scene is not in the build.
                LoadScene(load.Key);
                load.Value._done = true;
            }
        }

        /// <summary>
        /// Unlike Unity's measured time, every wait is rounded up to whole 0.02 s frames: 0.05 s
        /// gives ceil(2.5 − 0.001) = 3 frames, 0.04 s gives ceil(1.999) = 2, and the 1e-3 absorbs
        /// float error that would otherwise turn 2 into 3.
        /// </summary>
        internal static int Frames(float seconds, int min)
        {
            return Math.Max(min, (int)Math.Ceiling(seconds / FrameTime - 1e-3));
        }

        internal static void Report(Exception ex)
        {
            if (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;
            Errors.Add(ex);
            Debug.LogError(ex);
        }

        internal static AsyncOperation RequestScene(string name)
        {
            SceneRequests.Add(name);
            var op = new AsyncOperation { _done = false };
            s_SceneLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        // ---- objects ----

        internal static void AddRoot(GameObject go)
        {
            s_Roots.Add(go);
        }

        internal static Transform NewChild(Transform parent, string name)
        {
            var go = new GameObject(name);
            SetParent(go._transform, parent);
            return go._transform;
        }

        internal static void SetParent(Transform t, Transform p)
        {
            if ((object)p == (object)t._parent)
                return;
            if ((object)t._parent != null)
                t._parent._children.Remove(t);
            else
                s_Roots.Remove(t._game_object);
            t._parent = p;
            if ((object)p != null)
                p._children.Add(t);
            else
                s_Roots.Add(t._game_object);
            Refresh(t._game_object);
        }

        internal static Component Add(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return go._transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (s_Loading)
            {
                s_Loaded.Add(c);
            }
            else
            {
                Fill(c);
                if (c is MonoBehaviour mb)
                    RefreshBehaviour(mb);
            }
            return c;
        }

        private static void Attach(GameObject go, Component c)
        {
            c._game_object = go;
            go._components.Add(c);
            if (c is MonoBehaviour mb && (Method(mb.GetType(), "Start") != null || Method(mb.GetType(), "Update") != null))
                s_Ticked.Add(mb);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component c)
                go = c._game_object;
            // Unity accepts only root objects here and warns for a child; this stub sets the flag
            // on any object, though LoadScene reads it only on roots.
            go._dont_destroy = true;
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj == null || obj._destroyed)
                return;
            if (!s_ToDestroy.Contains(obj))
                s_ToDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
                return;
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                foreach (Transform child in go._transform._children.ToArray())
                    DestroyNow(child._game_object);
                foreach (Component c in go._components.ToArray())
                    Kill(c);
                go._destroyed = true;
                Transform parent = go._transform._parent;
                if ((object)parent != null)
                    parent._children.Remove(go._transform);
                else
                    s_Roots.Remove(go);
            }
            else if (obj is Component c)
            {
                Kill(c);
                c._game_object._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void Kill(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb._enabled)
                {
                    mb._enabled = false;
                    Send(mb, "OnDisable");
                }
                StopCoroutines(mb);
                s_Invokes.RemoveAll(call => call.owner == mb);
                s_Ticked.Remove(mb);
                if (mb._awoken)
                    Send(mb, "OnDestroy");
            }
            c._destroyed = true;
        }

        // ---- activation and messages ----

        internal static void Refresh(GameObject go)
        {
            if (s_Loading)
                return;
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour mb)
                    RefreshBehaviour(mb);
            foreach (Transform child in go._transform._children.ToArray())
                Refresh(child._game_object);
        }

        private static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb._destroyed)
                return;
            if (mb._game_object.activeInHierarchy)
            {
                if (!mb._awoken)
                {
                    mb._awoken = true;
                    Send(mb, "Awake");
                }
                if (!mb._enabled && !mb._destroyed && mb._game_object.activeInHierarchy)
                {
                    mb._enabled = true;
                    Send(mb, "OnEnable");
                }
            }
            else if (mb._enabled)
            {
                mb._enabled = false;
                Send(mb, "OnDisable");
                StopCoroutines(mb);
            }
        }

        private static MethodInfo Method(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (s_Methods.TryGetValue(key, out m))
                return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            s_Methods[key] = m;
            return m;
        }

        private static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = Method(mb.GetType(), message);
            if (m != null)
                Call(mb, m);
        }

        private static void Call(MonoBehaviour mb, MethodInfo m)
        {
            try
            {
                object result = m.Invoke(mb, null);
                // Any message or Invoke target returning IEnumerator runs as a coroutine here,
                // Awake included, which Unity documents as unable to act as a coroutine.
                if (result is IEnumerator routine)
                    mb.StartCoroutine(routine);
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeatRate)
        {
            s_Invokes.Add(new InvokeCall
            {
                owner = mb,
                method = method,
                due = frame + Frames(time, 0),
                every = repeatRate < 0 ? 0 : Frames(repeatRate, 1),
            });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(call => call.owner == mb && call.method == method);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive object and logs an error; this
            // stub starts it whatever the owner's state.
            var co = new Coroutine(mb, routine);
            s_Coroutines.Add(co);
            co.Step();
            return co;
        }

        private static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in s_Coroutines)
                if (co._owner == mb)
                    co._done = true;
        }

        // ---- serialized fields: blank fill and Instantiate ----

        private static bool IsEngineType(Type t)
        {
            return t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsSerializableType(Type t)
        {
            // Any struct counts as serializable here, while Unity serializes only its own value
            // types and structs marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string)
                || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            // Nested containers such as List<List<int>> or int[][] pass this check, though Unity
            // serializes neither, so Fill and Instantiate treat them as serialized.
            if (IsList(t))
                return IsSerializableType(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                && Attribute.IsDefined(t, typeof(SerializableAttribute), false)
                && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }

        private static FieldInfo[] SerializedFields(Type type, bool gameOnly)
        {
            var key = new KeyValuePair<Type, bool>(type, gameOnly);
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(key, out fields))
                return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && !(gameOnly && IsEngineType(t)); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && IsSerializableType(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        list.Add(f);
                }
            }
            return s_Fields[key] = list.ToArray();
        }

        private static void Fill(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType(), true))
            {
                if (f.GetValue(c) != null)
                    continue;
                Type ft = f.FieldType;
                object v = null;
                if (ft == typeof(GameObject))
                {
                    v = c.transform.Find(f.Name)._game_object;
                }
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    if (!IsEngineType(ft))
                        v = FindInScene(ft);
                    if (v == null && !ft.IsAbstract)
                        v = c.transform.Find(f.Name)._game_object.GetComponent(ft);
                }
                else if (ft == typeof(string))
                {
                    v = "";
                }
                else if (ft.IsArray)
                {
                    v = Array.CreateInstance(ft.GetElementType(), 0);
                }
                else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(ft);
                }
                if (v != null)
                    f.SetValue(c, v);
            }
        }

        private static Component FindInScene(Type type)
        {
            foreach (GameObject root in s_Roots.ToArray())
            {
                Component found = FindIn(root, type);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static Component FindIn(GameObject go, Type type)
        {
            foreach (Component c in go._components)
                if (type.IsInstanceOfType(c) && !c._destroyed)
                    return c;
            foreach (Transform child in go._transform._children)
            {
                Component found = FindIn(child._game_object, type);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject;
            if ((object)src == null && original is Component oc)
                src = oc._game_object;
            // Unity can Instantiate any Object, for example a ScriptableObject; this stub clones
            // only GameObjects and components and throws for anything else.
            if ((object)src == null)
                throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var created = new List<Component>();
            GameObject copy = CloneTree(src, null, map, created);
            copy._name = src._name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component)
                    foreach (FieldInfo f in SerializedFields(pair.Key.GetType(), false))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map, 0));
            if (s_Loading)
            {
                s_Loaded.AddRange(created);
            }
            else
            {
                foreach (Component c in created)
                    Fill(c);
                foreach (Component c in created)
                    if (c is MonoBehaviour mb)
                        RefreshBehaviour(mb);
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> created)
        {
            var go = new GameObject(src._name);
            go._active_self = src._active_self;
            if ((object)parent != null)
            {
                s_Roots.Remove(go);
                go._transform._parent = parent;
                parent._children.Add(go._transform);
            }
            map[src] = go;
            map[src._transform] = go._transform;
            foreach (Component c in src._components)
            {
                if (c is Transform)
                    continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, cc);
                map[c] = cc;
                created.Add(cc);
            }
            foreach (Transform child in src._transform._children)
                CloneTree(child._game_object, go._transform, map, created);
            return go;
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (v is UnityEventBase)
                return Activator.CreateInstance(v.GetType()); // listeners added at run time are not copied
            if (v is Array a)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (v is IList list)
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list)
                    r.Add(CopyValue(e, map, depth));
                return r;
            }
            if (depth >= 7)
                return null;
            object copy = Activator.CreateInstance(v.GetType(), true);
            foreach (FieldInfo f in SerializedFields(v.GetType(), false))
                f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
