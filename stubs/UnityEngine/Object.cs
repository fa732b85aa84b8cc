// Stand-in for the Unity engine: objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Destroying an object sets a flag instead of freeing anything, and that flag makes the object
    /// compare equal to null. Engine reads GameObject's active and prefab flags and Behaviour's
    /// awake and started flags to decide which messages to send.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        private static bool IsNull(Object o) => o is null || o.destroyed;

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name, whereas Unity's ToString adds the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, null, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Engine.Clone(original, parent, position, rotation);

        /// <summary>Destroys the object at the end of the frame; null does nothing.</summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);

        /// <summary>Destroys the object once that much scaled time has passed.</summary>
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target) =>
            Engine.GameObjectOf(target).transform.root.gameObject.keptOnLoad = true;

        /// <summary>The newest live object of that type in the active scene, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool isPrefab;
        internal bool keptOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !destroyed && !transform.root.gameObject.isPrefab;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour && activeInHierarchy && inScene && !Engine.building)
            {
                Engine.Wake(new[] { component });
            }
            return component;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (value == activeSelf_)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            if (!value && wasActive && inScene)
            {
                Engine.Disable(this);
            }
            activeSelf_ = value;
            if (value && activeInHierarchy && inScene && !Engine.building)
            {
                Engine.WakeTree(this);
            }
        }

        /// <summary>
        /// A method name that no component defines is skipped silently here, while Unity's
        /// SendMessage logs an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        private bool enabled_ = true;
        [NonSerialized] internal bool awake;
        [NonSerialized] internal bool started;

        public bool enabled
        {
            get => enabled_;
            set
            {
                if (value == enabled_)
                {
                    return;
                }
                enabled_ = value;
                if (awake && gameObject.activeInHierarchy && !destroyed)
                {
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal bool live => awake && enabled_ && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield now, then on as its waits allow.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        /// <summary>Calls the named method after that much scaled time.</summary>
        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Pending(this, methodName, Engine.scaledTime + time));

        public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.target == this && i.method == methodName);
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parent_;
        private readonly List<Transform> children = new List<Transform>();
        internal float localAngle;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Rotation is a single angle about z: localRotation, rotation, eulerAngles and Rotate read
        /// or write only that angle, so x and y rotation are dropped, unlike in Unity's full 3D
        /// rotation.
        /// </summary>
        public Quaternion localRotation { get => new Quaternion(localAngle); set => localAngle = value.angle; }

        public Quaternion rotation
        {
            get => new Quaternion(WorldAngle);
            set => localAngle = value.angle - (parent_ == null ? 0 : parent_.WorldAngle);
        }

        private float WorldAngle => localAngle + (parent_ == null ? 0 : parent_.WorldAngle);

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = new Quaternion(value.z); }

        public Vector3 position
        {
            get => parent_ == null ? localPosition : parent_.TransformPoint(localPosition);
            set => localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value);
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parent_ == null ? Vector3.one : parent_.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
            return parent_ == null ? p : parent_.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = new Quaternion(-localAngle) * ((parent_ == null ? point : parent_.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent { get => parent_; set => SetParent(value); }

        public Transform root => parent_ == null ? this : parent_.root;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, scale = lossyScale;
            float angle = WorldAngle;
            parent_?.children.Remove(this);
            parent_ = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = new Quaternion(angle);
                Vector3 p = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / p.x, scale.y / p.y, scale.z / p.z);
            }
        }

        public void Rotate(Vector3 eulers) => localAngle += eulers.z;

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
