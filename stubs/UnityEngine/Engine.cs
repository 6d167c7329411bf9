// Stands in for the Unity player's main loop: the driver through which the host and the tests load scenes,
// run frames, register prefabs and resources and feed input. Messages go to components by name (reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances real time by exactly this amount, whatever the wall clock does. The
        /// Unity player measures the time that actually passed.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        public static readonly List<Action> Scenes = new List<Action>();
        public static Action<string> Log = Console.WriteLine;
        public static Action<int> SceneLoaded;

        public static int LoadedLevel { get; private set; } = -1;
        public static bool QuitRequested { get; internal set; }

        internal static Action PhysicsStep;
        internal static Action RenderStep;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static int pendingLevel = -1;
        internal static int prefabBuilds;
        static int holds;
        static double fixedTime;

        const int StartMessage = 0, FixedUpdateMessage = 1, UpdateMessage = 2, LateUpdateMessage = 3;
        static readonly string[] loopMessages = { "Start", "FixedUpdate", "Update", "LateUpdate" };
        static readonly Dictionary<Type, MethodInfo[]> loopMethods = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        public static IEnumerable<GameObject> RootObjects
        {
            get { return objects.FindAll(go => go.transform.parentTransform == null); }
        }

        public static void Reset(string prefsFolder = null)
        {
            foreach (Component c in components)
            {
                c.destroyed = true;
                c.owner.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            pendingDestroys.Clear();
            MonoBehaviour.Clear();
            pendingLevel = -1;
            holds = 0;
            fixedTime = 0;
            LoadedLevel = -1;
            QuitRequested = false;
            Random.seed = 0;
            Time.now = 0;
            Time.realNow = 0;
            Time.frameCount = 0;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.keysNext.Clear();
            Input.keysDown.Clear();
            Input.acceleration = Vector3.zero;
            PlayerPrefs.Open(prefsFolder);
        }

        public static void LoadScene(int index)
        {
            pendingLevel = -1;
            foreach (GameObject go in RootObjects)
            {
                if (!go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            holds++;
            Scenes[index]();
            holds--;
            LoadedLevel = index;
            foreach (Component c in components.ToArray())
            {
                UpdateState(c);
            }
            if (SceneLoaded != null)
            {
                SceneLoaded(index);
            }
        }

        public static void Frame()
        {
            HashSet<KeyCode> old = Input.keysDown;
            Input.keysDown = Input.keysNext;
            Input.keysNext = old;
            old.Clear();
            Time.frameCount++;
            Time.realNow += FrameTime;
            float frameDelta = FrameTime * Time.timeScale;
            Time.deltaTime = frameDelta;
            Time.now += frameDelta;
            SendAll(StartMessage);
            fixedTime += frameDelta;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll(FixedUpdateMessage);
                if (PhysicsStep != null)
                {
                    PhysicsStep();
                }
            }
            Time.deltaTime = frameDelta;
            SendAll(UpdateMessage);
            MonoBehaviour.RunCoroutines(false);
            MonoBehaviour.RunInvokes();
            SendAll(LateUpdateMessage);
            if (RenderStep != null)
            {
                RenderStep();
            }
            MonoBehaviour.RunCoroutines(true);
            // Destroy calls take effect only here, after rendering and after end-of-frame
            // coroutines. The Unity player carries them out after the Update loop, before
            // rendering.
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
            if (pendingLevel >= 0)
            {
                // The new scene's Start runs before it is drawn.
                LoadScene(pendingLevel);
                SendAll(StartMessage);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            prefabBuilds++;
            GameObject go = new GameObject(name);
            build(go);
            prefabBuilds--;
            return go;
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources.registered[path] = asset;
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysNext.Add(key);
        }

        public static void SetAcceleration(Vector3 a)
        {
            Input.acceleration = a;
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            for (int i = 0; i < components.Count; i++)
            {
                T c = components[i] as T;
                if (c != null && c.owner.activeInHierarchy)
                {
                    yield return c;
                }
            }
        }

        // Brings a component's messages up to date with its object's state: Awake on first activation, then
        // OnEnable/OnDisable as it becomes active and enabled or not. Held back while a scene is built.
        internal static void UpdateState(Component c)
        {
            GameObject go = c.owner;
            if (holds > 0 || go.asset || c.destroyed)
            {
                return;
            }
            if (!c.awoken && go.activeInHierarchy)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            bool on = c.awoken && !c.destroyed && go.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).isEnabled);
            if (on != c.enableSent)
            {
                c.enableSent = on;
                Send(c, on ? "OnEnable" : "OnDisable");
            }
            if (!go.activeInHierarchy)
            {
                MonoBehaviour.StopCoroutines(c, null);
            }
        }

        internal static void Refresh(GameObject go)
        {
            if (holds > 0 || go.asset)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                UpdateState(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        static void SendAll(int message)
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.enableSent)
                {
                    continue;
                }
                MethodInfo[] loop = LoopMethods(c.GetType());
                if (!c.started)
                {
                    c.started = true;
                    Invoke(c, loop[StartMessage], null);
                }
                if (message != StartMessage && c.enableSent)
                {
                    Invoke(c, loop[message], null);
                }
            }
        }

        static MethodInfo[] LoopMethods(Type type)
        {
            MethodInfo[] loop;
            if (!loopMethods.TryGetValue(type, out loop))
            {
                loop = Array.ConvertAll(loopMessages, message => FindMethods(type, message)[0]);
                loopMethods[type] = loop;
            }
            return loop;
        }

        // The methods named so, most derived first, public or not: [0] without a parameter, [1] with one.
        static MethodInfo[] FindMethods(Type type, string name)
        {
            MethodInfo[] found;
            if (methods.TryGetValue((type, name), out found))
            {
                return found;
            }
            found = new MethodInfo[2];
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && count < 2 && !m.ContainsGenericParameters && found[count] == null)
                    {
                        found[count] = m;
                    }
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        static void Send(Component c, string message)
        {
            Invoke(c, FindMethods(c.GetType(), message)[0], null);
        }

        // Calls a message with the value if the method takes one, without it otherwise; null when there is none.
        internal static object Call(Component c, string methodName, object value)
        {
            MethodInfo[] found = FindMethods(c.GetType(), methodName);
            MethodInfo m = value != null ? found[1] ?? found[0] : found[0] ?? found[1];
            return Invoke(c, m, m == found[1] ? new[] { value } : null);
        }

        static object Invoke(Component c, MethodInfo m, object[] args)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        // Destroys now: OnDisable, then OnDestroy, to every component of the object and its children.
        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component[] doomed = go != null ? go.transform.GetComponentsInChildren<Component>(true) : new[] { obj as Component };
            if (doomed[0] == null)
            {
                obj.destroyed = true;
                return;
            }
            foreach (Component c in doomed)
            {
                if (c.enableSent)
                {
                    c.enableSent = false;
                    Send(c, "OnDisable");
                }
            }
            foreach (Component c in doomed)
            {
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
            }
            if (go != null)
            {
                if (go.transform.parentTransform != null)
                {
                    go.transform.parentTransform.children.Remove(go.transform);
                    go.transform.parentTransform = null;
                }
                foreach (Component c in doomed)
                {
                    c.owner.destroyed = true;
                }
            }
            foreach (Component c in doomed)
            {
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        // Instantiate: a deep copy of the object and its children, with their components and field values;
        // references to anything inside the copied hierarchy point to the copies.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            holds++;
            GameObject copy = CopyTree(original, null, map, sources);
            foreach (Component c in sources)
            {
                CopyFields(c, map[c], map);
                if (c is Behaviour)
                {
                    ((Behaviour)map[c]).isEnabled = ((Behaviour)c).isEnabled;
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = original.transform.position;
            copy.transform.localRotation = original.transform.rotation;
            holds--;
            Refresh(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeFlag = source.activeFlag;
            Transform t = copy.transform;
            Transform s = source.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            t.parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(t);
            }
            map[source] = copy;
            map[s] = t;
            foreach (Component c in source.components)
            {
                if (c != s)
                {
                    map[c] = copy.Add(c.GetType());
                    sources.Add(c);
                }
            }
            foreach (Transform child in s.children)
            {
                CopyTree(child.gameObject, t, map, sources);
            }
            return copy;
        }

        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                // Every instance field is copied, private and non-serialized ones included, and
                // dictionaries are deep-copied. Unity's Instantiate carries over only serialized
                // fields, so there the others start from their initializers.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(source), map));
                }
            }
        }

        // Engine objects are mapped to their copies (or kept); arrays, lists, dictionaries and plain data objects
        // (the stand-ins' own or [Serializable] game classes) are copied; anything else is shared.
        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            object copy;
            if (map.TryGetValue(value, out copy))
            {
                return copy;
            }
            Type type = value.GetType();
            if (value is Object || value is Delegate)
            {
                return value;
            }
            if (value is Array)
            {
                Array array = (Array)((Array)value).Clone();
                map[value] = array;
                for (int i = 0; i < array.Length && !type.GetElementType().IsValueType; i++)
                {
                    array.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return array;
            }
            Type generic = type.IsGenericType ? type.GetGenericTypeDefinition() : null;
            if (generic == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map));
                }
                return list;
            }
            if (generic == typeof(Dictionary<,>))
            {
                IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
                map[value] = dictionary;
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    dictionary.Add(entry.Key, CopyValue(entry.Value, map));
                }
                return dictionary;
            }
            if (type.Assembly == typeof(Engine).Assembly || (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly))
            {
                copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
