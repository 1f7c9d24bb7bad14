// Stand-in for the Unity engine (UnityEngine): the scene objects, the life cycle of scripts, coroutines,
// time and input, written from what src/, the example and the tests call. Engine is the host's side:
// Step() runs one frame. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        /// Clones a GameObject with its children and components; references inside the tree point at the clone.
        public static Object Instantiate(Object original)
        {
            // Only GameObjects can be cloned in this stub; Unity's Instantiate also takes a
            // component or asset, where this cast throws.
            var source = (GameObject)original;
            var map = new Dictionary<object, object>();
            var clone = Copy(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                for (var t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(pair.Key), mapped;
                        // Only public fields are carried over, so private [SerializeField] fields
                        // keep their defaults in the clone, unlike Unity, which copies serialized
                        // private fields too.
                        f.SetValue(pair.Value, value is Object && map.TryGetValue(value, out mapped) ? mapped : value);
                    }
            clone.transform.localPosition = source.transform.position;
            Engine.Refresh(clone);
            return clone;
        }

        static GameObject Copy(GameObject source, Dictionary<object, object> map)
        {
            // The clone keeps the source's name, where Unity appends (Clone).
            var go = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform)
                Copy(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        /// Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.doomed.Add(obj);
        }

        public override string ToString()
        {
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { go = this });
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : class
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(r.m_Type0.IsInstanceOfType))
                    AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type);
            c.go = this;
            components.Add(c);
            Engine.Refresh(this);
            return c;
        }

        /// Calls the method of that name, private too, on every script of this object.
        public void SendMessage(string methodName, object value = null)
        {
            // A message no script handles is ignored silently, unlike Unity's default, which logs
            // an error when there is no receiver.
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, methodName, value);
        }

        public static GameObject FindWithTag(string tag)
        {
            // Any string works as a tag in this stub, and an undefined one gives null, unlike
            // Unity, which throws.
            return Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        /// An active object by name, or by a path of names such as "GameOver/buttonRate".
        public static GameObject Find(string name)
        {
            return Engine.Find(name, true);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>() where T : class
        {
            return go.GetComponent<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        /// Setting it keeps the world position.
        public Transform parent
        {
            get { return _parent; }
            set
            {
                var world = position;
                SetParent(value);
                position = world;
                Engine.Refresh(gameObject);
            }
        }

        internal void SetParent(Transform value)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = value;
            if (value != null) value.children.Add(this);
        }

        public Vector3 position
        {
            // Position adds local offsets only, ignoring parent rotation and scale, which Unity
            // applies.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public void Translate(Vector3 translation)
        {
            localPosition += translation;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: changing it calls neither OnEnable nor OnDisable, unlike
        /// Unity's enabled property, and Start runs even while it is false.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledState, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Advance(new Engine.Routine { owner = this, steps = routine });
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        }

        public void Invoke(string methodName, float time)
        {
            Engine.timers.Add(Tuple.Create(this, methodName, Time.now + time));
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    /// The host: runs frames, takes the player's input and loads scenes.
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double until;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Tuple<MonoBehaviour, string, double>> timers = new List<Tuple<MonoBehaviour, string, double>>();
        internal static List<Object> doomed = new List<Object>();
        static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// Set by Application.Quit.
        public static bool quit;

        /// A new launch: the last scene goes, with the time, the input and the plugins' session state.
        public static void Reset()
        {
            foreach (var g in objects.ToList()) Kill(g);
            routines.Clear();
            timers.Clear();
            doomed.Clear();
            Time.now = 0;
            Time.timeScale = 1;
            Application.targetFrameRate = -1;
            quit = false;
            Input.Next();
            Input.Next();
            PlayGameServices.signedIn = false;
            GPGManager.authenticationSucceededEvent = null;
            TwitterAndroid.keyed = TwitterAndroid.loggedIn = false;
            FacebookAndroid.initialised = FacebookAndroid.sessionValid = false;
        }

        /// A touch that Input shows for the next frame only.
        public static void Tap()
        {
            Input.pendingTouches.Add(new Touch { phase = TouchPhase.Began });
        }

        /// A key press that Input shows for the next frame only.
        public static void Key(KeyCode key)
        {
            Input.pendingKeys.Add(key);
        }

        /// An object by name or path, inactive ones too unless activeOnly.
        public static GameObject Find(string path, bool activeOnly = false)
        {
            var names = path.Split('/');
            return objects.FirstOrDefault(g =>
            {
                var t = g.transform;
                for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                    if (t == null || t.name != names[i]) return false;
                return !activeOnly || g.activeInHierarchy;
            });
        }

        /// One frame.
        public static void Step()
        {
            Input.Next();
            Time.now += Time.deltaTime;
            foreach (var b in Active<MonoBehaviour>())
                if (!b.started && b.enabledState)
                {
                    b.started = true;
                    var routine = Call(b, "Start") as IEnumerator;
                    if (routine != null) b.StartCoroutine(routine);
                }
            foreach (var b in Active<MonoBehaviour>())
                if (b.enabled && b.enabledState) Call(b, "Update");
            foreach (var t in timers.ToList())
                if (t.Item3 <= Time.now + 1e-6)
                {
                    timers.Remove(t);
                    if (t.Item1.gameObject.activeInHierarchy) Call(t.Item1, t.Item2);
                }
            Resume(false);
            // Physics here only adds gravity to velocity and moves bodies; no contacts are found,
            // so no OnTrigger or OnCollision message is sent, unlike Unity's 2D physics.
            foreach (var rb in Active<Rigidbody2D>())
            {
                rb.velocity += new Vector2(0f, -9.81f * rb.gravityScale * Time.deltaTime);
                rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
            }
            // OnGUI runs once per frame, also for scripts whose enabled is false, where Unity
            // calls it for each GUI event and only on enabled scripts.
            foreach (var b in Active<MonoBehaviour>())
                if (b.enabledState) Call(b, "OnGUI");
            Resume(true);
            foreach (var o in doomed.ToList())
            {
                var c = o as Component;
                if (c == null) Kill((GameObject)o);
                else
                {
                    // A destroyed component gets OnDisable but never OnDestroy, which Unity calls
                    // on a destroyed script that had awoken.
                    c.go.components.Remove(c);
                    Switch(c as MonoBehaviour, false);
                }
            }
            doomed.Clear();
        }

        /// The components of that type on the objects active in the hierarchy now.
        internal static List<T> Active<T>()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform t in g.transform) Kill(t.gameObject);
            foreach (var b in g.components.OfType<MonoBehaviour>())
            {
                Switch(b, false);
                if (b.awoken) Call(b, "OnDestroy");
            }
            g.destroyed = true;
            g.transform.SetParent(null);
            objects.Remove(g);
        }

        /// Awake and OnEnable for the scripts that became active in the hierarchy, OnDisable for those that stopped.
        internal static void Refresh(GameObject g)
        {
            bool on = g.activeInHierarchy;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Switch(b, on);
            foreach (Transform t in g.transform) Refresh(t.gameObject);
        }

        static void Switch(MonoBehaviour b, bool on)
        {
            if (b == null || b.enabledState == on) return;
            b.enabledState = on;
            if (on && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        /// WaitForSeconds waits scaled time; null and WWW wait a frame; WaitForEndOfFrame the end of one.
        static void Resume(bool endOfFrame)
        {
            foreach (var r in routines.ToList())
            {
                if ((r.steps.Current is WaitForEndOfFrame) != endOfFrame || Time.now < r.until - 1e-6) continue;
                routines.Remove(r);
                Advance(r);
            }
        }

        internal static void Advance(Routine r)
        {
            if (!r.owner.gameObject.activeInHierarchy || !r.steps.MoveNext()) return;
            var wait = r.steps.Current as WaitForSeconds;
            r.until = wait == null ? 0 : Time.now + wait.seconds;
            routines.Add(r);
        }

        /// Calls a script's method by name, private too, with the value if it takes one.
        public static object Call(MonoBehaviour b, string name, object value = null)
        {
            var key = Tuple.Create(b.GetType(), name);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (var t = b.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                methods[key] = m;
            }
            if (m == null) return null;
            var args = m.GetParameters().Length == 0 ? null : new[] { value };
            return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
