// Stand-in for the Unity engine, which is not on this machine: objects, components, their
// lifecycle and the frame loop on a simulated clock. Engine is what the host (example, tests)
// drives it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal virtual bool Alive => true;

        static bool Dead(Object o) => o is null || !o.Alive;

        /// <summary>
        /// A destroyed object compares equal to null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b) => Dead(a) && Dead(b) || ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && Dead(this);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only public, non-readonly fields are copied to the new components, while Unity also
        /// copies private fields marked for serialization.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original);
            copy.transform.position = position;
            Engine.Activate(copy);
            return copy;
        }

        /// <summary>
        /// Any argument other than a GameObject is ignored, unlike Unity, where destroying a
        /// component removes it from its object.
        /// </summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj is not GameObject g)
            {
                return;
            }
            if (t <= 0)
            {
                // The object and its children die at once and get no OnDestroy, while Unity delays
                // destruction until the end of the frame and sends OnDestroy.
                g.Kill();
            }
            else
            {
                Engine.After(t, null, null, g.Kill);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dead;
        public readonly Transform transform = new Transform();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform.gameObject = this;
            Engine.Objects.Add(this);
        }

        internal override bool Alive => !dead;

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake is sent here. Unity also sends OnEnable and OnDisable when an object turns on
        /// or off.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Activate(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Public arrays start empty, never null, as the engine's serializer leaves them.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            foreach (FieldInfo f in typeof(T).GetFields().Where(f => f.FieldType.IsArray && f.GetValue(c) == null))
            {
                f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            }
            components.Add(c);
            Engine.Activate(this);
            return c;
        }

        /// <summary>
        /// A message with no receiver is skipped silently, whereas Unity's default SendMessage logs
        /// an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(b, methodName, value);
            }
        }

        internal void Kill()
        {
            dead = true;
            Engine.Objects.Remove(this);
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Kill();
            }
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override bool Alive => gameObject is { dead: false };

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// Position is kept apart from the parent, so moving a parent leaves its children where
        /// they are, unlike Unity, where children follow.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public void Translate(float x, float y, float z) => position = position + new Vector3(x, y, z);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        public void StartCoroutine(string methodName) => Engine.Send(this, methodName);

        public void StopCoroutine(IEnumerator routine) => Engine.Stop(routine);

        public void StopCoroutine(string methodName) => Engine.Cancel(this, methodName);

        public void Invoke(string methodName, float time) => Engine.After(time, this, methodName, () => Engine.Send(this, methodName));

        public void CancelInvoke(string methodName) => Engine.Cancel(this, methodName);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HideInInspector : Attribute
    {
    }

    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double clock;

        class Timer
        {
            public double At;
            public MonoBehaviour Owner;
            public IEnumerator Routine;
            public Action Call;
            public string Name;
        }

        /// <summary>
        /// A fresh start, as a new run of the app: no objects, no timers, the game's statics cleared.
        /// </summary>
        public static void Reset()
        {
            Objects.Clear();
            timers.Clear();
            clock = 0;
            Time.time = 0;
            Debug.Lines.Clear();
            Input.Touches = new Touch[0];
            Input.MouseHeld = Input.MouseDown = Application.IsQuit = false;
            foreach (FieldInfo f in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Assembly-CSharp")
                .SelectMany(a => a.GetTypes()).Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsInitOnly && !f.IsLiteral))
            {
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            }
        }

        /// <summary>
        /// One frame: Start where due, the host's input events, Update, then due coroutines and
        /// invokes; the input of this frame is cleared at its end.
        /// </summary>
        public static void Frame(float deltaTime, Action events = null)
        {
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            Time.time = (float)clock;
            foreach (MonoBehaviour b in Running())
            {
                Begin(b);
            }
            events?.Invoke();
            foreach (MonoBehaviour b in Running())
            {
                if (b.Alive && b.gameObject.activeInHierarchy)
                {
                    Begin(b);
                    Send(b, "Update");
                }
            }
            // A coroutine that yields null from Start or Update resumes in this same frame, after
            // Update, while Unity resumes it in the next frame. LateUpdate and FixedUpdate are
            // never sent.
            foreach (Timer t in timers.Where(t => t.At <= clock + 1e-6).OrderBy(t => t.At).ToList())
            {
                if (!timers.Remove(t) || t.Owner is { Alive: false })
                {
                    continue;
                }
                if (t.Routine != null)
                {
                    Resume(t.Owner, t.Routine, t.Name);
                }
                else
                {
                    t.Call();
                }
            }
            Input.MouseDown = false;
            Input.KeysDown.Clear();
        }

        public static void Broadcast(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in Running())
            {
                Send(b, methodName, value);
            }
        }

        static List<MonoBehaviour> Running() => Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
            .OfType<MonoBehaviour>().Where(b => b.enabled).ToList();

        static void Begin(MonoBehaviour b)
        {
            if (!b.started)
            {
                b.started = true;
                Send(b, "Start");
            }
        }

        /// <summary>
        /// Calls a message by name, private or public; one that returns IEnumerator runs as a coroutine.
        /// </summary>
        internal static void Send(MonoBehaviour b, string name, object value = null)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
            {
                methods[(b.GetType(), name)] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            object[] args = m?.GetParameters().Length == 1 ? new[] { value } : null;
            if (m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
            {
                Resume(b, routine, name);
            }
        }

        internal static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (Transform child in g.transform.children.ToList())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine, string name = null)
        {
            if (routine.MoveNext())
            {
                timers.Add(new Timer { At = clock + ((routine.Current as WaitForSeconds)?.seconds ?? 0), Owner = owner, Routine = routine, Name = name });
            }
        }

        internal static void Stop(IEnumerator routine) => timers.RemoveAll(t => t.Routine == routine);

        internal static void After(float time, MonoBehaviour owner, string name, Action call) => timers.Add(new Timer { At = clock + time, Owner = owner, Call = call, Name = name });

        /// <summary>
        /// Drops the owner's invokes and coroutines that were started by this method name.
        /// </summary>
        internal static void Cancel(MonoBehaviour owner, string name) => timers.RemoveAll(t => t.Owner == owner && t.Name == name);

        /// <summary>
        /// Copies a tree with its components' public fields; references into the tree point to the
        /// copies, others stay.
        /// </summary>
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = Clone(original, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
            {
                foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly))
                {
                    object value = f.GetValue(pair.Key);
                    if (value is Array array)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            copy.SetValue(Remap(copy.GetValue(i), map), i);
                        }
                        value = copy;
                    }
                    f.SetValue(pair.Value, Remap(value, map));
                }
            }
            return root;
        }

        static object Remap(object value, Dictionary<Object, Object> map) => value is Object o && map.TryGetValue(o, out Object copy) ? copy : value;

        static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(original.name) { activeSelf = original.activeSelf };
            g.transform.position = original.transform.position;
            g.transform.localScale = original.transform.localScale;
            g.transform.SetParent(parent);
            map[original] = g;
            map[original.transform] = g.transform;
            foreach (Component c in original.components)
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = g;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, g.transform, map);
            }
            return g;
        }
    }
}
