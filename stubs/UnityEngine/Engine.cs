// Stand-in for Unity (UnityEngine): the object model, the messages, coroutines, invokes and the frame
// step that src/ and the start use. A plain stand-in: no rendering, physics or sound output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public virtual string name { get; set; }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// An active copy in the scene, children and component fields copied, named name(Clone).
        /// </summary>
        public static GameObject Instantiate(GameObject original) {
            GameObject copy = Copy(original);
            copy.name = original.name + "(Clone)";
            if (copy.activeInHierarchy) Engine.Notify(copy, true);
            return copy;
        }

        static GameObject Copy(GameObject original) {
            GameObject copy = (GameObject)original.MemberwiseClone();
            copy.prefab = false;
            // Components are cloned shallowly: fields that point at the original's components,
            // children or lists still point at the originals, whereas Unity remaps references
            // within the cloned hierarchy and copies serialized lists.
            copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
            copy.components.ForEach(c => c.gameObject = copy);
            copy.transform.parent = null;
            copy.transform.children = new List<Transform>();
            Engine.objects.Add(copy);
            foreach (Transform child in original.transform.children) {
                Copy(child.gameObject).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame, as in Unity.
        /// </summary>
        public static void Destroy(GameObject obj) {
            // Only a whole GameObject can be destroyed, with no delay, unlike Unity, whose Destroy
            // takes any Object and an optional delay.
            Engine.destroying.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return Engine.Live().SelectMany(g => g.components).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static Object FindObjectOfType(Type type) {
            return Engine.Live().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        /// <summary>
        /// Stand-in only: an asset outside the scene, as a prefab is; never found nor updated.
        /// </summary>
        public bool prefab;
        internal bool destroyed;
        internal List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object", params Type[] types) {
            this.name = name;
            components.Add(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            transform.gameObject = this;
            Engine.objects.Add(this);
            foreach (Type type in types.Where(t => t != typeof(RectTransform))) {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => !destroyed && !prefab && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.Notify(this, value);
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy && !Engine.loading) Engine.Wake(b);
            return c;
        }

        public T GetComponent<T>() where T : Component {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Inactive objects are searched too, unlike Unity, which by default returns components on
        /// active objects only.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component {
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Only an exact name matches here; Unity also resolves a slash-separated path.
        /// </summary>
        public static GameObject Find(string name) {
            return Engine.Live().FirstOrDefault(g => g.name == name);
        }

        /// <summary>
        /// A tag that was never defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return Engine.Live().Where(g => g.tag == tag).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Transform : Component, IEnumerable {
        /// <summary>
        /// position is a plain field, unrelated to the parent: moving a parent leaves its children
        /// in place, unlike Unity's world-space position.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; internal set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) {
            return children[index];
        }

        public void SetParent(Transform newParent) {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public IEnumerator GetEnumerator() {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component {
        /// <summary>
        /// enabled is only stored: Start, Update, OnEnable and OnDisable are sent regardless of it,
        /// whereas Unity sends none of them to a disabled behaviour.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awake, started;

        /// <summary>
        /// Runs the routine to its first yield at once; it ends when its object is deactivated or destroyed.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine c = new Coroutine { owner = this, routine = routine, frame = Engine.frameCount };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) {
            Engine.coroutines.Remove(routine);
        }

        public void Invoke(string methodName, float time) {
            InvokeRepeating(methodName, time, 0);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public bool IsInvoking() {
            return Engine.invokes.Any(i => i.owner == this);
        }

        public bool IsInvoking(string methodName) {
            return Engine.invokes.Any(i => i.owner == this && i.method == methodName);
        }

        public void CancelInvoke() {
            Engine.invokes.RemoveAll(i => i.owner == this);
        }

        public void CancelInvoke(string methodName) {
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal Func<bool> ready;
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public class ExecuteInEditMode : Attribute { }

    public class RequireComponent : Attribute {
        /// <summary>
        /// The attribute is ignored here, so the required component is never added, unlike Unity's
        /// AddComponent.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class SerializeField : Attribute { }

    /// <summary>
    /// Stand-in only: Unity's player loop. The start and the tests run the frames through Frame.
    /// </summary>
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Call> invokes = new List<Call>();
        internal static HashSet<GameObject> destroying = new HashSet<GameObject>();
        internal static Action load;
        internal static bool loading;
        internal static int frameCount;

        internal class Call {
            internal MonoBehaviour owner;
            internal string method;
            internal float due, rate;
        }

        /// <summary>
        /// One frame: a pending scene load, time, Starts, Updates, due Invokes, coroutines, then Destroys.
        /// </summary>
        public static void Frame(float seconds) {
            frameCount++;
            if (load != null) {
                Action build = load;
                load = null;
                Load(build);
            }
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += seconds;

            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) {
                if (b.gameObject.activeInHierarchy) Send(b, "Update");
            }
            foreach (Call call in invokes.Where(i => Time.time >= i.due).ToList()) {
                if (!invokes.Contains(call)) continue;
                if (call.rate > 0) call.due += call.rate;
                else invokes.Remove(call);
                Send(call.owner, call.method);
            }
            foreach (Coroutine c in coroutines.ToList()) {
                if (coroutines.Contains(c) && c.frame != frameCount && c.ready()) Log(() => Step(c));
            }
            foreach (GameObject g in destroying.ToList()) {
                Kill(g);
            }
            destroying.Clear();
            Input.keys.Clear();
            Input.buttons.Clear();
        }

        internal static List<GameObject> Live() {
            return objects.Where(g => g.activeInHierarchy).ToList();
        }

        static List<MonoBehaviour> Behaviours() {
            return Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        static void Load(Action build) {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) {
                Kill(g);
            }
            loading = true;
            try { build(); } finally { loading = false; }
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awake)) {
                Wake(b);
            }
        }

        internal static void Step(Coroutine c) {
            bool more = false;
            try {
                more = c.routine.MoveNext();
            } finally {
                if (!more) coroutines.Remove(c);
            }
            float time = Time.time, realtime = Time.unscaledTime;
            // Yielding a Coroutine or another IEnumerator resumes on the next frame here, whereas
            // Unity waits for it to finish.
            c.ready = c.routine.Current switch {
                WaitForSeconds w => () => Time.time >= time + w.seconds,
                WaitForSecondsRealtime w => () => Time.unscaledTime >= realtime + w.seconds,
                _ => () => true
            };
        }

        internal static void Wake(MonoBehaviour b) {
            if (!b.awake) {
                b.awake = true;
                Send(b, "Awake");
            }
            Send(b, "OnEnable");
        }

        /// <summary>
        /// OnEnable or OnDisable through the object and its active children; disabling stops their coroutines.
        /// </summary>
        internal static void Notify(GameObject g, bool on) {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) {
                if (on) {
                    Wake(b);
                } else {
                    coroutines.RemoveAll(c => c.owner == b);
                    Send(b, "OnDisable");
                }
            }
            foreach (Transform child in g.transform.children.ToList()) {
                if (child.gameObject.activeSelf) Notify(child.gameObject, on);
            }
        }

        /// <summary>
        /// No OnDestroy is sent here, unlike Unity, which sends it to each awoken behaviour of a
        /// destroyed object.
        /// </summary>
        static void Kill(GameObject g) {
            if (g.destroyed) return;
            if (g.activeInHierarchy) Notify(g, false);
            g.transform.parent?.children.Remove(g.transform);
            Remove(g);
        }

        static void Remove(GameObject g) {
            g.destroyed = true;
            objects.Remove(g);
            invokes.RemoveAll(i => i.owner.gameObject == g);
            coroutines.RemoveAll(c => c.owner.gameObject == g);
            g.transform.children.ForEach(c => Remove(c.gameObject));
        }

        /// <summary>
        /// A message by name, whatever its access; an exception is reported and the frame goes on, as in Unity.
        /// </summary>
        static void Send(MonoBehaviour b, string message) {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m != null) Log(() => m.Invoke(b, null));
        }

        static void Log(Action action) {
            try {
                action();
            } catch (Exception e) {
                Console.Error.WriteLine((e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
    }
}
