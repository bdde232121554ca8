// Stand-in for the Unity player loop, and the host's side of it: scenes registered by name, the
// object lifecycle and Unity's messages, Instantiate, deferred Destroy, DontDestroyOnLoad,
// coroutines, the main-thread SynchronizationContext and the fixed 0.02 s frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class SceneData
        {
            public string name;
        }

        private class MainThreadContext : SynchronizationContext
        {
            internal readonly List<(SendOrPostCallback callback, object state, int frame)> queue = new();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (queue) queue.Add((d, state, frame));
            }

            public override void Send(SendOrPostCallback d, object state) => d(state);

            /// <summary>Runs what was posted before this frame, so a continuation resumes next frame.</summary>
            internal void Pump()
            {
                List<(SendOrPostCallback callback, object state, int frame)> items;
                lock (queue)
                {
                    items = queue.Where(item => item.frame < frame).ToList();
                    queue.RemoveAll(item => item.frame < frame);
                }

                foreach (var (callback, state, _) in items)
                    Guard(() => callback(state));
            }
        }

        public const float FixedStep = 0.02f;

        private static readonly List<GameObject> objects = new();
        private static readonly Dictionary<string, Action> builders = new();
        private static readonly List<SceneData> scenes = new();
        private static readonly SceneData dontDestroy = new() { name = "DontDestroyOnLoad" };
        private static SceneData active, building;
        private static bool instantiating;
        private static readonly List<Component> pendingStart = new();
        private static readonly List<Object> pendingDestroy = new();
        private static readonly List<(string name, LoadSceneMode mode, bool unload)> sceneOps = new();
        private static readonly List<Coroutine> coroutines = new();
        private static readonly MainThreadContext context = new();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();
        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new();
        private static float fixedAccumulator;
        private static int frame;

        /// <summary>Every Debug line, in order.</summary>
        public static readonly List<string> Log = new();

        /// <summary>Called with each Debug line as it comes.</summary>
        public static Action<string> LogOutput;

        public static bool QuitRequested { get; internal set; }

        public static IEnumerable<string> LoadedScenes => scenes.Select(s => s.name);

        /// <summary>Forgets every object, scene, input action and setting, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }

            objects.Clear();
            builders.Clear();
            scenes.Clear();
            active = building = null;
            pendingStart.Clear();
            pendingDestroy.Clear();
            sceneOps.Clear();
            coroutines.Clear();
            lock (context.queue) context.queue.Clear();
            fixedAccumulator = 0;
            frame = 0;
            Log.Clear();
            QuitRequested = false;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            InputSystem.InputSystem.Reset();
            SceneManager.Reset();
            Physics2D.Reset();
            LayerMask.names.Clear();
        }

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        public static void SetLayerName(int layer, string name) => LayerMask.names[layer] = name;

        /// <summary>Builds the first scene at once, as the player does on launch.</summary>
        public static void LoadFirst(string name) => OnMain(() => LoadNow(name, LoadSceneMode.Single));

        public static void RunFrames(int count)
        {
            for (var i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void Frame() => OnMain(FrameBody);

        /// <summary>Sets a control by its path, such as "&lt;Keyboard&gt;/d"; actions see it next frame.</summary>
        public static void SetControl(string path, float value) => InputSystem.InputSystem.Queue(path, value);

        public static void Click(UI.Button button) => OnMain(() => button.onClick.Invoke());

        /// <summary>Components of type T on live, active objects.</summary>
        public static List<T> All<T>() =>
            objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        public static string SceneOf(GameObject g) => g.scene?.name;

        private static void FrameBody()
        {
            frame++;
            // The frame is always 0.02 s times timeScale, where Unity measures real frame time, so
            // frame rate never varies here.
            Time.deltaTime = FixedStep * Time.timeScale;
            Time.time += Time.deltaTime;
            InputSystem.InputSystem.Process();
            RunStarts();

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= FixedStep - 1e-5f)
            {
                fixedAccumulator -= FixedStep;
                var dt = Time.deltaTime;
                Time.deltaTime = FixedStep;
                Send("FixedUpdate");
                Physics2D.Step(FixedStep);
                Time.deltaTime = dt;
            }

            // Only FixedUpdate and Update are sent each frame; Unity also sends LateUpdate after
            // Update, and no LateUpdate is sent in this frame.
            Send("Update");
            foreach (var animator in All<Animator>().Where(a => a.enabled)) animator.Advance(Time.deltaTime);
            RunCoroutines();
            context.Pump();
            ProcessDestroys();
            ProcessSceneOps();
        }

        private static void OnMain(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>An exception from a script is logged and the frame goes on.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException { InnerException: { } inner } ? inner : e);
            }
        }

        /// <summary>Calls each listener on its own, so one that throws does not stop the others.</summary>
        internal static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null) return;
            foreach (var handler in handlers.GetInvocationList())
                Guard(() => handler.DynamicInvoke(args));
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToList();

        internal static void Created(GameObject g)
        {
            if (instantiating)
                objects.Add(g);
            else if (building != null)
            {
                g.scene = building;
                objects.Add(g);
            }
            else
                g.isAsset = true;
        }

        private static bool Runs(GameObject g) => !g.isAsset && !g.destroyed && (building == null || g.scene != building);

        // Messages

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                     BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        internal static void Call(Component c, string message, params object[] args)
        {
            var method = FindMethod(c.GetType(), message, args.Length);
            if (method != null) Guard(() => method.Invoke(c, args));
        }

        private static void Send(string message)
        {
            foreach (var g in objects.ToList())
            foreach (var c in g.components.ToList())
                if (c is Behaviour { started: true, enabled: true } && !c.destroyed && g.activeInHierarchy)
                    Call(c, message);
        }

        /// <summary>Sends a trigger message to every script on the object.</summary>
        internal static void SendToObject(GameObject g, string message, object arg)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToList().OfType<MonoBehaviour>())
                if (!c.destroyed) Call(c, message, arg);
        }

        // Lifecycle

        private static void WakeComponent(Component c)
        {
            if (c.destroyed || c.awoken) return;
            c.awoken = true;
            Call(c, "Awake");
            Enable(c);
            if (c is Behaviour) pendingStart.Add(c);
        }

        private static void Wake(GameObject g)
        {
            foreach (var x in ActiveSubtree(g).ToList())
            foreach (var c in x.components.ToList())
                WakeComponent(c);
        }

        private static IEnumerable<GameObject> ActiveSubtree(GameObject g)
        {
            yield return g;
            foreach (var child in g.transform.children.ToList().Where(t => t.gameObject.activeSelf))
            foreach (var x in ActiveSubtree(child.gameObject))
                yield return x;
        }

        private static void Enable(Component c)
        {
            if (c is not Behaviour { enabled: true } || c.enabledCalled || c.destroyed || !c.gameObject.activeInHierarchy)
                return;
            c.enabledCalled = true;
            Call(c, "OnEnable");
        }

        private static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Call(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !Runs(b.gameObject)) return;
            if (b.enabled) Enable(b);
            else Disable(b);
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.activeSelfValue == value) return;
            var was = g.activeInHierarchy;
            g.activeSelfValue = value;
            if (was == g.activeInHierarchy || !Runs(g)) return;
            foreach (var x in ActiveSubtree(g).ToList())
            foreach (var c in x.components.ToList())
            {
                if (!value) Disable(c);
                else if (!c.awoken) WakeComponent(c);
                else Enable(c);
            }
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type == null)
            {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }

            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (var t in required.types.Where(t => g.GetComponent(t) == null))
                AddComponent(g, t);

            var c = (Component) Activator.CreateInstance(type, true);
            c.gameObject = g;
            g.components.Add(c);
            if (Runs(g) && g.activeInHierarchy) WakeComponent(c);
            return c;
        }

        private static void RunStarts()
        {
            foreach (var c in pendingStart.ToList())
            {
                if (c.destroyed) pendingStart.Remove(c);
                if (c.destroyed || !((Behaviour) c).isActiveAndEnabled) continue;
                pendingStart.Remove(c);
                c.started = true;
                Call(c, "Start");
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null || obj is GameObject { isAsset: true } || obj is Component { gameObject.isAsset: true })
                return;
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var items = pendingDestroy.ToList();
                pendingDestroy.Clear();
                items.ForEach(DestroyNow);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = g.SelfAndDescendants().ToList();
                foreach (var c in all.SelectMany(x => x.components).ToList()) Disable(c);
                foreach (var c in all.SelectMany(x => x.components).ToList().Where(c => c.awoken))
                    Call(c, "OnDestroy");
                foreach (var x in all)
                {
                    x.destroyed = true;
                    x.components.ForEach(c => c.destroyed = true);
                    objects.Remove(x);
                }

                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj is Component c)
            {
                Disable(c);
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g == null || g.isAsset) return;
            if (g.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects.");
                return;
            }

            MoveToScene(g, dontDestroy);
        }

        internal static void MoveToScene(GameObject g, SceneData scene)
        {
            foreach (var x in g.SelfAndDescendants()) x.scene = scene;
        }

        // Instantiate: copies the hierarchy, its components and their serialized fields.

        internal static GameObject Instantiate(GameObject original, Transform parent, Vector3? position,
            Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            instantiating = true;
            try
            {
                copy = CloneTree(original, map);
            }
            finally
            {
                instantiating = false;
            }

            foreach (var (from, to) in map)
                if (from is Component)
                    foreach (var field in SerializedFields(from.GetType()))
                        if (TryClone(field.GetValue(from), map, out var value))
                            field.SetValue(to, value);

            copy.name = original.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent);
            else MoveToScene(copy, building ?? active);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.localRotation = rotation ?? Quaternion.identity;
            }

            if (Runs(copy) && copy.activeInHierarchy) Wake(copy);
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            g.activeSelfValue = source.activeSelfValue;
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component) Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = g;
                g.components.Add(copy);
                map[c] = copy;
            }

            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, map).transform.SetParent(g.transform);
            return g;
        }

        /// <summary>Public and [SerializeField] fields, as Unity serializes them.</summary>
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out var found)) return found;
            var fields = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                            BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) &&
                                (f.IsPublic || f.IsDefined(typeof(SerializeField))) &&
                                !typeof(Delegate).IsAssignableFrom(f.FieldType)));
            return serializedFields[type] = fields.ToArray();
        }

        /// <summary>
        /// References into the copied hierarchy point at their copies; other objects are shared;
        /// lists, arrays and [Serializable] classes are copied by value.
        /// </summary>
        private static bool TryClone(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            switch (value)
            {
                case null:
                case string:
                case ValueType:
                    return true;
                case Object o:
                    result = map.TryGetValue(o, out var mapped) ? mapped : o;
                    return true;
                case Delegate:
                    return false;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType()!, array.Length);
                    for (var i = 0; i < array.Length; i++)
                        if (TryClone(array.GetValue(i), map, out var element))
                            newArray.SetValue(element, i);
                    result = newArray;
                    return true;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList) Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        newList.Add(TryClone(item, map, out var element) ? element : null);
                    result = newList;
                    return true;
            }

            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false)) return false;
            result = Activator.CreateInstance(value.GetType(), true);
            foreach (var field in SerializedFields(value.GetType()))
                if (TryClone(field.GetValue(value), map, out var fieldValue))
                    field.SetValue(result, fieldValue);
            return true;
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (Step(co)) coroutines.Add(co);
            return co;
        }

        private static bool Step(Coroutine co)
        {
            var more = false;
            Guard(() => more = co.routine.MoveNext());
            co.frame = frame;
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, a Coroutine or
            // WaitForFixedUpdate included, resumes next frame, where Unity waits for it.
            co.resumeAt = more && co.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return more;
        }

        private static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(co);
                else if (co.frame != frame && Time.time >= co.resumeAt && !Step(co))
                    coroutines.Remove(co);
            }
        }

        // Scenes

        internal static void QueueSceneOp(string name, LoadSceneMode mode, bool unload)
        {
            if (!unload && !builders.ContainsKey(name))
                throw new ArgumentException($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
            sceneOps.Add((name, mode, unload));
        }

        internal static bool IsLoaded(string name) => scenes.Any(s => s.name == name);

        private static void ProcessSceneOps()
        {
            var ops = sceneOps.ToList();
            sceneOps.Clear();
            foreach (var (name, mode, unload) in ops)
            {
                if (!unload) LoadNow(name, mode);
                else if (scenes.FirstOrDefault(s => s.name == name) is { } scene) UnloadNow(scene);
            }
        }

        private static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) scenes.ToList().ForEach(UnloadNow);
            var scene = new SceneData { name = name };
            scenes.Add(scene);
            building = scene;
            try
            {
                builders[name]();
            }
            finally
            {
                building = null;
            }

            if (mode == LoadSceneMode.Single || active == null) active = scene;
            foreach (var root in objects.Where(g => g.scene == scene && g.transform.parent == null).ToList())
                if (root.activeSelf) Wake(root);
            SceneManager.RaiseLoaded(new Scene(name), mode);
        }

        private static void UnloadNow(SceneData scene)
        {
            foreach (var root in objects.Where(g => g.scene == scene && g.transform.parent == null).ToList())
                DestroyNow(root);
            scenes.Remove(scene);
            if (active == scene) active = scenes.FirstOrDefault();
            SceneManager.RaiseUnloaded(new Scene(scene.name));
        }
    }
}
