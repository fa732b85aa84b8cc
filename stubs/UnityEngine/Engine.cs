// Stand-in for the Unity engine: the player loop that Unity runs and this program drives instead.
// The host and the tests build scenes, set serialized fields, make prefabs and step frames here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives a fixed loop of 60 frames per second in place of Unity's, with no rendering: Frame
    /// runs fixed updates, Start, Update, coroutines, Invoke calls, deferred destroys and the
    /// pending scene, in that order. Reset clears objects, waits, scenes and clocks, so a test that
    /// skips it sees whatever the test before it left behind.
    /// </summary>
    public static class Engine
    {
        internal sealed class Pending
        {
            internal readonly Object target;
            internal readonly string method;
            internal readonly double due;

            internal Pending(Object target, string method, double due)
            {
                this.target = target;
                this.method = method;
                this.due = due;
            }
        }

        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        private static readonly List<Pending> destroys = new List<Pending>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        internal static bool building;
        internal static double scaledTime, realTime, fixedTime;
        internal static int frameCount, fixedSteps;

        /// <summary>The name of the scene loaded last.</summary>
        public static string activeScene { get; private set; }

        /// <summary>Registers what builds a scene, for SceneManager.LoadScene.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>A prefab: an object that is never found, woken or updated; its clones are ordinary objects.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        /// <summary>Sets a serialized field by name, as Unity's loader does from scene data.</summary>
        public static T Set<T>(this T target, string field, object value) where T : Object
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo info = t.GetField(field, AnyInstance);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return target;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Forgets every object, wait and scene, and sets the clocks back to zero.</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            scenes.Clear();
            Physics2DWorld.contacts.Clear();
            pendingScene = activeScene = null;
            building = false;
            scaledTime = realTime = fixedTime = 0;
            frameCount = fixedSteps = 0;
            Time.timeScale = 1f;
        }

        /// <summary>Runs that many frames.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>One frame of 1/60 s: fixed steps and physics, Start, Update, waits and invokes, then destroys and a scene load.</summary>
        public static void Frame()
        {
            frameCount++;
            realTime += 1.0 / 60;
            Time.deltaTime = Time.timeScale / 60f;
            scaledTime += Time.deltaTime;
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= scaledTime + 1E-9)
            {
                fixedTime += Time.fixedDeltaTime;
                fixedSteps++;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Behaviour b in LiveBehaviours())
                {
                    Call(b, "FixedUpdate");
                }
                Physics2DWorld.Step(Time.fixedDeltaTime);
                ResumeCoroutines(true);
            }
            Time.deltaTime = Time.timeScale / 60f;
            RunStarts();
            // Only FixedUpdate, Start and Update are sent each frame; LateUpdate, which Unity
            // calls after every Update, is never called here.
            foreach (Behaviour b in LiveBehaviours().Where(b => b.started))
            {
                if (b.live)
                {
                    Call(b, "Update");
                }
            }
            ResumeCoroutines(false);
            foreach (Pending invoke in invokes.Where(i => i.due <= scaledTime).ToList())
            {
                invokes.Remove(invoke);
                Call((Behaviour)invoke.target, invoke.method);
            }
            foreach (Pending destroy in destroys.Where(d => d.due <= scaledTime).ToList())
            {
                destroys.Remove(destroy);
                DestroyNow(destroy.target);
            }
            if (pendingScene != null)
            {
                LoadNow();
            }
        }

        private static List<Behaviour> LiveBehaviours() =>
            objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.live).ToList();

        private static void RunStarts()
        {
            foreach (Behaviour b in LiveBehaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
        }

        private static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject root in objects.Where(g => g.inScene && g.transform.parent == null && !g.keptOnLoad).ToList())
            {
                DestroyNow(root);
            }
            int first = objects.Count;
            building = true;
            try
            {
                // A name that was never registered throws KeyNotFoundException here, after the old
                // roots are already gone, while Unity logs an error for a scene that is not in the
                // build and keeps the current one.
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            activeScene = name;
            Wake(objects.Skip(first).Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components).ToList());
        }

        /// <summary>Awake for every component not yet awake, then OnEnable for each, parents first.</summary>
        internal static void Wake(IEnumerable<Component> components)
        {
            List<Behaviour> list = components.OfType<Behaviour>().ToList();
            foreach (Behaviour b in list.Where(b => !b.awake))
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.awake = true;
                    Call(b, "Awake");
                }
            }
            // Every Awake in the batch runs before any OnEnable here, whereas Unity calls each
            // script's OnEnable straight after its own Awake, so in Unity an OnEnable can run
            // before another object's Awake.
            foreach (Behaviour b in list)
            {
                if (b.live)
                {
                    Call(b, "OnEnable");
                }
            }
        }

        /// <summary>Wakes what is active in the object's hierarchy, once it has become active.</summary>
        internal static void WakeTree(GameObject root) =>
            Wake(Subtree(root).Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList());

        /// <summary>OnDisable for what is about to go inactive; its coroutines stop.</summary>
        internal static void Disable(GameObject gameObject)
        {
            foreach (GameObject g in Subtree(gameObject).Where(g => g.activeInHierarchy).ToList())
            {
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                {
                    if (b.live)
                    {
                        Call(b, "OnDisable");
                    }
                    StopCoroutines(b);
                }
            }
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root) =>
            new[] { root }.Concat(root.transform.Cast<Transform>().SelectMany(t => Subtree(t.gameObject)));

        internal static IEnumerable<T> Find<T>()
        {
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                GameObject g = objects[i];
                if (g.inScene && g.activeInHierarchy)
                {
                    foreach (T found in g.components.Where(c => !c.destroyed).OfType<T>())
                    {
                        yield return found;
                    }
                }
            }
        }

        internal static GameObject GameObjectOf(Object o) => o as GameObject ?? ((Component)o).gameObject;

        /// <summary>Calls a message by name, public or private; an exception is printed and the loop goes on.</summary>
        internal static void Call(Behaviour target, string name, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null || method.GetParameters().Length != args.Length)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mono)
                {
                    mono.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(AnyInstance).FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.WriteLine($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        private static void Step(Coroutine c)
        {
            try
            {
                c.done = !c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                c.done = true;
            }
            if (c.done)
            {
                coroutines.Remove(c);
                return;
            }
            object wait = c.routine.Current;
            c.frame = frameCount;
            c.fixedStep = fixedSteps;
            c.until = wait is WaitForSeconds w ? scaledTime + w.seconds : wait is WaitForSecondsRealtime r ? realTime + r.seconds : 0;
        }

        private static void ResumeCoroutines(bool fixedStep)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                object wait = c.routine.Current;
                // Any other yielded value, including null, WaitForEndOfFrame, WaitUntil and other
                // custom yield instructions, resumes on the next frame after Update here; Unity
                // resumes WaitForEndOfFrame after rendering and keeps a custom instruction waiting
                // while its keepWaiting is true.
                bool due = wait is WaitForFixedUpdate
                    ? fixedStep && c.fixedStep < fixedSteps
                    : !fixedStep && c.frame < frameCount && (wait is WaitForSeconds ? scaledTime >= c.until - 1E-9
                        : wait is WaitForSecondsRealtime ? realTime >= c.until - 1E-9
                        : !(wait is Coroutine child) || child.done);
                if (due && !c.done)
                {
                    Step(c);
                }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                destroys.Add(new Pending(obj, null, t > 0 ? scaledTime + t : double.MinValue));
            }
        }

        /// <summary>
        /// No OnDestroy message is sent to destroyed behaviours here, unlike Unity, which calls it
        /// on each one that had been awakened.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject g)
            {
                if (g.inScene && g.activeInHierarchy)
                {
                    Disable(g);
                }
                foreach (GameObject part in Subtree(g).ToList())
                {
                    part.destroyed = true;
                    objects.Remove(part);
                    part.components.ForEach(Forget);
                }
                g.transform.SetParent(null, false);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.live)
                {
                    Call(b, "OnDisable");
                }
                Forget(c);
                c.gameObject.components.Remove(c);
            }
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is Behaviour b)
            {
                StopCoroutines(b);
                invokes.RemoveAll(i => i.target == (Object)b);
            }
        }

        /// <summary>Deep-clones the object's hierarchy; references into it point at the clones.</summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy;
            try
            {
                copy = CopyTree(GameObjectOf(original), map);
                foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                building = wasBuilding;
            }
            if (!building && copy.inScene && copy.activeInHierarchy)
            {
                WakeTree(copy);
            }
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            // The clone keeps the source's name, while Unity gives the instantiated root a (Clone)
            // suffix.
            var copy = new GameObject(source.name) { activeSelf_ = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localAngle = source.transform.localAngle;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>Serialized fields: public or [SerializeField] in scripts, every field in the engine's own parts.</summary>
        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(AnyInstance).Where(f => !f.IsNotSerialized))
                {
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        f.SetValue(copy, Remap(f.GetValue(source), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Any other reference value, such as an instance of a serializable class, is shared
            // with the original here, while Unity copies such values into the clone.
            return value;
        }
    }
}
