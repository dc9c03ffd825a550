// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform) and for the engine loop that drives it. Not Unity: a plain working
// replacement holding what the plugin and the other stand-ins call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool destroyed;
        public virtual string name { get { return m_name; } set { m_name = value; } }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }
        public static void Destroy(Object o) { Engine.Destroy(o); }
        /// <summary>
        /// Marks the root of whatever tree the object is in, where Unity only keeps root objects
        /// and warns on others.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            go.transform.root.gameObject.dontDestroy = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isAsset, dontDestroy;
        public int layer;
        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Only sets the flag: no OnEnable, OnDisable or first Awake runs, as they would in Unity.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// Awake runs at once for any object that is not an asset, active or not, where Unity waits
        /// until the object is active; Start and OnEnable never run here.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is RectTransform rect)
            {
                rect.CopyFrom(transform);
                components[0] = transform = rect;
                return rect;
            }
            components.Add(c);
            if (!isAsset)
            {
                Engine.Awake(c);
            }
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Finds an active scene object by name, or by a path "a/b/c" of names.</summary>
        public static GameObject Find(string name) { return Engine.Find(name, true); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(transform, type, includeInactive, found);
            return found.ToArray();
        }
        static void Collect(Transform t, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.Where(type.IsInstanceOfType));
            foreach (Transform child in t) Collect(child, type, includeInactive, found);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so enabling or disabling calls no OnEnable or OnDisable as Unity's
        /// property does.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Calls the method of that name, private too, after the delay (0: next frame).</summary>
        public void Invoke(string methodName, float time) { Engine.invokes.Add((this, methodName, Engine.frame + 1 + (int)(time * 60))); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one;
        Vector3 m_euler;

        internal void CopyFrom(Transform t)
        {
            m_parent = t.m_parent; children = t.children; localPosition = t.localPosition; localScale = t.localScale; m_euler = t.m_euler;
            if (m_parent != null) m_parent.children[m_parent.children.IndexOf(t)] = this;
            foreach (Transform child in children) child.m_parent = this;
        }

        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        /// <summary>
        /// Keeps localPosition, so the world position moves with the new parent, where Unity's
        /// SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform p)
        {
            m_parent?.children.Remove(this);
            m_parent = p;
            p?.children.Add(this);
        }
        public Transform root { get { return m_parent == null ? this : m_parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        /// <summary>Finds a child by name, or a descendant by a path "a/b".</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// Adds only the parents' positions; parent rotation and scale, which Unity applies, are
        /// left out.
        /// </summary>
        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent == null ? value : value - m_parent.position; }
        }
        public Vector3 eulerAngles
        {
            get { return m_euler; }
            set { m_euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }
        static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
        public Vector3 forward
        {
            get
            {
                double p = m_euler.x * Math.PI / 180, y = m_euler.y * Math.PI / 180;
                return new Vector3((float)(Math.Cos(p) * Math.Sin(y)), (float)-Math.Sin(p), (float)(Math.Cos(p) * Math.Cos(y)));
            }
        }
        /// <summary>
        /// Uses the y angle only, so the z roll that tilts Unity's right is ignored, as is any
        /// parent rotation.
        /// </summary>
        public Vector3 right
        {
            get { double y = m_euler.y * Math.PI / 180; return new Vector3((float)Math.Cos(y), 0, (float)-Math.Sin(y)); }
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Maps straight to localPosition, with none of Unity's anchors or pivot.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
    }

    /// <summary>
    /// The engine loop: the objects that exist, frames, invokes, scene loads and the game folder.
    /// The executable and the game stand-in drive it; the plugin never calls it.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, int frame)> invokes = new List<(MonoBehaviour, string, int)>();
        internal static readonly List<(string scene, SceneManagement.LoadSceneMode mode)> loads = new List<(string, SceneManagement.LoadSceneMode)>();
        internal static List<Component> deferred;
        internal static int frame;
        public static readonly List<string> BuildScenes = new List<string>();
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Object> ResourceObjects = new Dictionary<string, Object>();
        public static string GameFolder = AppContext.BaseDirectory;
        public static bool IsEditor;

        public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.isAsset && !g.destroyed).ToList(); }

        /// <summary>The first scene object named so, or whose path ends in "a/b/c"; inactive ones too unless activeOnly.</summary>
        public static GameObject Find(string path, bool activeOnly)
        {
            string[] parts = path.Split('/');
            foreach (GameObject g in SceneObjects())
            {
                Transform t = g.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
                if (i < 0 && (!activeOnly || g.activeInHierarchy)) return g;
            }
            return null;
        }
        /// <summary>Makes a GameObject that is loaded but in no scene, as a prefab in the game's data.</summary>
        public static GameObject NewAsset(string name) { return new GameObject(name, true); }

        internal static void Awake(Component c)
        {
            if (deferred != null) deferred.Add(c);
            else Call(c, "Awake");
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo mi))
            {
                for (Type t = type; t != null && mi == null; t = t.BaseType)
                {
                    mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
                }
                methods[(type, name)] = mi;
            }
            return mi;
        }

        /// <summary>Calls a message method if the object has it; an exception is logged and the engine goes on.</summary>
        internal static void Call(object target, string name)
        {
            MethodInfo mi = FindMethod(target.GetType(), name);
            if (mi != null) Run(() => mi.Invoke(target, null));
        }

        public static void Run(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        /// <summary>One frame: pending scene loads, then Update, LateUpdate, FixedUpdate, then due invokes.</summary>
        public static void Frame()
        {
            frame++;
            foreach (var load in loads.ToList())
            {
                loads.Remove(load);
                LoadNow(load.scene, load.mode);
            }
            // Unity runs FixedUpdate before Update and at a fixed rate; here each frame runs one
            // of each, in this order.
            foreach (string message in new[] { "Update", "LateUpdate", "FixedUpdate" })
            {
                foreach (GameObject g in SceneObjects())
                {
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                    {
                        if (!b.destroyed && b.isActiveAndEnabled) Call(b, message);
                    }
                }
            }
            // Invoke delays count frames at 60 a second and ignore Time.timeScale, which Unity's
            // Invoke follows.
            foreach (var due in invokes.Where(i => i.frame <= frame).ToList())
            {
                invokes.Remove(due);
                if (due.target.destroyed) continue;
                MethodInfo mi = FindMethod(due.target.GetType(), due.method);
                if (mi == null) Debug.LogError("Trying to Invoke method: " + due.target.GetType().Name + "." + due.method + " couldn't be called.");
                else Run(() => mi.Invoke(due.target, null));
            }
        }

        static void LoadNow(string scene, SceneManagement.LoadSceneMode mode)
        {
            if (mode == SceneManagement.LoadSceneMode.Single)
            {
                foreach (GameObject g in SceneObjects().Where(g => !g.transform.root.gameObject.dontDestroy)) Destroy(g);
            }
            deferred = new List<Component>();
            Run(SceneBuilders[scene]);
            List<Component> awake = deferred;
            deferred = null;
            foreach (Component c in awake) Awake(c);
            SceneManagement.SceneManager.Loaded(scene, mode);
        }

        /// <summary>
        /// Destroys at once and calls no OnDestroy, where Unity's Destroy waits until the end of
        /// the frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform) Destroy(child.gameObject);
                g.transform.SetParent(null);
                objects.Remove(g);
                foreach (Component c in g.components) c.destroyed = true;
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>
        /// Copies an object with its children and components; references into the copied tree are
        /// pointed at the copies, serializable plain values are copied, then Awake runs.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>().ToList()) Remap(c, map);
            copy.transform.m_parent = null;
            // Awake runs on every copied component, inactive ones too, where Unity skips inactive
            // objects until they are activated.
            foreach (Component c in copy.GetComponentsInChildren<Component>(true))
            {
                if (!(c is Transform)) Awake(c);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { active = src.active, layer = src.layer };
            map[src] = go;
            go.components.Clear();
            foreach (Component c in src.components)
            {
                var cc = (Component)c.ShallowCopy();
                cc.gameObject = go;
                go.components.Add(cc);
                map[c] = cc;
                if (cc is Transform t) go.transform = t;
            }
            foreach (Transform child in src.transform) CloneTree(child.gameObject, map);
            return go;
        }

        static void Remap(object target, Dictionary<object, object> map)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsValueType || f.FieldType == typeof(string) || f.Name.Contains("gameObject")) continue;
                    f.SetValue(target, Copy(f.GetValue(target), map));
                }
            }
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        internal static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            if (value is Array array)
            {
                var a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), map), i);
                return a;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) l.Add(Copy(item, map));
                return l;
            }
            if (value.GetType().IsSerializable && !value.GetType().IsValueType && value.GetType().Assembly != typeof(object).Assembly)
            {
                object copy = memberwiseClone.Invoke(value, null);
                Remap(copy, map);
                return copy;
            }
            return value;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Log("Error: " + message); }
        /// <summary>
        /// Prints only the type and message, without Unity's stack trace.
        /// </summary>
        public static void LogException(Exception e) { Log(e.GetType().Name + ": " + e.Message); }
    }

    public static class Time
    {
        public static float timeScale = 1f;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// Never returns max, where Unity's float Range includes it.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public enum RuntimePlatform { WindowsPlayer, WindowsEditor }

    public static class Application
    {
        public static bool isEditor { get { return Engine.IsEditor; } }
        public static RuntimePlatform platform { get { return Engine.IsEditor ? RuntimePlatform.WindowsEditor : RuntimePlatform.WindowsPlayer; } }
        public static string streamingAssetsPath
        {
            // Unity names the data folder after the executable; here it is always Game_Data.
            get { return System.IO.Path.Combine(Engine.GameFolder, Engine.IsEditor ? "Assets/StreamingAssets" : "Game_Data/StreamingAssets"); }
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.ResourceObjects.TryGetValue(path, out Object o) ? o : null; }
        /// <summary>Every loaded component of the type: scene objects, inactive ones and assets.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Engine.objects.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }
}
