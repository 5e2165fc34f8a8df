// Stand-in for the Unity engine's player loop, scene loading and trigger messages, with the calls
// that a host program (example/) uses to register its scenes, run frames and report touches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;

        static readonly List<(float due, Object owner, Action action)> timers = new List<(float, Object, Action)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingScene;
        static long frame;

        /// <summary>
        /// The root objects of the loaded scene.
        /// </summary>
        public static IEnumerable<GameObject> Roots => roots.ToArray();

        /// <summary>
        /// Registers the builder of a scene; SceneManager.LoadScene runs it.
        /// </summary>
        public static void AddScene(string name, Action build) => scenes[name] = build;

        internal static void LoadScene(string name)
        {
            if (scenes.ContainsKey(name))
            {
                pendingScene = name;
            }
            else
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            }
        }

        /// <summary>
        /// One frame: a pending scene load, Start and Update, the coroutines and Invokes that are due,
        /// then the rigidbodies move.
        /// </summary>
        public static void Frame()
        {
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject root in roots.ToArray())
                {
                    Destroy(root);
                }
                Console.WriteLine("Scene loaded: " + name);
                building = true;
                scenes[name]();
                building = false;
                foreach (GameObject root in roots.ToArray().Where(r => r.activeSelf))
                {
                    Activated(root, true);
                }
            }

            frame++;
            Time.time = frame * Time.deltaTime;

            MonoBehaviour[] behaviours = Components(Active()).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy && !b.destroyed))
            {
                Send(behaviour, "Update");
            }

            foreach (Coroutine coroutine in coroutines.ToArray().Where(c => !c.stopped && c.wake <= Time.time))
            {
                Step(coroutine);
            }
            coroutines.RemoveAll(c => c.stopped || c.owner.destroyed);

            foreach (var timer in timers.Where(t => t.due <= Time.time).ToArray())
            {
                timers.Remove(timer);
                if (!timer.owner.destroyed)
                {
                    timer.action();
                }
            }

            foreach (Rigidbody body in Components(Active()).OfType<Rigidbody>())
            {
                body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
            }
        }

        /// <summary>
        /// The colliders of a and b touch: the scripts of each object and its children get
        /// OnTriggerEnter with the other's collider.
        /// </summary>
        public static void Touch(GameObject a, GameObject b)
        {
            Collider colliderA = a.GetComponent<Collider>(), colliderB = b.GetComponent<Collider>();
            foreach (MonoBehaviour behaviour in Components(Active(a)).OfType<MonoBehaviour>())
            {
                Send(behaviour, "OnTriggerEnter", colliderB);
            }
            foreach (MonoBehaviour behaviour in Components(Active(b)).OfType<MonoBehaviour>())
            {
                Send(behaviour, "OnTriggerEnter", colliderA);
            }
        }

        /// <summary>
        /// Calls the script's method of that name, private ones too, if it has one; an exception is
        /// logged and the game goes on.
        /// </summary>
        internal static void Send(MonoBehaviour target, string method, params object[] args)
        {
            var key = (target.GetType(), method, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                methods[key] = info;
            }
            try
            {
                info?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            bool more = false;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Log(e);
            }
            if (!more)
            {
                coroutine.stopped = true;
            }
            else
            {
                coroutine.wake = Time.time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            }
        }

        static void Log(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        internal static void After(Object owner, float seconds, Action action) => timers.Add((Time.time + seconds, owner, action));

        /// <summary>
        /// The object's place in the hierarchy became active or inactive: its scripts and those of its
        /// active children are enabled (Awake the first time, then OnEnable) or stop their coroutines;
        /// an Animator enters its entry state.
        /// </summary>
        internal static void Activated(GameObject obj, bool active)
        {
            foreach (Component component in obj.components.ToArray())
            {
                if (component is Animator animator && active && animator.entry != null)
                {
                    animator.Play(animator.entry);
                }
                if (component is MonoBehaviour behaviour && !active)
                {
                    behaviour.StopAllCoroutines();
                }
                else if (component is MonoBehaviour enabled && !building)
                {
                    Enable(enabled);
                }
            }
            foreach (Transform child in obj.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Activated(child.gameObject, active);
                }
            }
        }

        internal static void Enable(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            Send(behaviour, "OnEnable");
        }

        internal static void Destroy(GameObject obj)
        {
            obj.transform.parent = null;
            roots.Remove(obj);
            foreach (GameObject each in All(obj))
            {
                each.destroyed = true;
                each.components.ForEach(c => c.destroyed = true);
            }
        }

        static IEnumerable<GameObject> All(GameObject obj) => new[] { obj }.Concat(obj.transform.children.ToArray().SelectMany(c => All(c.gameObject)));

        /// <summary>
        /// The active objects of the scene, each parent before its children.
        /// </summary>
        public static IEnumerable<GameObject> Active() => roots.ToArray().SelectMany(Active);

        static IEnumerable<GameObject> Active(GameObject obj) => obj.activeSelf
            ? new[] { obj }.Concat(obj.transform.children.ToArray().SelectMany(c => Active(c.gameObject)))
            : Enumerable.Empty<GameObject>();

        static IEnumerable<Component> Components(IEnumerable<GameObject> objects) => objects.SelectMany(o => o.components.ToArray());
    }
}
