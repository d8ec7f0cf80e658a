// Stand-in for the Unity engine (not Unity's code): objects, components, the lifecycle in Unity's
// order, messages, coroutines and scene loads, plus Engine, a small frame driver for the example and
// the tests. Nothing is rendered and there is no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an == bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        internal Object CloneRaw() { return (Object)MemberwiseClone(); }

        /// <summary>Destroys the object at the end of the frame, as Unity does.</summary>
        public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }

        /// <summary>
        /// Marks the root of the hierarchy as kept, where Unity accepts only root objects or their
        /// components and warns for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }

        /// <summary>
        /// Only a GameObject can be copied here: any other Object fails the cast, where Unity also
        /// copies a component together with its GameObject and returns that component's copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Clone((GameObject)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeInHierarchy) Engine.ActiveChanged(copy, true);
            return copy;
        }

        /// <summary>Components of the type on active objects, as an array of that element type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToList();
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true;
        internal bool keepOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            Engine.objects.Add(this);
            if (withTransform) AddComponent<Transform>();
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeField; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeField || destroyed) return;
            bool was = activeInHierarchy;
            activeField = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(TextMesh) && GetComponent<Renderer>() == null) AddComponent<Renderer>();
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (activeInHierarchy) Engine.Awaken(mb);
            }
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Engine.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        /// <summary>Calls the method on every MonoBehaviour of an active object, whatever its access.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.destroyed && Engine.Call(mb, methodName, value == null ? new object[0] : new[] { value }, true)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public new string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public override string ToString() { return go == null ? GetType().Name : go.name + " (" + GetType().Name + ")"; }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb && mb.awake && go.activeInHierarchy) Engine.SetLive(mb, value);
            }
        }
    }

    public class YieldInstruction { }
    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int steppedFrame;
        internal bool done;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started, live;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine to its first yield now; the rest runs each frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine };
            if (Engine.Step(co)) coroutines.Add(co);
            return co;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world position and rotation, as Unity does.</summary>
        public Transform parent
        {
            get { return parentField; }
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                if (parentField != null) parentField.children.Remove(this);
                parentField = value;
                if (value != null) value.children.Add(this);
                position = pos;
                rotation = rot;
            }
        }

        public Transform root { get { return parentField == null ? this : parentField.root; } }

        public Vector3 position
        {
            // World position ignores the parents' scale here, where Unity scales localPosition by
            // it.
            get { return parentField == null ? localPosition : parentField.position + parentField.rotation * localPosition; }
            set { localPosition = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * (value - parentField.position); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    /// <summary>
    /// The frame driver (not Unity API): runs frames with a given deltaTime in Unity's order: Start
    /// before a component's first Update, Update, coroutines, LateUpdate, then the end-of-frame
    /// destroys and scene loads.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static string pendingScene;
        /// <summary>Errors logged and exceptions thrown by scripts since the last Reset.</summary>
        public static readonly List<string> errors = new List<string>();

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;

            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.live || mb.started) continue;
                mb.started = true;
                if (Invoke(mb, "Start", new object[0], out object result) && result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            // FixedUpdate and OnGUI are never called in this frame loop, unlike Unity's.
            Each("Update");
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                foreach (Coroutine co in mb.coroutines.ToList())
                {
                    if (mb.destroyed || !mb.go.activeInHierarchy) break;
                    if (co.done || !Ready(co)) continue;
                    if (!Step(co)) mb.coroutines.Remove(co);
                }
            }
            Each("LateUpdate");
            EndOfFrame();
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += deltaTime) Frame(deltaTime);
        }

        /// <summary>Tells every live script that the application gained or lost focus.</summary>
        public static void Focus(bool hasFocus)
        {
            foreach (MonoBehaviour mb in behaviours.ToList()) if (mb.live) Call(mb, "OnApplicationFocus", new object[] { hasFocus }, false);
        }

        /// <summary>Destroys every object (their OnDisable and OnDestroy run) and restarts the clock.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) Object.Destroy(go);
            pendingScene = null;
            EndOfFrame();
            SceneManagement.SceneManager.active = new SceneManagement.Scene();
            Time.time = Time.unscaledTime = Time.deltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.Reset();
            errors.Clear();
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToList()) if (mb.live && mb.started) Call(mb, method, new object[0], false);
        }

        static bool Ready(Coroutine co)
        {
            if (co.steppedFrame == Time.frameCount) return false;
            if (co.wait is WaitForSeconds) return Time.time >= co.until;
            if (co.wait is WWW www) return www.isDone;
            // Any other yielded value, a Coroutine included, resumes the next frame, where Unity
            // waits for a yielded coroutine to finish.
            return true;
        }

        internal static bool Step(Coroutine co)
        {
            co.steppedFrame = Time.frameCount;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return false; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
                return false;
            }
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
            return true;
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject go) DestroyObject(go);
                else if (o is Component c) DestroyComponent(c);
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject go in objects.ToList()) if (go.transform.parent == null && !go.keepOnLoad) Object.Destroy(go);
                EndOfFrame();
                SceneManagement.SceneManager.Loaded(scene);
            }
        }

        static void DestroyObject(GameObject go)
        {
            if (go.activeInHierarchy) ActiveChanged(go, false);
            List<GameObject> tree = Tree(go).ToList();
            foreach (GameObject g in tree)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awake && !mb.destroyed) Call(mb, "OnDestroy", new object[0], false);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
                behaviours.RemoveAll(b => b.go == g);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live) SetLive(mb, false);
                if (mb.awake) Call(mb, "OnDestroy", new object[0], false);
                mb.coroutines.Clear();
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        /// <summary>Runs Awake and OnEnable, or OnDisable, for the scripts under an object whose activity changed.</summary>
        internal static void ActiveChanged(GameObject root, bool active)
        {
            foreach (GameObject g in Tree(root).ToList())
            {
                if (g != root && !g.activeSelf) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (active) Awaken(mb);
                    else if (mb.live) SetLive(mb, false);
                    if (!active) mb.coroutines.Clear();
                }
            }
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.go.activeInHierarchy || mb.destroyed) return;
            if (!mb.awake)
            {
                mb.awake = true;
                Call(mb, "Awake", new object[0], false);
            }
            if (mb.enabledField && !mb.live && mb.go.activeInHierarchy && !mb.destroyed) SetLive(mb, true);
        }

        internal static void SetLive(MonoBehaviour mb, bool live)
        {
            mb.live = live;
            Call(mb, live ? "OnEnable" : "OnDisable", new object[0], false);
        }

        internal static bool Call(MonoBehaviour mb, string method, object[] args, bool loose)
        {
            return Invoke(mb, method, args, out object unused, loose);
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        static bool Invoke(MonoBehaviour mb, string method, object[] args, out object result, bool loose = false)
        {
            result = null;
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == method));
                methods[(type, method)] = found = list.ToArray();
            }
            MethodInfo info = found.FirstOrDefault(m => m.GetParameters().Length == args.Length);
            if (info == null && loose && args.Length == 1) { info = found.FirstOrDefault(m => m.GetParameters().Length == 0); args = new object[0]; }
            if (info == null) return false;
            try
            {
                result = info.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (object c in map.Values) if (c is Component) Remap(c, map);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { activeField = src.activeField };
            map[src] = go;
            foreach (Component c in src.components.Where(c => !c.destroyed))
            {
                // Every field is copied, private and unserialized ones too, and lists or arrays of
                // non-Object values stay shared with the source; Unity's Instantiate copies only
                // serialized fields, into new collections.
                var copy = (Component)c.CloneRaw();
                copy.gameObject = go;
                map[c] = copy;
                go.components.Add(copy);
                if (copy is Transform t)
                {
                    t.children = new List<Transform>();
                    t.parentField = parent;
                    if (parent != null) parent.children.Add(t);
                }
                if (copy is Renderer r && r.materialField != null) r.materialField = new Material(r.materialField);
                if (copy is MonoBehaviour mb)
                {
                    mb.awake = mb.started = mb.live = false;
                    mb.coroutines = new List<Coroutine>();
                    behaviours.Add(mb);
                }
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void Remap(object copy, Dictionary<object, object> map)
        {
            for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(copy);
                    // Only Object fields and Object arrays are redirected to the copies;
                    // references held in lists keep pointing into the source hierarchy, unlike
                    // Unity.
                    if (value is Object o && map.TryGetValue(o, out object mapped)) f.SetValue(copy, mapped);
                    else if (value is Object[] array)
                    {
                        var clone = (Object[])array.Clone();
                        for (int i = 0; i < clone.Length; i++) if (clone[i] is object e && map.TryGetValue(e, out object m)) clone[i] = (Object)m;
                        f.SetValue(copy, clone);
                    }
                }
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Loads at the end of the frame: objects not kept on load are destroyed, then sceneLoaded fires.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        public static Scene GetActiveScene() { return active; }

        internal static void Loaded(string sceneName)
        {
            // No scene content is built: the new scene is only a name before sceneLoaded fires,
            // where Unity creates the scene's objects first.
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
